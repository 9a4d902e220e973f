/*
 * Runs its child actions one after another, with a limit time equal to the sum of their durations.
 * m_actionIndex marks the current child: Begin, Update, End, Pause and Resume go only to it, and
 * OnUpdate moves to the next child once the current one has ended. Reset seeks to a given run time
 * through LocateAction, ending the children that lie before that time. Reverse and Clone build new
 * sequences from reversed or cloned children.
 */
namespace UT_Action {
    using UT_Core;
    using UT_Utility;
    using System;
    using System.Collections.Generic;

    public class TSequence : TAction {
        // 常规参数
        private int m_actionIndex;

        // 控件属性
        private List<TAction> m_actionList = new List<TAction>();

        // 构造函数
        public TSequence() {
        }

        // 公有属性

        public TAction[] Lookup {
            get { return m_actionList.ToArray(); }
        }

        // 公有函数
        private TAction LocateAction(float runTime) {
            // Walks the children, subtracting each duration from runTime until one still has time
            // left, then marks that child current and resets it paused to the time left inside it.
            // With durations 1, 2 and 3 and runTime 2.5, the first child is ended and the second
            // is reset to 1.5.
            int num = m_actionList.Count;
            if (num == 0) return null;
            while (true) {
                for (int i = 0; i < num; i++) {
                    TAction act = m_actionList[i];
                    if (runTime >= act.duration) {
                        runTime -= act.duration;
                        // Children before the current one have already been ended and are skipped.
                        if (i < m_actionIndex) continue;
                        else if (i == m_actionIndex) {
                            // The current child is begun first when it isn't active, so its begin
                            // and end both happen before it is passed over.
                            if (!act.isActive) { act.OnBegin(); }
                            act.OnEnd();
                        }
                        else {
                            // Later children are begun and ended at once so their begin and end
                            // handling still runs.
                            act.OnBegin();
                            act.OnEnd();
                        }
                    }
                    else {
                        m_actionIndex = i;
                        act.Reset(runTime, true);
                        return act;
                    }
                }
                // When the sequence has no positive limit time, the seek stops past the last child
                // and returns null.
                if (m_limitTime <= 0.0f) {
                    m_actionIndex = num;
                    return null;
                }
                m_actionIndex = 0;
                // With a total limit time of zero this subtraction would never shrink runTime, so
                // that case returns above.
                runTime -= m_limitTime;
                TDebug.LogWarning("完整执行当前串行行为");
            }
        }

        // 创建方法
        public static TSequence Create(params TAction[] actionList) {
            // Null entries are dropped; for durations 1 and 2 the limit time is 3, and a list of
            // only nulls yields null.
            TSequence ret = new TSequence();
            ret.m_actionIndex = 0;
            float limitTime = 0.0f;
            bool haveAction = false;
            foreach (TAction act in actionList) {
                if (act != null) {
                    limitTime += act.duration;
                    haveAction = true;
                    ret.m_actionList.Add(act);
                }
            }

            if (haveAction) {
                ret.OnCreate(limitTime);
                return ret;
            }
            return null;
        }

        // 运行方法
        public override void RunWithTarget(Agent target) {
            // Each child runs with the target first and the durations are summed afterwards, so
            // the limit reflects their durations after they get the target.
            m_limitTime = 0.0f;
            foreach (TAction act in m_actionList) {
                act.RunWithTarget(target);
                m_limitTime += act.duration;
            }
            m_Target = target;
        }

        public override bool IsTarget<T1>() {
            // The current child is asked first; the sequence itself answers only when that child
            // does not match.
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction ret = m_actionList[m_actionIndex];
                if (ret != null && ret.IsTarget<T1>()) return true;
            }
            return base.IsTarget<T1>();
        }

        public override Type GetRunType() {
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction ret = m_actionList[m_actionIndex];
                if (ret != null) return ret.GetRunType();
            }
            return base.GetRunType();
        }

        public override T1 GetRunObject<T1>() {
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction ret = m_actionList[m_actionIndex];
                if (ret != null) return ret.GetRunObject<T1>();
            }
            return base.GetRunObject<T1>();
        }

        public override void OnBegin() {
            // Beginning the sequence also begins its current child unless that child is already
            // active.
            base.OnBegin();
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction act = m_actionList[m_actionIndex];
                if (!act.isActive) act.OnBegin();
            }
        }

        public override void OnUpdate(float deltaTime) {
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction act = m_actionList[m_actionIndex];
                // A finished child is ended if still active, and the next one is begun in the same
                // update; past the last child nothing else is updated.
                if (act.isEnd) {
                    if (act.isActive) act.OnEnd();
                    ++m_actionIndex;
                    if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                        act = m_actionList[m_actionIndex];
                        act.OnBegin();
                    }
                    else {
                        act = null;
                    }
                }
                if (act != null && act.isActive) act.OnUpdate(deltaTime);
            }
            base.OnUpdate(deltaTime);
        }

        public override void OnEnd() {
            // Ending the sequence ends only the current child.
            base.OnEnd();
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction act = m_actionList[m_actionIndex];
                if (act.isActive) act.OnEnd();
            }
        }

        public override void Pause() {
            base.Pause();
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction act = m_actionList[m_actionIndex];
                act.Pause();
            }
        }

        public override void Resume() {
            base.Resume();
            if (m_actionIndex >= 0 && m_actionIndex < m_actionList.Count) {
                TAction act = m_actionList[m_actionIndex];
                act.Resume();
            }
        }

        public override void Reset(float runTime, bool isPause) {
            base.Reset(runTime, isPause);
            // Moves the current index to the child covering runTime; the child that LocateAction
            // returns is not used here.
            LocateAction(runTime);
        }

        public override TAction Reverse() {
            // Each child is reversed and the order is then flipped, so the last child runs first.
            List<TAction> list = new List<TAction>();
            foreach (TAction act in m_actionList) {
                list.Add(act.Reverse());
            }
            list.Reverse();


            TAction ret = Create(list.ToArray());
            if (ret == null) return null;
            ret.Reset(m_runTime, m_isPause);
            ret.CloneEvent(this);
            return ret;
        }

        public override TAction Clone() {
            // The new sequence holds its own copies of the child instances.
            List<TAction> list = new List<TAction>();
            foreach (TAction child in m_actionList) {
                list.Add(child.Clone());
            }
            // Built through Create, so the copy's limit time is the sum of the cloned durations.
            TAction act = Create(list.ToArray());
            act.Reset(m_runTime, m_isPause);
            act.CloneEvent(this);
            return act;
        }

        public override bool RemoveInChild(TAction child) {
            bool ret = false;
            foreach (TAction act in m_actionList) {
                if (act == child) {
                    // The loop stops straight after the removal, since a List enumerator throws if
                    // it continues after the list was changed.
                    m_actionList.Remove(child);
                    ret = true;
                    break;
                }
            }
            if (ret) {
                // The limit time is summed again so it matches the remaining children.
                m_limitTime = 0.0f;
                foreach (TAction act in m_actionList) {
                    m_limitTime += act.duration;
                }
            }
            return ret;
        }
    }
}
