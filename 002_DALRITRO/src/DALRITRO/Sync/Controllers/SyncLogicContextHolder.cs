/*
 * Base for the context's helper objects: keeps the owning SyncLogicContext for subclasses and
 * offers one log method per category. Each method writes a colour-tagged line only when its debug
 * toggle is on.
 */
using UnityEngine;
using Assets.Target.Common.Tools;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using DALRITRO.Basic.FixNum;
using DALRITRO.Basic.Collections;

namespace DALRITRO.Sync.Controllers
{
    public class SyncLogicContextHolder
    {
        /// <summary>
        /// The context is fixed at construction; its setter is private.
        /// </summary>
        public SyncLogicContextHolder( SyncLogicContext context)
        {
            Context = context;
        }

        internal SyncLogicContext Context{ get; private set;}


        /// <summary>
        /// string.Format runs only after the toggle check, so disabled categories cost no
        /// formatting.
        /// </summary>
        public void TurnLog(string format, params object[] para)
        {
            if (DebugToggles.SyncTurnLogEnabled)
                UT_Utility.TDebug.Log("<color=#FF0000>Sync.Turn:{0}</color>", string.Format(format, para));
        }

        public void LogicLog(string format, params object[] para)
        {
            if (DebugToggles.SyncLogicLogEnabled)
                UT_Utility.TDebug.Log("<color=#00FF00>Sync.Logic:{0}</color>", string.Format(format, para));
        }

        public void RenderLog(string format, params object[] para)
        {
            if (DebugToggles.SyncRenderLogEnabled)
                UT_Utility.TDebug.Log("<color=#FF000>Sync.Render:{0}</color>", string.Format(format, para));
        }

        public void InputLog(string format, params object[] para)
        {
            if (DebugToggles.SyncInputLogEnabled)
                UT_Utility.TDebug.Log("<color=#0000FF>Sync.Input:{0}</color>", string.Format(format, para));
        }


        /// <summary>
        /// Errors use LogError but are still gated by their toggle, so they are silent while
        /// SyncErrorLogEnabled is off.
        /// </summary>
        public void SyncErrorLog(string format, params object[] para)
        {
            if (DebugToggles.SyncErrorLogEnabled)
                UT_Utility.TDebug.LogError("<color=#0000FF>Sync.Error:{0}</color>", string.Format(format, para));
        }


    }
}
