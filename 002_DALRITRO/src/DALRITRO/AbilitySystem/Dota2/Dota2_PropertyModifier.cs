namespace DALRITRO.AbilitySystem.Dota2
{
    /// <summary>
    /// Dota2平台属性修改器
    /// </summary>
    class Dota2_PropertyModifier
    {
    }
}
