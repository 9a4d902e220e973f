namespace Assets.Target.Common.Controllers.Joystick
{
	/// <summary>
	/// 摇杆控制器接口
	/// </summary>
	public interface IJoystickController
	{
		/// <summary>
		/// 当进入当前摇杆状态时调用
		/// </summary>
		/// <param name="args">附加参数</param>
		void OnEnter(params object[] args);
		/// <summary>
		/// 当离开当前摇杆状态时调用
		/// </summary>
		void OnExit();
		/// <summary>
		/// 当开始使用摇杆时调用
		/// </summary>
		/// <param name="fX">横坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		/// <param name="fY">竖坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		void OnBegin(float fX, float fY);
		/// <summary>
		/// 当进行摇杆控制时调用
		/// </summary>
		/// <param name="fX">横坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		/// <param name="fY">竖坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		void OnControl(float fX, float fY);
		/// <summary>
		/// 当结束摇杆使用时调用
		/// </summary>
		/// <param name="fX">横坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		/// <param name="fY">竖坐标[-1.0f,1.0f],-1.0f为点击事件,0.0f与1.0f为正常事件</param>
		void OnEnd(float fX, float fY);
		/// <summary>
		/// 当打开摇杆时调用
		/// </summary>
		void OnOpen();
		/// <summary>
		/// 当关闭摇杆时调用
		/// </summary>
		void OnClose();

		/// <summary>
		/// Called with the frame's elapsed time; the interface gives no range for deltaTime.
		/// </summary>
		void OnRender(float deltaTime);
	}
}
