namespace DALRITRO.AbilitySystem.Base
{
	/// <summary>
	/// 属性条目接口
	/// </summary>
	public interface INamedEntry
	{
		/// <summary>
		/// Read-only name used to identify the entry.
		/// </summary>
		string Name
		{
			get;
		}
	}
}
