/*
 * Drives MatchWindow during matchmaking: it shows the window with a title and a ready/total count
 * such as "3/4", and holds one completion callback. Hide, which OnUnload also calls, hides the
 * window, invokes the callback if set and then clears it, so each registered callback runs at most
 * once.
 */
using System;
using UnityEngine;
using UT_Core;
using UT_Windows;

namespace UT_Modules
{
    [WindowAttribute(typeof(MatchWindow), true)]
    public class MatchModule : Module
    {
        public MatchWindow mainWindow;
        private Action mOnMatchDone;

        protected override void OnLoad()
        {
            mainWindow = m_window as MatchWindow;
        }

        /// <summary>
        /// 设置参赛人数
        /// </summary>
        public void SetUserCount(int ready, int total)
        {
            mainWindow.Show();
            mainWindow.SetTitle("Quick Matching");
            var match = string.Format("{0}/{1}", ready, total);
            mainWindow.SetMatchDetail(match);
        }

        /// <summary>
        /// Replaces any earlier callback without running it.
        /// </summary>
        public void SetMatchDoneCallback(Action callback)
        {
            mOnMatchDone = callback;
        }

        public void SetTitle(string title)
        {
            mainWindow.Show();
            mainWindow.SetTitle(title);
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            Hide();
        }

        public void Hide()
        {
            mainWindow.Hide();
            if (mOnMatchDone != null)
            {
                mOnMatchDone();
            }
            mOnMatchDone = null;
        }
    }
}
