/*
 * Holds the constants of the battle log format and hands out either one reader or one writer,
 * built on the sync context's data cache. Once either has been created, both lock calls return
 * false, so a storage instance serves reading or writing, not both.
 */
namespace DALRITRO.Sync.Data.BattleLog
{
    using System.IO;
    using Assets.Target.Common.Tools;
    using DALRITRO.Sync.Controllers;
    using UT_Utility;

    public class BattleLogStorage
    {
        internal class Spec
        {
            /// <summary>
            /// The magic packs four character bytes with the first one lowest; the header compares
            /// against it to accept a file.
            /// </summary>
            public const int MAGIC_BINARY_FORMAT = ( byte )'C' | ( ( byte )'B' << 8 ) | ( ( byte )'T' << 16 ) | ( ( byte )'!' << 24 );//二进制魔数
            /// <summary>
            /// Raising this number makes the reader reject files carrying any other version.
            /// </summary>
            public const byte VERSION = 2;//二进制版本号 (2: players carry their spawn position)
            /// <summary>
            /// This is the start value of the running CRC on both the writer and the reader;
            /// changing it alters every stored CRC.
            /// </summary>
            public const int CRC_SALT = unchecked(( int )0x12345310);//设置盐，作为校验的起始点
            public const string ROOT_DIR_NAME = "battlelog";
            public const string BATTLE_LOG_TEMP_FILE_EXT = ".tmp";//临时文件后缀

            public const byte TURN_DATA_BEGIN_TAG = ( byte )'t';//TurnData的二进制写入起始码
            public const byte INPUT_DATA_BEGIN_TAG = ( byte )'i';//InputData的二进制写入起始码
        }

        /// <summary>
        /// Resolves to the same folder that BattleLogContext passes to its file IO, since both join
        /// the persistent data path with the name battlelog.
        /// </summary>
        private static readonly string mRootDir = Path.Combine( UnityEngine.Application.persistentDataPath, Spec.ROOT_DIR_NAME );

        /// <summary>
        /// 写入器
        /// </summary>
        private BattleLogWriter mWriterContext;
        /// <summary>
        /// 读取器
        /// </summary>
        private BattleLogReader mReaderContext;

        /// <summary>
        /// 读取情景
        /// </summary>
        public BattleLogReader Reader { get { return mReaderContext; } }
        /// <summary>
        /// 写入情景
        /// </summary>
        public BattleLogWriter Writer { get { return mWriterContext; } }

        /// <summary>
        /// 写入就绪
        /// </summary>
        public bool IsWriteReady { get { return null != mWriterContext; } }
        /// <summary>
        /// 读取就绪
        /// </summary>
        public bool IsReaderReady { get { return null != mReaderContext; } }
        /// <summary>
        /// 任意上下文就绪
        /// </summary>
        public bool HasAnyContext { get { return IsReaderReady || IsWriteReady; } }

        public BattleLogStorage()
        {
        }

        /// <summary>
        /// 锁定读取
        /// </summary>
        public bool LockForRead( SyncLogicContext syncContext )
        {
            // Fails if a reader or writer already exists, so a second lock never replaces a live
            // context.
            if ( HasAnyContext )
            {
                return false;
            }

            //可锁定
            mReaderContext = new BattleLogReader( syncContext.DataCache );
            if ( null != mReaderContext )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 锁定写入
        /// </summary>
        public bool LockForWrite( SyncLogicContext syncContext )
        {
            // The same rule as for reading: any existing context blocks the lock.
            if ( HasAnyContext )
            {
                return false;
            }

            //可锁定
            mWriterContext = new BattleLogWriter( syncContext.DataCache );
            if ( null != mWriterContext )
            {
                return true;
            }

            return false;
        }

        private void Log( string format, params object[] para )
        {
            if ( !DebugToggles.BattleLogStorageLogEnabled )
            {
                return;
            }
            TDebug.Log( "<color=#FF8800>BattleLogStorage:{0}</color>", string.Format( format, para ) );
        }

    }
}
