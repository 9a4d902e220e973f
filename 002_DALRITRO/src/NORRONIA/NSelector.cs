namespace NORRONIA
{
    /// <summary>
    /// 选择: succeeds at the first child that succeeds, fails when none does.
    /// </summary>
    [AMenu("组合/选择")]
    public class NSelector : NComposite
    {
        protected override bool Continue(EStatus status)
        {
            return status != EStatus.Succeeded;
        }
    }
}
