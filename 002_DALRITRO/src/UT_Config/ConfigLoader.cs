using UT_Core;
using UT_Data;

namespace UT_Config
{
    /// <summary>
    /// What the start runs once the paths are set: registers the config tables, loads each
    /// from the config folder and switches the language.
    /// </summary>
    public static class ConfigLoader
    {
        public static bool Load(string lang)
        {
            Data.Register();
            Data.Load<DAsset, TextConfig>();
            Data.Load<DScene, TextConfig>();
            Data.Load<DMotion, TextConfig>();
            Data.Load<DTitle, TextConfig>();
            Data.Load<DItem, TextConfig>();
            Data.Load<DRoom, TextConfig>();
            Data.Load<DMapInfo, TextConfig>();
            Data.Load<DRoleGrow, TextConfig>();
            Data.Load<DRoleTxt, TextConfig>();
            Data.Load<DProfession, TextConfig>();
            Data.Load<DUIAnimation, TextConfig>();
            return Language.Switch(lang);
        }
    }
}
