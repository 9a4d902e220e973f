namespace DALRITRO.Sync.Data
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public class PlayerInfo
    {
        public PlayerInfo()
        {
        }

        /// <summary>
        /// 玩家显示名
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 玩家ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 派系
        /// </summary>
        public byte Faction { get; set; }
        /// <summary>
        /// 模型
        /// </summary>
        public byte Model { get; set; }
        /// <summary>
        /// 父级ID
        /// </summary>
        public int ParentID { get; set; }
    }
}
