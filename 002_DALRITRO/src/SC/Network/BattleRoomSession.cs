namespace SC.Network
{
    /// <summary>
    /// Who joins: the account id and nickname, the hero profession and the role's database id.
    /// </summary>
    public class BattleRoomSession
    {
        public long PlayerId { get; set; }
        public string PlayerName { get; set; }
        public int Profession { get; set; }
        public int RoleDbId { get; set; }
    }
}
