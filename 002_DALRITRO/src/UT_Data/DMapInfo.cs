using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Map pictures: the lobby thumbnail and the battle mini map.
    /// </summary>
    [DataAttribute("mapinfo")]
    public class DMapInfo : Data
    {
        [Field]
        public string thumbnailBundleName;
        [Field]
        public string thumbnail;
        [Field]
        public string miniMapBundleName;
        [Field]
        public string miniMapTerrain;
        [Field]
        public string miniMapBuild;
        public DMapInfo()
        {
        }

        public static DMapInfo GetMapInfo(int id)
        {
            return Data.Find<DMapInfo>(id);
        }
    }
}
