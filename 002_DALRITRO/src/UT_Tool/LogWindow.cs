/*
 * Captures every Unity log message into a static list and shows it in a filterable, colour-coded
 * viewer, with buttons to clear, save to a timestamped file, open the log folder or close. Listen
 * registers ListenLog on logMessageReceivedThreaded once. ListenLog then appends to the list under
 * a lock, possibly from worker threads, while OnRender and the save button read the list on the
 * GUI thread. The log folder path is computed lazily and emptied through a callback registered
 * with Resource.ListenPath, so it is rebuilt on the next access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UT_UI;
using UT_Core;
using UT_Utility;

using Debug = UnityEngine.Debug;

namespace UT_Tool
{
    public class LogWindow : UIWindow
    {
        private static Application.LogCallback cbListenLog;
        private static System.Action cbClearLogFolder;
        private static System.Action cbClear;
        private static System.Action cbEmpty;

        /// <summary>
        /// Indexed by the numeric LogType value: Error 0, Assert 1, Warning 2, Log 3, Exception 4.
        /// m_bars and m_colors follow the same order, so all three arrays must keep five entries in
        /// this order.
        /// </summary>
        private bool[] m_selected = { true, true, true, true, true };
        private string[] m_bars = { "<color=#ff0000>错误</color>", "<color=#00ffff>断言</color>", "<color=#ffff00>警告</color>", "日志", "<color=#ff00ff>异常</color>", };
        private string[] m_colors = { "<color=#ff0000>", "<color=#00ffff>", "<color=#ffff00>", "<color=#ffffff>", "<color=#ff00ff>", };

        /// <summary>
        /// One captured log entry; type holds the LogType cast to int and is used to index the
        /// arrays above.
        /// </summary>
        private class LogInfo
        {
            public string condition;
            public string stackTrace;
            public int type;
        }

        /// <summary>
        /// When true, saving writes each entry's stack trace lines after its message, tab-indented.
        /// </summary>
        private static bool ENABLED_WRITE_STACKTRACE = true;
        private static List<LogInfo> m_LogList = new List<LogInfo>();
        /// <summary>
        /// On mobile the folder sits under persistentDataPath; elsewhere it sits under dataPath,
        /// where Replace removes every occurrence of "Assets" in the path, not only the last folder
        /// name.
        /// </summary>
        public static string logFolder
        {
            get
            {
                if (string.IsNullOrEmpty(m_logFolder))
                {
                    if (Application.isMobilePlatform)
                    {
                        m_logFolder = string.Format("{0}/data/log/", Application.persistentDataPath);
                    } 
                    else
                    {
                        m_logFolder = string.Format("{0}/data/log/", Application.dataPath.Replace("Assets", string.Empty));
                    }

                    // The directory is checked and created only when the path is computed, not on
                    // every read.
                    if (!Directory.Exists(m_logFolder))
                    {
                        Directory.CreateDirectory(m_logFolder);
                    }
                }

                return m_logFolder;
            }
        }

        /// <summary>
        /// Emptying the cached path makes the next logFolder read recompute the path and create the
        /// folder again.
        /// </summary>
        private static void ClearLogFolder()
        {
            m_logFolder = string.Empty;
        }

        private static bool m_isListen = false;
        private static string m_logFolder = string.Empty;
        public static void Listen()
        {
            // m_isListen keeps the handler from being added twice, and cbListenLog is cached so
            // the same delegate instance is always the one registered.
            if (!m_isListen)
            {
                if (cbListenLog == null)
                {
                    cbListenLog = new Application.LogCallback(ListenLog);
                }

                // The threaded event can fire off the main thread, which is why ListenLog locks
                // the list.
                Application.logMessageReceivedThreaded += cbListenLog;
                m_isListen = true;
            }
        }

        private static void ListenLog(string condition,string stackTrace, LogType type)
        {
            LogInfo logInfo = new LogInfo();
            lock (m_LogList)
            {
                logInfo.condition = condition;
                logInfo.stackTrace = stackTrace;
                logInfo.type = (int)type;
                m_LogList.Add(logInfo);
            }
        }

        /// <summary>
        /// Registers ClearLogFolder with Resource.ListenPath before the base creation; the cached
        /// delegate means the same instance is passed each time a LogWindow is created.
        /// </summary>
        protected override void OnCreate(params System.Object[] args)
        {
            if (cbClearLogFolder == null)
            {
                cbClearLogFolder = new System.Action(ClearLogFolder);
            }
            Resource.ListenPath(cbClearLogFolder);
            base.OnCreate(args);
        }

        protected override void OnBeginRender(int nID)
        {
            GUILayout.BeginHorizontal();
            // Five toggles, one per log type, drawn above the log list.
            for (var i = 0; i < 5; ++i)
            {
                m_selected[i] = GUILayout.Toggle(m_selected[i], m_bars[i]);
            }
            GUILayout.EndHorizontal();
        }

        protected override void OnRender(int nID)
        {
            // imax is captured once, so entries appended by ListenLog during this loop appear on
            // the next frame.
            for (int i = 0, imax = m_LogList.Count; i < imax; ++i)
            {
                LogInfo logInfo = m_LogList[i];
                // Entries whose type toggle is off are skipped; each shown entry is wrapped in the
                // colour tag for its type.
                if (m_selected[logInfo.type])
                {
                    GUILayout.Label(string.Format("{0}{1}</color>", m_colors[logInfo.type], logInfo.condition));
                }
            }
        }

        protected override void OnEndRender(int nID)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("<color=#ff0000>清空</color>"))
            {
                if (cbClear == null)
                {
                    // Both callbacks are built once and reused; they are passed with the prompt to
                    // MessageBox.Show, and cbEmpty does nothing.
                    cbClear = () =>
                    {
                        m_LogList.Clear();
                    };
                }

                if (cbEmpty == null)
                {
                    cbEmpty = () =>
                    {
                    };
                }

                MessageBox.Show(cbClear, cbEmpty, "是否清除日志?");
            }
            if (GUILayout.Button("<color=#00ff00>保存</color>"))
            {
                // The count is taken before writing, so messages that arrive during the save are
                // left out of the file.
                int count = m_LogList.Count;
                var date = DateTime.Now;
                // The timestamp has second resolution, and AppendText adds to an existing file of
                // the same name instead of replacing it.
                var date_str = date.ToString("yyyy.MM.dd.HH.mm.ss");

                var path = string.Format("{0}{1}.log", logFolder, date_str);
                using (StreamWriter sw = File.AppendText(path))
                {
                    for (int i = 0; i < count; ++i)
                    {
                        LogInfo logInfo = m_LogList[i];
                        sw.WriteLine(logInfo.condition);
                        if (ENABLED_WRITE_STACKTRACE)
                        {
                            // Each stack trace is split on newlines, and every line is written
                            // under its message with a leading tab.
                            var stackTraces = logInfo.stackTrace.Split('\n');
                            foreach (var item in stackTraces)
                            {
                                sw.WriteLine(string.Format("\t{0}", item));
                            }
                        }
                    }
                }
                MessageBox.Show("<color=#00ff00>保存[<color=#ff0000>{0}.log</color>]完毕</color>", date_str);
            }
            if (GUILayout.Button("<color=#ffff00>打开文件夹</color>"))
            {
                // Opens the folder through the OS shell; reading logFolder creates the folder
                // first if needed.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(logFolder) { UseShellExecute = true });
            }
            if (GUILayout.Button("<color=#ff00ff>关闭</color>"))
            {
                Hide();
            }
            GUILayout.EndHorizontal();
        }
    }
}
