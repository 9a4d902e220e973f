namespace Assets.Target.App.Game.Modules
{
	/// <summary>
	/// 阵营过滤器
	/// </summary>
	public delegate bool FactionFilter(byte value);
}
