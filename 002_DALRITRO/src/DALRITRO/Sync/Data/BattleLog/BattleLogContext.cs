namespace DALRITRO.Sync.Data.BattleLog
{
    using System.IO;
    using DALRITRO.Basic.Cache;
    using DALRITRO.Basic.FileSystem;

    /// <summary>
    /// 战斗日志情景
    /// </summary>
    public class BattleLogContext
    {
        /// <summary>
        /// 是否自动覆写文件头
        /// </summary>
        private bool mAutoRewriteHeader = true;

        /// <summary>
        /// The log directory sits under Unity's persistent data path, so it outlives the session on
        /// the device.
        /// </summary>
        public BattleLogContext( ObjectCache cache )
        {
            Cache = cache;
            Header = new BattleLogHeader();

            IO = new CompressedFileIO( Path.Combine( UnityEngine.Application.persistentDataPath, "battlelog" ) );
        }

        /// <summary>
        /// 对象
        /// </summary>
        public ObjectCache Cache { get; private set; }
        /// <summary>
        /// 读写器
        /// </summary>
        public CompressedFileIO IO { get; private set; }
        /// <summary>
        /// 文件头
        /// </summary>
        public BattleLogHeader Header { get; private set; }
        /// <summary>
        /// 用户输入数据实例创建代理
        /// </summary>
        public PayloadCreatorHandler PayloadCreator { get; internal set; }

        /// <summary>
        /// 是否自动覆写文件头
        /// </summary>
        public bool AutoRewriteHeader
        {
            get { return mAutoRewriteHeader; }
            set { mAutoRewriteHeader = value; }
        }

        /// <summary>
        /// 实体接口
        /// </summary>
        public interface IBattleLogEntity
        {
            /// <summary>
            /// 写
            /// </summary>
            bool Write( BattleLogContext context );
            /// <summary>
            /// 读
            /// </summary>
            bool Read( BattleLogContext context );
        }

        /// <summary>
        /// 用户输入数据实例创建代理
        /// </summary>
        /// <returns></returns>
        public delegate InputData.AbsPayloadData PayloadCreatorHandler();
    }
}
