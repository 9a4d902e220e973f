/*
 * Input button flags, each one bit; _Skill_Begin and _Skill_End bound the skill buttons, Fire
 * through Skill2.
 */
namespace Assets.Target.Common.Controllers
{
	/// <summary>
	/// 输入按钮类型，采用掩码枚举，仅支持一个bit，且不包含全0和全1，以备逻辑运算
	/// </summary>
	public enum InputButton
	{
		None = 0,
		Move = 1,
		Fire = 2,
		Skill1 = 4,
		Skill2 = 8,
		_Skill_Begin = Fire,
		_Skill_End = Skill2
	}
}
