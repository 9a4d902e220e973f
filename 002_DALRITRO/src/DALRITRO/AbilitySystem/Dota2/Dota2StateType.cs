/*
 * Lists unit status conditions as a Flags enum, each a separate bit, so several can be held in one
 * int and tested with bitwise AND.
 */
using System;

namespace DALRITRO.AbilitySystem.Dota2
{
	/// <summary>
	/// dota2里buff状态列表
	/// <see cref="http://dota2.gamepedia.com/Buffs"/>
	/// </summary>
	[Flags]
	public enum Dota2StateType
	{
		ATTACK_IMMUNE = 0x01,
		BLIND = 0x02,
		BLOCK_DISABLED = 0x04,
		CANNOT_MISS = 0x08,
		COMMAND_RESTRICTED = 0x10,
		DISARMED = 0x20,
		DOMINATED = 0x40,
		EVADE_DISABLED = 0x80,
		FLYING = 0x100,
		FROZEN = 0x200,
		HEXED = 0x400,
		INVISIBLE = 0x800,
		INVULNERABLE = 0x1000,
		LOW_ATTACK_PRIORITY = 0x2000,
		MAGIC_IMMUNE = 0x4000,
		MUTED = 0x8000,
		NIGHTMARED = 0x10000,
		NO_HEALTH_BAR = 0x20000,
		NO_TEAM_MOVE_TO = 0x40000,
		NO_TEAM_SELECT = 0x80000,
		NOT_ON_MINIMAP = 0x100000,
		NOT_ON_MINIMAP_FOR_ENEMIES = 0x200000,
		NO_UNIT_COLLISION = 0x400000,
		OUT_OF_GAME = 0x800000,
		PASSIVES_DISABLED = 0x1000000,
		PROVIDES_VISION = 0x2000000,
		ROOTED = 0x4000000,
		SILENCED = 0x8000000,
		SOFT_DISARMED = 0x10000000,
		SPECIALLY_DENIABLE = 0x20000000,
		STUNNED = 0x40000000,
		/// <summary>
		/// 0x80000000 exceeds int.MaxValue, so unchecked turns it into the negative int
		/// -2147483648; with this, all 32 bits are taken.
		/// </summary>
		UNSELECTABLE = unchecked((int)0x80000000)
	}
}
