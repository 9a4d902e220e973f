namespace Assets.Target.Common.Controllers
{
	/// <summary>
	/// 输入按钮状态
	/// </summary>
	public enum InputButtonState
	{
		/// <summary>
		/// 重置，无动作
		/// </summary>
		None,
		/// <summary>
		/// 点击
		/// </summary>
		Clicked
	}
}
