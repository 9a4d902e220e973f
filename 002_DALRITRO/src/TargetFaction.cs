public enum TargetFaction
{
	/// <summary>
	/// None is zero; combined members are separate values, not bit unions.
	/// </summary>
	None,
	/// <summary>
	/// 空地
	/// </summary>
	Empty,
	/// <summary>
	/// 己方占领地
	/// </summary>
	MySide,
	/// <summary>
	/// 己方占领地和空地
	/// </summary>
	MySideAndEmptySide,
	/// <summary>
	/// 敌对占领地
	/// </summary>
	OtherSide,
	/// <summary>
	/// 敌对占领地和空地
	/// </summary>
	OtherSideAndEmptySide,
	/// <summary>
	/// 己方占领地和敌对占领地
	/// </summary>
	MySideAndOtherSide,
	/// <summary>
	/// 任意阵营
	/// </summary>
	All
}
