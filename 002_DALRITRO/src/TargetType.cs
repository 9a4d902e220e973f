/// <summary>
/// Target choice: none, or a nearby ally or enemy.
/// </summary>
public enum TargetType
{
	None,
	AllyNearBy,
	EnemyNearBy
}
