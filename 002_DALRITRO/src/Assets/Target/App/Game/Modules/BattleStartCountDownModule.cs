/*
 * Shows a start countdown and calls a callback once it runs out. CountdownStart shows the window
 * and stores the callback. Each update then lowers the seconds and refreshes the window until they
 * reach -0.5. At that point the callback fires once, is cleared, and the window hides. For
 * example, sec = 3.7 starts at 3.5 and fires after about four seconds.
 */
using Assets.Target.App.Game.Windows;
using System;
using UT_Core;
using UT_Utility;
using UnityEngine;
using SC.Network.Http;
using DALRITRO.Basic.Json;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(BattleStartCountDownWindow))]
    public class BattleStartCountDownModule : Module
    {
        private BattleStartCountDownWindow mWindow;
        private float mCountdownSec;
        private Action mCountdownCallback;

        public BattleStartCountDownModule()
        {

        }

        protected override void OnLoad()
        {
            base.OnLoad();
            this.mWindow = this.m_window as BattleStartCountDownWindow;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            if (this.mCountdownCallback != null)
            {
                // Clearing the callback after the call makes it fire only once. OnUpdate does
                // nothing until CountdownStart sets a new callback.
                if (this.mCountdownSec <= -0.5f)
                {
                    this.mCountdownCallback();
                    this.mCountdownCallback = null;
                    this.mWindow.Hide();
                }
                else
                {
                    this.mCountdownSec -= deltaTime;
                    this.mWindow.SetCountdownSecond(this.mCountdownSec);
                }
            }
        }

        public void CountdownStart(float sec, Action countdownCallback)
        {
            mWindow.Show();
            this.mCountdownCallback = countdownCallback;
            // Flooring and adding 0.5 make each shown second last a full second. It relies on
            // OnLoad having cached mWindow.
            this.mCountdownSec = Mathf.Floor(sec) + 0.5f;
        }


        protected override void OnUnload()
        {
            base.OnUnload();
        }
    }
}
