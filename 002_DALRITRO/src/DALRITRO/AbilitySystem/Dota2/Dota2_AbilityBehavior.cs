namespace DALRITRO.AbilitySystem.Dota2
{
    /// <summary>
    /// 技能行为
    /// </summary>
    class Dota2_AbilityBehavior
    {
    }
}
