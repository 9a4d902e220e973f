// Compares PlayerAction values for the trees; BehaviorLoaderImplement registers it with ComparerRegister.
namespace behaviac
{
	public class CompareValue_PlayerAction : ICompareValue<global::PlayerAction>
	{
		public int Compare(global::PlayerAction lhs, global::PlayerAction rhs)
		{
			return ((int)lhs).CompareTo((int)rhs);
		}
	}
}
