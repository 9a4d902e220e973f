namespace DALRITRO.AbilitySystem.Abilities
{
	/// <summary>
	/// 施法结果
	/// </summary>
	public enum AbilityCastResult
	{
		/// <summary>
		/// 正常
		/// </summary>
		OK,
		/// <summary>
		/// 未冷却
		/// </summary>
		NotCooldown,
		/// <summary>
		/// 状态错误
		/// </summary>
		StateError,
		/// <summary>
		/// 超出范围
		/// </summary>
		OutOfRange,
		/// <summary>
		/// 没有该能力
		/// </summary>
		NoSuchAbility,
		/// <summary>
		/// 能力点不够
		/// </summary>
		NoEnoughPoint,
		/// <summary>
		/// 施法者已死亡
		/// </summary>
		CasterDied
	}
}
