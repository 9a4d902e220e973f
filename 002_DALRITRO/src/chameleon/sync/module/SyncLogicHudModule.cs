/*
 * Caches its SyncLogicHudWindow on load and passes a SyncLogic to it on each Refresh, so Refresh
 * must follow OnLoad. The as cast leaves the field null if the window has another type.
 */
using UT_Core;

using UT_Windows;
using chameleon.sync.window;
using DALRITRO.Sync.Controllers;

namespace chameleon.sync.module
{
    [Window(typeof(SyncLogicHudWindow), false)]
    public class SyncLogicHudModule : Module
    {
        protected override void OnLoad()
        {
            base.OnLoad();
            mTargetWindow = m_window as SyncLogicHudWindow;
        }

        public void Refresh(SyncLogic syncLogic)
        {
            mTargetWindow.Refresh(syncLogic);
        }

        private SyncLogicHudWindow mTargetWindow;
    }
}
