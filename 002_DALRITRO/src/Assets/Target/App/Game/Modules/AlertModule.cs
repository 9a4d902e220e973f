/*
 * Controls an alert window bound through the Window attribute. Callers chain SetButtonText or
 * SetButtonEnable, which also add each touched button to a flag set. ShowAlert then passes those
 * flags and the message to the window, stores the click callback and shows it. OnLoad must run
 * before any of these calls, because it fetches the window they use.
 */
using Assets.Target.App.Game.Windows;
using System;
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(AlertWindow), true)]
    public class AlertModule : Module
    {
        #region- Types -

        /// <summary>
        /// Values are separate bits, so buttons can be combined with |, e.g. Positive | Nagetive
        /// gives 3.
        /// </summary>
        public enum AlertButton
        {
            None = 0x00000000,
            Positive = 0x00000001,
            Nagetive = 0x00000002
        }

        #endregion

        #region- Members -

        protected AlertWindow           mWindow     = null ;
        protected AlertButton           mButtons    = AlertButton.None ;

        #endregion

        #region- Actions -

        public System.Action<AlertButton>        AlertButtonClicked { get; protected set; }

        #endregion

        #region- Life cycle -

        protected override void OnLoad()
        {
            base.OnLoad();

            mWindow = m_window as AlertWindow ;
        }

        public AlertModule SetButtonText( AlertButton button , string content)
        {
            mWindow.SetButtonContent(button, content);
            // Flags only accumulate here, so buttons from an earlier alert stay on until Reset is
            // called.
            mButtons |= button ;
            return this;
        }

        public AlertModule SetButtonEnable( AlertButton button , bool enable )
        {
            mWindow.SetButtonEnable(button,enable) ;
            mButtons |= button;
            return this;
        }

        public void ShowAlert( string content , Action<AlertButton> callback = null )
        {
            mWindow.UpdateUI(mButtons, content);
            // The callback may be null, and it replaces any earlier one.
            AlertButtonClicked = callback ;
            mWindow.Show();
        }

        /// <summary>
        /// Clears the callback and button flags but leaves the window's text and enabled states as
        /// they are.
        /// </summary>
        public void Reset()
        {
            AlertButtonClicked = null ;
            mButtons = AlertButton.None;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
        }
        
        protected override void OnUnload()
        {
            base.OnUnload();
        }

        #endregion
    }
}
