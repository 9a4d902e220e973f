/// <summary>
/// Player action flags: None is 0, the rest single combinable bits.
/// </summary>
public enum PlayerAction
{
	None,
	Fire = 0x01,
	Sneak = 0x02,
	Skill = 0x04
}
