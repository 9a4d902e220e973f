/*
 * Maps each public field to a column of the "asset" table through its Item attribute: column name,
 * SQL type, width, two flags and a description.
 */
using UnityEngine;
using UT_Database;

namespace UT_Table
{
    /// <summary>
    /// Database table of DAsset records.
    /// </summary>
    [Table("asset")]
    public class TAsset : Table
    {
        [Item("id", "int", 11, true, false, "asset id")]
        public int id;
        [Item("path", "varchar", 255, false, true, "bundle path")]
        public string path;
        [Item("cacheCapcity", "int", 11, false, false, "cache capacity")]
        public int cacheCapcity;
        [Item("delayTime", "int", 11, false, false, "delay before the object is destroyed")]
        public int delayTime;
        /// <summary>
        /// The column is varchar while the field is a Vector3, so the vector is stored as text.
        /// </summary>
        [Item("scale", "varchar", 64, false, true, "scale x,y,z")]
        public Vector3 scale;
        [Item("description", "varchar", 255, false, true, "description")]
        public string description;
        public TAsset()
        {
        }
    }
}
