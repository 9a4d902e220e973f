namespace SC.Network
{
    /// <summary>
    /// What the next join asks for: Model players a side, the map slot and map, whether it is the
    /// tutorial's first battle, and where the server is.
    /// </summary>
    public class BattleRoomConfig
    {
        public int Model { get; set; }
        public bool IsTutorial { get; set; }
        public int Pos { get; set; }
        public int Mapid { get; set; }
        public ConnectionConfig ConnectionConfig { get; private set; }

        public BattleRoomConfig()
        {
            Model = 1;
            ConnectionConfig = new ConnectionConfig();
        }
    }
}
