namespace DALRITRO.AbilitySystem.Configs
{
	/// <summary>
	/// 状态修改器类型
	/// </summary>
	public enum StateModifierOperation
	{
		/// <summary>
		/// 无任何操作
		/// </summary>
		NoAction,
		/// <summary>
		/// 启用状态
		/// </summary>
		Enabled,
		/// <summary>
		/// 禁用状态
		/// </summary>
		Disabled
	}
}
