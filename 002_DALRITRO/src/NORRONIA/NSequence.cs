namespace NORRONIA
{
    /// <summary>
    /// 顺序: succeeds when every child succeeds, fails at the first child that does not.
    /// </summary>
    [AMenu("组合/顺序")]
    public class NSequence : NComposite
    {
        protected override bool Continue(EStatus status)
        {
            return status == EStatus.Succeeded;
        }
    }
}
