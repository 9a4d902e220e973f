using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Action;
using DALRITRO.Basic.Logging;
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Action.Instant;

namespace DALRITRO.Sync
{
    /// <summary>
    /// 輔助侦錯SyncLogic用，基本上不應該有遊戲邏輯
    /// </summary>
    public class SyncLogicDebugable : SyncLogic
    {
        /// <summary>
        /// Passes the game mode to SyncLogic, with GameMode.Default when omitted.
        /// </summary>
        public SyncLogicDebugable(GameMode mode = GameMode.Default)
            : base(mode)
        { }

        /// <summary>
        /// new hides the base Context member and republishes base.Context as a public getter.
        /// </summary>
        public new SyncLogicContext Context
        {
            get { return base.Context; }
        }
        /// <summary>
        /// Shortcuts that read straight through Context on every access, so they reflect the
        /// current context objects.
        /// </summary>
        public SyncDataCache DataCache
        {
            get { return Context.DataCache; }
        }
        public LogicObjectManager LogicObjMgr
        {
            get { return Context.LogicObjectMgr; }
        }
        public RenderObjectManager RenderObjMgr
        {
            get {return Context.RenderObjectMgr;}
        }
    }
}
