using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Rank title (dan): reached once the trophy points pass its score.
    /// </summary>
    [DataAttribute("title")]
    public class DTitle : Data
    {
        [Field]
        public int score;       // points above which the title is held
        [Field]
        public string item;     // title sprite in texture/rank
        [Field]
        public string nameid;   // name of the title's list item
        [Field]
        public string icon;     // lock icon sprite; empty shows no lock
        [Field]
        public string locker;   // lock background sprite
        public DTitle()
        {
        }
    }
}
