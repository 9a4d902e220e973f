using System;
using UnityEngine;

namespace UT_UI
{
    /// <summary>
    /// A tool-window message: a text with an OK button, or with OK and Cancel buttons that call
    /// back. One message shows at a time; a new one replaces it.
    /// </summary>
    public class MessageBox : UIWindow
    {
        private string m_text = string.Empty;
        private Action m_ok;
        private Action m_cancel;
        private bool m_hasCancel;

        public static MessageBox Show(string fmt, params object[] args)
        {
            return Open(null, null, false, fmt, args);
        }

        public static MessageBox Show(Action ok, Action cancel, string fmt, params object[] args)
        {
            return Open(ok, cancel, true, fmt, args);
        }

        private static MessageBox Open(Action ok, Action cancel, bool hasCancel, string fmt, object[] args)
        {
            // Closing first makes a second message replace the first instead of reusing it.
            Hide((int)WND_ID.WND_MESSAGE);
            MessageBox box = Responed<MessageBox>((int)WND_ID.WND_MESSAGE, "提示", 300, 160);
            box.m_rect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            box.m_text = args.Length > 0 ? string.Format(fmt, args) : fmt;
            box.m_ok = ok;
            box.m_cancel = cancel;
            box.m_hasCancel = hasCancel;
            return box;
        }

        protected override void OnRender(int nID)
        {
            GUILayout.Label(m_text);
        }

        protected override void OnEndRender(int nID)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("确定"))
            {
                Hide();
                if (m_ok != null)
                {
                    m_ok();
                }
            }
            if (m_hasCancel && GUILayout.Button("取消"))
            {
                Hide();
                if (m_cancel != null)
                {
                    m_cancel();
                }
            }
            GUILayout.EndHorizontal();
        }
    }
}
