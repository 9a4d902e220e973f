/*
 * Converts world positions into positions on the battle map window. OnLoad caches the window and
 * marks the module enabled. Init must run after load: it finds PaintManagerModule and passes the
 * sync logic to the window. WorldPos2UIPos then uses that module to normalize positions.
 */
using Assets.Target.App.Game.Windows;
using chameleon.sync.controllers.game.actors.role;
using Es.InkPainter;

using DALRITRO.Basic.FixNum;
using SC.Network.Battle;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UT_Core;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(BattleMapWindow))]
    public class BattleMapModule : Module
    {
        private BattleMapWindow m_targetWindow;
        private PaintManagerModule m_PaintManagerModule;

        public BattleMapModule()
        {
        }

        public bool IsEnabled { get; private set; }

        public BattleMapWindow mainWindow { get { return this.m_targetWindow; } }


        protected override void OnLoad()
        {
            base.OnLoad();
            this.m_targetWindow = (BattleMapWindow)this.m_window;
            this.IsEnabled = true;
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            this.IsEnabled = false;
        }

        /// <summary>
        /// Call after OnLoad, because it uses the cached window. WorldPos2UIPos depends on the
        /// PaintManagerModule found here.
        /// </summary>
        public void Init(SyncLogic syncLogic) {
            this.m_PaintManagerModule = UT_Core.Module.FindModule<PaintManagerModule>();
            this.m_targetWindow.Init(syncLogic);
            this.IsEnabled = true;
        }

        public UnityEngine.Vector2 WorldPos2UIPos(UnityEngine.Vector2 worldPos, UnityEngine.Vector2 uiSize)
        {
            FixVec2 normalized = m_PaintManagerModule.WorldPos2NormalizedPos(FixHelper.ToFix(worldPos));
            UnityEngine.Vector2 normalized_F = FixHelper.ToNoneFix(normalized);
            // The axes swap: normalized y drives UI x and normalized x drives UI y, both centred,
            // with y negated. For example, normalized (0.25, 0.75) on a 200x100 UI gives x =
            // 0.75*200-100 = 50 and y = -(0.25*100-50) = 25.
            float x = normalized_F.y * uiSize.x - uiSize.x / 2;
            float y = (normalized_F.x * uiSize.y - uiSize.y / 2) * -1;
            UnityEngine.Vector2 pos = new UnityEngine.Vector2(x, y);
            return pos;
        }

        public void OnPaintEvent(FixVec2 normalizePos, Brush brush)
        {

        }
    }
}
