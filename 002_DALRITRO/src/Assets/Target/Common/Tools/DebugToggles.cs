/*
 * Global static switches for debug views and per-subsystem logging, read directly by other code
 * such as the AI controller's logging. Most are plain mutable fields with fixed defaults. IsDebug
 * and InGameExitEnabled follow whether the build is a debug build, and Init can turn the engine
 * window on after a device check.
 */
using Assets.Target.App.Game.Utils;
using UnityEngine;

namespace Assets.Target.Common.Tools
{
    public class DebugToggles
    {
        public static readonly bool IsDebug = UnityEngine.Debug.isDebugBuild;

        public static bool EngineWindowVisible = true;
        public static bool ShowAStarGrid = false;
        public static bool ShowPaintingGrid = false;
        public static bool ShowAIPlayerNavigating = false;
        public static bool ShowAIPlayerNavigatingPath = false;
        public static bool InGameExitEnabled = UnityEngine.Debug.isDebugBuild;
        public static bool ShowRoleSyncDebugRender = false;
        public static bool ShowProjectileSyncDebugRender = false;
        public static bool PaintDebugEnabled = false;

        /// <summary>
        /// Static initializers run in declaration order, so the log switches below copy this value
        /// once when the type initializes; changing it later does not change them.
        /// </summary>
        public static bool DefaultLogToggle = false;
        // chameleon.lib & chameleon.net
        public static bool NetLogEnabled = DefaultLogToggle;
        public static bool NetDataLogEnabled = DefaultLogToggle;

        // chameleon.game
        public static bool AILogEnabled = DefaultLogToggle;
        public static bool PaintLogEnabled = DefaultLogToggle;
        public static bool LoginLogEnabled = DefaultLogToggle;

		// SC.lib
        public static bool SyncContextLogEnabled = DefaultLogToggle, SyncTurnLogEnabled = DefaultLogToggle, SyncLogicLogEnabled = DefaultLogToggle, SyncRenderLogEnabled = DefaultLogToggle, SyncInputLogEnabled = DefaultLogToggle;
        public static bool BattleLogRecorderLogEnabled = DefaultLogToggle, BattleLogReplayerLogEnabled = DefaultLogToggle, BattleLogStorageLogEnabled = DefaultLogToggle;
        public static bool SyncErrorLogEnabled = true;
		public static bool UserFrameSync = true;

		// SC.Game
		public static bool UseLagacyLogic = true;
		public static bool TestAstarInSyncLogicTest = false;
		public static bool StandalongSyncLogicTest = false;
		public static bool SyncLogicDebugEnabled = false;
		public static bool SendSyncVarifyData = false;
		public static bool CheckSyncFail = true;
		public static bool SendSyncVarifyDetails = false;
		public static bool SyncVarifyLocalDebug = false;
        public static bool BuglyEnabled = true;
        public static bool HelpShiftEnabled = true;
        public static bool UseMobaEditor = true;
        public static bool SimpleMode = false;

        /// <summary>
        /// Init only turns the window on. If the window is already visible, the device check is
        /// skipped; if the check returns false, the window stays hidden.
        /// </summary>
        public static void Init()
        {
            if (!EngineWindowVisible)
            {
                EngineWindowVisible = DeviceUtil.IsDebugToggleEnabled();
            }
        }
    }
}
