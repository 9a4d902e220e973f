/*
 * Tracks one modifier's lifetime: Attach runs the attach hook once and marks it running, Tick
 * accumulates elapsed time, fires the think hook on each ThinkInterval and stops running once
 * Duration is reached, and Dettach optionally reverses the effect. The attach, think and detach
 * hooks all route through onApply, which subclasses override to supply the actual effect.
 */
using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Exceptions;
using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// 驱动器
    /// </summary>
    public class Modifier: IAbilityRunnable
    {
        private Fix mRuningTime;
        private Fix mLastThinkerTiggerTime = (Fix)0;

        public Modifier()
        {
        }

        #region  --Properties--

        /// <summary>
        /// 驱动器配置
        /// </summary>
        public ModifierCfg Config { get; set; }

        /// <summary>
        /// 附加后设置为true，持续时间结束后变为false
        /// </summary>
        public bool IsRunning { get; protected set; }

        /// <summary>
        /// 驱动器已应用
        /// </summary>
        public bool IsAttached { get; private set; }

        /// <summary>
        /// 隶属者
        /// </summary>
        public LogicRole Owner { get; set; }

        #endregion

        #region --Methods--

        /// <summary>
        /// 驱动器循环处理
        /// </summary>
        /// <param name="delta"></param>
        public void Tick(Fix delta)
        {
            mRuningTime += delta;

            if (Config.ThinkInterval != null)
            {
                Fix thinkDifference = mRuningTime - mLastThinkerTiggerTime;

                // Example: with ThinkInterval 1, one tick of 2.5 fires a single think and moves
                // the trigger time to 1; the next tick of 0.1 gives a difference of 1.6, so it
                // fires again, one catch-up per tick.
                if (thinkDifference >= Config.ThinkInterval.Value)
                {
                    // Advancing by the interval instead of jumping to the current time keeps later
                    // thinks on the original schedule when a tick overshoots.
                    mLastThinkerTiggerTime += Config.ThinkInterval.Value;

                    onThinkInterval();
                }
            }

            //-多久自动停止
            //-无限时间的时候为负值
            if (Config.Duration >= Fix.Zero && mRuningTime >= Config.Duration)
            {
                // A Duration of zero stops on the first tick, and a negative Duration never stops
                // here; IsAttached stays true until Dettach is called.
                this.IsRunning = false;
            }
        }

        /// <summary>
        /// 应用状态驱动器到角色上
        /// </summary>
        public void Attach()
        {
            // Repeat calls do nothing, so the attach hook runs only once per attachment.
            if (!this.IsAttached)
            {
                this.onAttached();
                this.IsAttached = true;
                this.IsRunning = true;
            }
        }

        /// <summary>
        /// 从角色上撤销驱动器应用
        /// </summary>
        public void Dettach()
        {
            if (this.IsAttached)
            {
                this.onDettached();
                this.IsAttached = false;
            }
        }

        /// <summary>
        /// 驱动器附到角色上时
        /// </summary>
        protected virtual void onAttached()
        {
            this.onApply(false);
        }

        /// <summary>
        /// 间隔触发被检测,仅当Config.ThinkInterval不为空
        /// </summary>
        protected virtual void onThinkInterval()
        {
            this.onApply(false);
        }

        /// <summary>
        /// 驱动器从角色上移除之前
        /// </summary>
        protected virtual void onDettached()
        {
            // Without this flag the applied effect stays after removal; with it, onApply runs in
            // reverse mode.
            if (this.Config.UnapplyWhenRemove)
            {
                this.onApply(true);
            }
        }

        /// <summary>
        /// 持续应用
        /// </summary>
        /// <param name="reverse">数值的反向操作</param>
        protected virtual void onApply(bool reverse = false)
        {
        }

        #endregion
    }
}
