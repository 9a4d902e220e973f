using DALRITRO.Basic.FixNum;
namespace DALRITRO.AbilitySystem.Base
{
    /// <summary>
    /// 可运行的能力处理对象
    /// </summary>
    public interface IAbilityRunnable
    {
		/// <summary>
		/// 是否开始了能力处理
		/// </summary>
        bool IsRunning
        {
            // The interface only allows reading; implementers decide when it changes.
            get;
        }
		/// <summary>
		/// 附加到能力上下文
		/// </summary>
		/// <remarks>
		/// 如果对象正在运行，则尝试附加时会自动与原来的上下文断开。之后与新的上下文链接
		/// </remarks>
        void Attach();
		/// <summary>
		/// 与当前能力上下文断开
		/// </summary>
        void Dettach();
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="delta"></param>
        void Tick(Fix delta);
    }
}
