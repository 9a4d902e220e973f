/*
 * A tool for creating and managing Lua plot scripts in a plots folder under Resource.dataFolder.
 * OnCreate fills m_actionList with names derived from the files found there. The create button
 * checks that an author and a name were entered, builds a script template line by line in
 * m_lineList through CreatePlot and InsertLine, writes it out as the name plus "Plot.lua", and
 * adds the name to the list. Each listed plot can be deleted after a message-box prompt, which
 * removes both the file and the list entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UT_UI;
using UT_Utility;
using UT_Core;

namespace UT_Tool
{
    public class PlotWindow : UIWindow
    {
        /// <summary>
        /// Set in OnCreate and ending in a slash, so file names can be appended directly.
        /// </summary>
        private string m_plotFolder = string.Empty;
        /// <summary>
        /// Names of existing plots, used both for the duplicate check and for the list drawn in
        /// OnRender.
        /// </summary>
        private List<String> m_actionList = new List<string>();

        private string m_author = string.Empty;
        private string m_newPlot = string.Empty;
        public List<string> m_lineList = new List<string>();
        /// <summary>
        /// Insertion cursor into m_lineList; -1 means append at the end.
        /// </summary>
        private int m_lastLine = -1;

        /// <summary>
        /// An index outside 0..Count-1 appends the line and leaves index unchanged, so -1 keeps
        /// appending. Otherwise the line goes in before index and index moves past it, so
        /// successive calls keep their order. For example, with 3 lines and index 1, inserting A
        /// then B gives line0, A, B, line1, line2.
        /// </summary>
        private void InsertLine(ref int index, string format, params object[] args)
        {
            //端点处处理
            string line = string.Format(format, args);
            if (index < 0 || index >= m_lineList.Count)
            {
                m_lineList.Add(line);
                return;
            }

            m_lineList.Insert(index, line);
            ++index;
        }

        private void CreatePlot(string scriptName, string summary, string author)
        {
            // Resetting the cursor to -1 makes every following InsertLine append, so the template
            // comes out in call order.
            m_lineList.Clear();
            m_lastLine = -1;

            //文件描述信息
            DateTime date = DateTime.Now;
            // Header block: a Lua block comment holding the name, summary, author and creation
            // time to the millisecond.
            InsertLine(ref m_lastLine, "--[[");
            InsertLine(ref m_lastLine, "名称:{0}", scriptName);
            InsertLine(ref m_lastLine, "功能:{0}", summary);
            InsertLine(ref m_lastLine, "作者:{0}", author);
            InsertLine(ref m_lastLine, "时间:{0}", date.ToString("yyyy-MM-dd HH:mm:ss:fff"));
            InsertLine(ref m_lastLine, "--]]");

            //动作脚本模板
            var plotName = string.Format("{0}Plot", scriptName);
            // Declares a table named after the plot plus "Plot" that inherits LPlot, with empty
            // OnEnter and OnExit functions, and returns it; for example, "intro" gives "local
            // introPlot=inherit(LPlot)".
            InsertLine(ref m_lastLine, "local {0}=inherit(LPlot)", plotName);
            InsertLine(ref m_lastLine, string.Empty);
            //动作的开始
            InsertLine(ref m_lastLine, "function {0}:OnEnter()", plotName);
            InsertLine(ref m_lastLine, "    --TODO:请在此添加进入剧情代码", plotName);
            InsertLine(ref m_lastLine, "    ");
            InsertLine(ref m_lastLine, "end");
            InsertLine(ref m_lastLine, string.Empty);
            //动作的结束
            InsertLine(ref m_lastLine, "function {0}:OnExit()", plotName);
            InsertLine(ref m_lastLine, "    --TODO:请在此添加退出剧情代码", plotName);
            InsertLine(ref m_lastLine, "    ");
            InsertLine(ref m_lastLine, "end");
            InsertLine(ref m_lastLine, string.Empty);
            //返回对象
            InsertLine(ref m_lastLine, "return {0};", plotName);
        }

        protected override void OnCreate(params System.Object[] args)
        {
            base.OnCreate(args);

            m_plotFolder = Resource.dataFolder + "plots/";

            if (Directory.Exists(m_plotFolder))
            {
                // Runs only if the folder exists; otherwise the list stays empty until a plot is
                // created.
                var plots = Directory.GetFiles(m_plotFolder);
                m_actionList.Clear();
                foreach (var item in plots)
                {
                    var plot = Helper.GetFileName(item, "Plot");
                    m_actionList.Add(plot);
                }
            }
        }

        protected override void OnRender(int nID)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("<color=#22ff22>创建者</color>", GUILayout.Width(50));
            m_author = GUILayout.TextField(m_author);
            GUILayout.Label("<color=#22ff22>剧情名称</color>", GUILayout.Width(60));
            // The name is lowercased on every frame, so typed capitals never stay, and the file
            // and list entry use the lowercase name.
            m_newPlot = GUILayout.TextField(m_newPlot).ToLower();
            if (GUILayout.Button("<color=#22ff22>创建</color>", GUILayout.Width(40)))
            {
                if (m_author.Length == 0)
                {
                    UT_UI.MessageBox.Show("<color=#ff2222>请输入创建者</color>");
                    return;
                }

                if (m_newPlot.Length == 0)
                {
                    UT_UI.MessageBox.Show("<color=#ff2222>请输入剧情名称</color>");
                    return;
                }

                // Compares exactly against the known names; a match shows a message instead of
                // writing.
                if (m_actionList.Find((item) => { return item == m_newPlot; }) == null)
                {
                    CreatePlot(m_newPlot, "剧情脚本", m_author);

                    //写出最终文件
                    var path = string.Format("{0}{1}Plot.lua", m_plotFolder, m_newPlot);
                    // Writes the file, overwriting any existing file at that path that is not in
                    // the list; the folder is made on the first plot.
                    Directory.CreateDirectory(m_plotFolder);
                    File.WriteAllLines(path, m_lineList.ToArray());

                    //加入到剧情列表
                    m_actionList.Add(m_newPlot);
                    // Clearing the field leaves it empty for the next plot name.
                    m_newPlot = string.Empty;
                }
                else
                {
                    MessageBox.Show("该剧情<color=#ff2222>【{0}】</color>已存在", m_newPlot);
                }
            }
            GUILayout.EndHorizontal();

            //显示剧情列表信息
            foreach (var plot in m_actionList)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("脚本名称", GUILayout.Width(60));
                GUILayout.TextField(plot);
                if (GUILayout.Button("<color=#00ff00>进入</color>", GUILayout.Width(40)))
                {
                }
                if (GUILayout.Button("<color=#ff0000>退出</color>", GUILayout.Width(40)))
                {
                }
                if (GUILayout.Button("<color=#ffff00>删除</color>", GUILayout.Width(40)))
                {
                    // The lambda captures this iteration's plot, so the confirm callback deletes
                    // the matching file and entry even though it runs after the loop. It is passed
                    // to MessageBox.Show together with a callback that does nothing.
                    System.Action cbSure = () =>
                    {
                        var path = string.Format("{0}{1}Plot.lua", m_plotFolder, plot);
                        File.Delete(path);
                        m_actionList.Remove(plot);
                    };
                    System.Action cbNothing = () =>
                    {

                    };
                    MessageBox.Show(cbSure, cbNothing, "是否删除<color=#ff2222>【{0}】</color>剧情", plot);
                    // Leaves the loop right after the prompt is raised, so the remaining rows are
                    // not drawn on this frame.
                    break;
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.BeginHorizontal();

            //打开剧情文件夹
            if (GUILayout.Button("打开剧情文件夹"))
            {
                // Opens the folder through the OS shell, but only if it exists; before any plot is
                // saved it may not.
                if (Directory.Exists(m_plotFolder))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(m_plotFolder) { UseShellExecute = true });
                }
            }

            if (GUILayout.Button("关闭"))
            {
                // Hide is given the plot window id here, where the other windows call Hide with no
                // argument.
                Hide((int)WND_ID.WND_PLOT);
            }

            GUILayout.EndHorizontal();
        }
    }
}
