/*
 * Maps each public field to a column of the "scene" table through its Item attribute, in the same
 * form as the asset table.
 */
using UT_Database;

namespace UT_Table
{
    /// <summary>
    /// Database table of DScene records.
    /// </summary>
    [Table("scene")]
    public class TScene : Table
    {
        /// <summary>
        /// Only id sets the first flag; every varchar column sets the second.
        /// </summary>
        [Item("id", "int", 11, true, false, "scene id")]
        public int id;
        [Item("grid", "int", 11, false, false, "grid cell size")]
        public int grid;
        [Item("name", "varchar", 64, false, true, "scene name")]
        public string name;
        [Item("path", "varchar", 255, false, true, "bundle path")]
        public string path;
        [Item("blocker", "varchar", 255, false, true, "known blockers file")]
        public string blocker;
        public TScene()
        {
        }
    }
}
