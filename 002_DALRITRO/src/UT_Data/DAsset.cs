/*
 * Config record for the "asset" table, found by Data.Register through its DataAttribute; its
 * [Field] members plus the inherited id form the record, and ToTable writes it into a TAsset
 * table.
 */
using UnityEngine;
using UT_Config;
using UT_Table;

namespace UT_Data
{
    /// <summary>
    /// 资源
    /// </summary>
    [DataAttribute("asset")]
    [ToTable(typeof(TAsset))]
    public class DAsset : Data
    {
        [Field]
        public string path;     //资源路径
        [Field]
        public int cacheCapcity;//资源缓存容量
        [Field]
        public int delayTime;   //游戏对象删除延长时间
        [Field]
        public Vector3 scale;   //游戏对象缩放数据
        [Field]
        public string description;
        public DAsset()
        {
            
        }
    }
}
