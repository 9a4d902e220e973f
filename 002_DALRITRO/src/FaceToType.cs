/// <summary>
/// 朝向目标
/// </summary>
public enum FaceToType
{
	/// <summary>
	/// None is zero and means no facing target.
	/// </summary>
	None,
	EnemyNearby,
	AllyNearby,
	NotMyAreaNearby,
	NotBlocked
}
