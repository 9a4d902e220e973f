// Compares FaceToType values for the trees; BehaviorLoaderImplement registers it with ComparerRegister.
namespace behaviac
{
	public class CompareValue_FaceToType : ICompareValue<global::FaceToType>
	{
		public int Compare(global::FaceToType lhs, global::FaceToType rhs)
		{
			return ((int)lhs).CompareTo((int)rhs);
		}
	}
}
