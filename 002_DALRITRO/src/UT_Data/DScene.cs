/*
 * Config record for the "scene" table, with grid, name, path and blocker fields plus the inherited
 * id; ToTable writes it into a TScene table.
 */
using UT_Config;
using UT_Table;

namespace UT_Data
{
    /// <summary>
    /// 场景
    /// </summary>
    [DataAttribute("scene")]
    [ToTable(typeof(TScene))]
    public class DScene : Data
    {
        [Field]
        public int grid;        //占位格子大小
        [Field]
        public string name;     //名称
        [Field]
        public string path;     //资源路径
        [Field]
        public string blocker;  //已知阻挡信息路径  
        public DScene()
        {

        }
    }
}
