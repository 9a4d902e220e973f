// Compares TargetFaction values for the trees; BehaviorLoaderImplement registers it with ComparerRegister.
namespace behaviac
{
	public class CompareValue_TargetFaction : ICompareValue<global::TargetFaction>
	{
		public int Compare(global::TargetFaction lhs, global::TargetFaction rhs)
		{
			return ((int)lhs).CompareTo((int)rhs);
		}
	}
}
