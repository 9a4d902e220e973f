using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Profession (hero) by id.
    /// </summary>
    [DataAttribute("profession")]
    public class DProfession : Data
    {
        [Field]
        public string weapon;   // suffix of the stage2_weapon_ sprite
        public DProfession()
        {
        }
    }
}
