// Compares TargetType values for the trees; BehaviorLoaderImplement registers it with ComparerRegister.
namespace behaviac
{
	public class CompareValue_TargetType : ICompareValue<global::TargetType>
	{
		public int Compare(global::TargetType lhs, global::TargetType rhs)
		{
			return ((int)lhs).CompareTo((int)rhs);
		}
	}
}
