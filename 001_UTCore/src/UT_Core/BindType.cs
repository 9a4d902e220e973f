namespace UT_Core
{
    /// <summary>
    /// How an effect follows its target: placed once, glued to a bone, or tracking it at trackSpeed.
    /// </summary>
    public enum BindType
    {
        alone,
        follow,
        track,
    }
}
