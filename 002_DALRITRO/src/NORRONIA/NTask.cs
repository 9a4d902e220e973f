/*
 * Leaf node that waits on a timer and then reports its result. OnStart starts the timer from the
 * chosen float variable, if there is one, and switches to Running. OnUpdate waits for the timer to
 * end, settles on Succeeded or Failed, and calls Notify. SwitchStatus registers the node with the
 * tree on entering Running and unregisters it on leaving. OnReset returns the node to Ready with a
 * reset timer.
 */
using System.Xml;
using UnityEngine;
using UT_Core;
using UT_UI;
using UT_Utility;

namespace NORRONIA
{
    [ATag(EKind.Leaf)]
    [AIcon("Skin/Node/Task", 100, 50)]
    public class NTask : Node
    {
        /// <summary>
        /// 暂停时间
        /// </summary>
        private VFloat m_delayTime = null;

        /// <summary>
        /// 状态
        /// </summary>
        protected EStatus m_status = EStatus.Ready;
        /// <summary>
        /// 暂停定时器
        /// </summary>
        protected FiniteTime m_timer = new FiniteTime();

        public string delayTime
        {
            get
            {
                if (m_delayTime == null) return string.Empty;

                return m_delayTime.key;
            }
        }
        /// <summary>
        /// A failed precondition in Start sets m_isChecked to false and skips OnStart, so this
        /// reports Failed whatever m_status holds, until OnReset sets the flag back.
        /// </summary>
        public override EStatus status
        {
            get
            {
                return m_isChecked ? m_status : EStatus.Failed;
            }
        }
        /// <summary>
        /// Always false, so AddChild refuses every child and the task stays a leaf.
        /// </summary>
        public override bool spawn
        {
            get { return false; }
        }

        /// <summary>
        /// With no delay variable chosen, the timer is left as it is and the node still becomes
        /// Running.
        /// </summary>
        protected override void OnStart()
        {
            if (m_delayTime != null)
            {
                m_timer.Start(m_delayTime.value, 0, false);
            }

            SwitchStatus(EStatus.Running);
        }
        protected override void OnPause()
        {
            m_timer.Pause();
        }
        protected override void OnResume()
        {
            m_timer.Resume();
        }
        /// <summary>
        /// Base reset comes first, restoring m_isChecked and the decorators; then the status goes
        /// back to Ready, which also unregisters the node if it was running.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();

            SwitchStatus(EStatus.Ready);
            m_timer.Reset(0, true);
        }
        protected override void OnCancel()
        {
            SwitchStatus(EStatus.Cancelled);
        }

        protected override void OnUpdate()
        {
            // The status is switched before Notify, so it is final, and no longer registered as
            // running, when post decorators and the parent see it; a failing post decorator makes
            // Notify start this task again.
            if (m_timer.isEnd == true)
            {
                TDebug.Log("<color=#ffff00>{0}</color>{1}", name, !m_isChecked ? "<color=#ff0000>失败</color>" : "<color=#00ff00>成功</color>");

                if (m_isChecked == true)
                {
                    SwitchStatus(EStatus.Succeeded);
                }
                else
                {
                    SwitchStatus(EStatus.Failed);
                }

                Notify(null);
            }
        }
        protected override void OnNode()
        {
            base.OnNode();

            {
                Rect position = new Rect(5, 25, 38, 20);
                // Timer progress as a whole percent; for example, a progress of 0.456 shows 46%.
                GUI.Label(position, string.Format("{0:F0}%", m_timer.progress * 100.0f));
            }
        }
        protected override bool OnProperty()
        {
            if (!base.OnProperty())
            {
                return false;
            }
            if (UIHelper.DrawHeader("任务节点", path))
            {
                UIHelper.BeginContents();
                {
                    SelectProperty<VFloat>("时间", 30, delayTime, delegate (object args)
                    {
                        m_delayTime = GetProperty<VFloat>(args as string);
                    });
                }
                UIHelper.EndContents();
            }

            return true;
        }
        protected override void OnLoad(XmlElement current)
        {
            string delayTime = HXml.ReadString(current, "delayTime");
            m_delayTime = GetProperty<VFloat>(delayTime);
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteString(current, "delayTime", this.delayTime);
        }

        /// <summary>
        /// 切换状态
        /// </summary>
        /// <param name="current">当前状态</param>
        /// <returns>上一个状态</returns>
        protected EStatus SwitchStatus(EStatus current)
        {
            // Registration follows the transition: entering Running registers, and leaving Running
            // unregisters. For example, Running to Succeeded unregisters, while Ready to Cancelled
            // does neither.
            EStatus last = m_status;

            m_status = current;
            if (current == EStatus.Running)
            {
                behaviorTree.RegisterRunning(this);
            }
            else if (last == EStatus.Running)
            {
                behaviorTree.UnregisterRunning(this);
            }

            return last;
        }
    }
}
