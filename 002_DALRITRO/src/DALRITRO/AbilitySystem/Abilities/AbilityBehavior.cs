using System;
namespace DALRITRO.AbilitySystem.Abilities
{
	/// <summary>
	/// 能力行为
	/// </summary>
	[Flags]
	public enum AbilityBehavior
	{
		/// <summary>
		/// 被动技能
		/// </summary>
		Passive = 0x01,
		/// <summary>
		/// 无需目标的技能
		/// </summary>
		NoTarget = 0x02,
		/// <summary>
		/// 以单位为目标的技能
		/// </summary>
		UnitTarget = 0x04,
		/// <summary>
		/// 以点为目标的技能
		/// </summary>
		PointTarget = 0x08,
		/// <summary>
		/// 以范围为目标的技能
		/// </summary>
		AOE = 0x10,
		/// <summary>
		/// 可中断的持续施法技能
		/// </summary>
		ChannelStopable = 0x20
	}
}
