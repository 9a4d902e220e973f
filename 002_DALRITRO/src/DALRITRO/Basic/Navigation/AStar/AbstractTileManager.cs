/*
 * Declares what a tile grid must supply: its size and a per-tile passability test.
 */
namespace DALRITRO.Basic.Navigation.AStar
{

	using UnityEngine;

	public abstract class AbstractTileManager
	{
		public abstract Vector2 size { get; }

		public abstract bool TileIsPassable(int x, int y);
	}
}
