using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Battle room of a map id: its scene and the coins for a win or a loss.
    /// </summary>
    [DataAttribute("room")]
    public class DRoom : Data
    {
        [Field]
        public string sceneName;
        [Field]
        public int winScore;
        [Field]
        public int loseScore;
        public DRoom()
        {
        }

        public static DRoom GetRoom(int id)
        {
            return Data.Find<DRoom>(id);
        }
    }
}
