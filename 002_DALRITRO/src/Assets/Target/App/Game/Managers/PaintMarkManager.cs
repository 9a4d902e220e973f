using System.Collections.Generic;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors;
using com.chameleon.moba.entitys;
using DALRITRO.Basic.FixNum;
using Es.InkPainter;
using UnityEngine;

namespace Assets.Target.App.Game.Managers
{
    /// <summary>
    /// The paint on the battle ground: a grid of one-unit tiles over the area given to InitMap,
    /// each holding the faction that painted it last (0 for none) and when. A brush stamp paints
    /// every tile whose centre lies within its radius, and always the tile under its centre. It
    /// runs in the lockstep logic, so it uses Fix only.
    /// </summary>
    public class PaintMarkManager
    {
        public delegate void PaintEventHandler(FixVec2 normalizedPos, Brush brush);

        /// <summary>
        /// Raised for each stamp that changed a tile, with the stamp centre in 0..1 of the area.
        /// </summary>
        public event PaintEventHandler OnPaintEvent;

        private static readonly Fix TILE_SIZE = Fix.One;

        private PaintBrushManager mBrushMgr;
        private Dictionary<byte, DisplayColorSchema> mColorSchemas = new Dictionary<byte, DisplayColorSchema>();

        private FixVec2 mOrigin;
        private FixVec2 mSize;
        private int mWidth;
        private int mHeight;
        private byte[] mTileFactions;
        private Fix[] mTileTimes;
        private Dictionary<byte, int> mFactionTileCounts = new Dictionary<byte, int>();

        public bool IsMapped
        {
            get { return mTileFactions != null; }
        }

        public int TotalTileCount
        {
            get { return mWidth * mHeight; }
        }

        /// <summary>
        /// Makes the brushes and the faction colours.
        /// </summary>
        public void Load()
        {
            mBrushMgr = new PaintBrushManager();
            mColorSchemas.Clear();
            mColorSchemas[(byte)Faction.Red] = makeSchema(new Color(0.93f, 0.25f, 0.32f), new Color(1f, 0.55f, 0.45f));
            mColorSchemas[(byte)Faction.Blue] = makeSchema(new Color(0.2f, 0.5f, 0.96f), new Color(0.45f, 0.85f, 1f));
        }

        private static DisplayColorSchema makeSchema(Color paint, Color effect)
        {
            DisplayColorSchema schema = new DisplayColorSchema();
            schema.Paint = paint;
            schema.Effect = effect;
            schema.RedMask = paint;
            schema.GreenMask = paint * 0.6f;
            schema.BlueMask = effect;
            return schema;
        }

        /// <summary>
        /// An unpainted grid over origin .. origin + size; the partial tile at an edge counts.
        /// </summary>
        public void InitMap(FixVec2 origin, FixVec2 size)
        {
            mOrigin = origin;
            mSize = size;
            mWidth = (int)FixMath.Ceiling(size.x / TILE_SIZE);
            mHeight = (int)FixMath.Ceiling(size.y / TILE_SIZE);
            mTileFactions = new byte[mWidth * mHeight];
            mTileTimes = new Fix[mWidth * mHeight];
            mFactionTileCounts.Clear();
        }

        public void Clear()
        {
            mTileFactions = null;
            mTileTimes = null;
            mWidth = mHeight = 0;
            mFactionTileCounts.Clear();
            if (mBrushMgr != null)
            {
                mBrushMgr.Clear();
            }
        }

        public Fix GetBrushCollidarRadius(byte brushID, byte brushLevel)
        {
            return brushMgr.GetRadius(brushID, brushLevel);
        }

        /// <summary>
        /// Paints one brush stamp and returns the number of tiles it won for the faction.
        /// </summary>
        public Fix PaintOnWorldPos(Fix timestamp, Fix x, Fix y, int brushID, byte brushLevel, byte faction)
        {
            FixVec2 center = new FixVec2(x, y);
            return paintDisc(timestamp, center, brushMgr.GetRadius((byte)brushID, brushLevel), brushLevel, faction);
        }

        /// <summary>
        /// Paints a disc of the given radius; the brush level only picks the brush of the event.
        /// </summary>
        public Fix PaintCircle(Fix timestamp, FixVec2 centerWorldPos, Fix radius, int brushID, byte brushLevel, Faction faction)
        {
            return paintDisc(timestamp, centerWorldPos, radius, brushLevel, (byte)faction);
        }

        /// <summary>
        /// A tile takes the faction unless it was painted at a later time; the count is of tiles
        /// that changed faction.
        /// </summary>
        private Fix paintDisc(Fix timestamp, FixVec2 center, Fix radius, byte brushLevel, byte faction)
        {
            if (!IsMapped)
            {
                return Fix.Zero;
            }
            FixVec2 mapCenter = WorldPos2MapPosition(center);
            Fix mapRadius = radius / TILE_SIZE;
            Fix radiusSquare = mapRadius * mapRadius;
            int centerX = (int)FixMath.Floor(mapCenter.x);
            int centerY = (int)FixMath.Floor(mapCenter.y);
            int minX = System.Math.Max(0, (int)FixMath.Floor(mapCenter.x - mapRadius));
            int maxX = System.Math.Min(mWidth - 1, (int)FixMath.Ceiling(mapCenter.x + mapRadius));
            int minY = System.Math.Max(0, (int)FixMath.Floor(mapCenter.y - mapRadius));
            int maxY = System.Math.Min(mHeight - 1, (int)FixMath.Ceiling(mapCenter.y + mapRadius));

            int won = 0;
            for (int tileY = minY; tileY <= maxY; tileY++)
            {
                for (int tileX = minX; tileX <= maxX; tileX++)
                {
                    Fix dx = tileX + Fix.Half - mapCenter.x;
                    Fix dy = tileY + Fix.Half - mapCenter.y;
                    if ((tileX != centerX || tileY != centerY) && dx * dx + dy * dy > radiusSquare)
                    {
                        continue;
                    }
                    if (paintTile(tileY * mWidth + tileX, timestamp, faction))
                    {
                        won++;
                    }
                }
            }

            if (won > 0 && OnPaintEvent != null)
            {
                OnPaintEvent(WorldPos2NormalizedPos(center), brushMgr.GetBrush(brushLevel, faction, GetFactionColor(faction)));
            }
            return (Fix)won;
        }

        private bool paintTile(int index, Fix timestamp, byte faction)
        {
            byte old = mTileFactions[index];
            if (mTileTimes[index] > timestamp)
            {
                return false;
            }
            mTileTimes[index] = timestamp;
            if (old == faction)
            {
                return false;
            }
            mTileFactions[index] = faction;
            changeCount(old, -1);
            changeCount(faction, 1);
            return true;
        }

        private void changeCount(byte faction, int change)
        {
            if (faction == 0)
            {
                return;
            }
            int count;
            mFactionTileCounts.TryGetValue(faction, out count);
            mFactionTileCounts[faction] = count + change;
        }

        public Color GetFactionColor(byte faction)
        {
            DisplayColorSchema schema = GetColorSchema(faction);
            return schema != null ? schema.Paint : Color.white;
        }

        public Color GetEffectColor(byte faction)
        {
            DisplayColorSchema schema = GetColorSchema(faction);
            return schema != null ? schema.Effect : Color.white;
        }

        /// <summary>
        /// Null for a faction without colours.
        /// </summary>
        public DisplayColorSchema GetColorSchema(byte faction)
        {
            DisplayColorSchema schema;
            mColorSchemas.TryGetValue(faction, out schema);
            return schema;
        }

        /// <summary>
        /// The faction of the tile under a world position; 0 off the grid.
        /// </summary>
        public byte GetFactionOnWorldPos(Fix x, Fix y)
        {
            FixVec2 map = WorldPos2MapPosition(new FixVec2(x, y));
            return getTileFaction((int)FixMath.Floor(map.x), (int)FixMath.Floor(map.y));
        }

        private byte getTileFaction(int tileX, int tileY)
        {
            if (!IsMapped || tileX < 0 || tileY < 0 || tileX >= mWidth || tileY >= mHeight)
            {
                return 0;
            }
            return mTileFactions[tileY * mWidth + tileX];
        }

        /// <summary>
        /// Outlines each painted tile in its faction's colour for one frame.
        /// </summary>
        public void DrawDebug()
        {
            for (int tileY = 0; tileY < mHeight; tileY++)
            {
                for (int tileX = 0; tileX < mWidth; tileX++)
                {
                    byte faction = mTileFactions[tileY * mWidth + tileX];
                    if (faction == 0)
                    {
                        continue;
                    }
                    Vector2 corner = MapPosition2WorldPosition(new FixVec2(tileX, tileY)).ToNoneFix();
                    float half = (float)TILE_SIZE * 0.5f;
                    Vector3 a = new Vector3(corner.x - half, 0.1f, corner.y - half);
                    Vector3 b = new Vector3(corner.x + half, 0.1f, corner.y + half);
                    Debug.DrawLine(a, b, GetFactionColor(faction));
                }
            }
        }

        /// <summary>
        /// Tiles held by each faction that holds any.
        /// </summary>
        public Dictionary<byte, float> GetPaintResult()
        {
            Dictionary<byte, float> result = new Dictionary<byte, float>();
            foreach (KeyValuePair<byte, int> pair in mFactionTileCounts)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        public Fix WorldLength2MapLength(int worldLength)
        {
            return (Fix)worldLength / TILE_SIZE;
        }

        /// <summary>
        /// The tiles on the square rings from min to max tiles away from a tile, nearest ring
        /// first, each ring from its lower left corner around. With freeRadiusSearch the rings
        /// come in random order. Tiles off the grid are left out unless includeOutOfMap.
        /// </summary>
        public IEnumerable<FixVec2> GetTileAround(int tileX, int tileY, int minDistance, int maxDistance, bool includeOutOfMap, bool freeRadiusSearch)
        {
            List<int> radii = new List<int>();
            for (int radius = System.Math.Max(0, minDistance); radius <= maxDistance; radius++)
            {
                radii.Add(radius);
            }
            if (freeRadiusSearch)
            {
                for (int i = radii.Count - 1; i > 0; i--)
                {
                    int j = Random.Range(0, i + 1);
                    int swap = radii[i];
                    radii[i] = radii[j];
                    radii[j] = swap;
                }
            }

            foreach (int radius in radii)
            {
                foreach (FixVec2 offset in ringOffsets(radius))
                {
                    int x = tileX + (int)offset.x;
                    int y = tileY + (int)offset.y;
                    if (includeOutOfMap || (x >= 0 && y >= 0 && x < mWidth && y < mHeight))
                    {
                        yield return new FixVec2(x, y);
                    }
                }
            }
        }

        private static IEnumerable<FixVec2> ringOffsets(int radius)
        {
            if (radius == 0)
            {
                yield return FixVec2.Zero;
                yield break;
            }
            for (int x = -radius; x < radius; x++)
            {
                yield return new FixVec2(x, -radius);
            }
            for (int y = -radius; y < radius; y++)
            {
                yield return new FixVec2(radius, y);
            }
            for (int x = radius; x > -radius; x--)
            {
                yield return new FixVec2(x, radius);
            }
            for (int y = radius; y > -radius; y--)
            {
                yield return new FixVec2(-radius, y);
            }
        }

        /// <summary>
        /// False off the grid.
        /// </summary>
        public bool IsMapTileFactionMatch(int tileX, int tileY, FactionFilter factionFilter)
        {
            if (!IsMapped || tileX < 0 || tileY < 0 || tileX >= mWidth || tileY >= mHeight)
            {
                return false;
            }
            return factionFilter(getTileFaction(tileX, tileY));
        }

        /// <summary>
        /// World position to tile coordinates; the whole part is the tile.
        /// </summary>
        public FixVec2 WorldPos2MapPosition(FixVec2 worldPos)
        {
            return (worldPos - mOrigin) / TILE_SIZE;
        }

        /// <summary>
        /// A tile to the world position of its centre.
        /// </summary>
        public FixVec2 MapPosition2WorldPosition(FixVec2 mapPos)
        {
            return mOrigin + new FixVec2(FixMath.Floor(mapPos.x) + Fix.Half, FixMath.Floor(mapPos.y) + Fix.Half) * TILE_SIZE;
        }

        /// <summary>
        /// World position as 0..1 of the painted area on each axis.
        /// </summary>
        public FixVec2 WorldPos2NormalizedPos(FixVec2 worldPos)
        {
            FixVec2 local = worldPos - mOrigin;
            if (mSize.x == Fix.Zero || mSize.y == Fix.Zero)
            {
                return FixVec2.Zero;
            }
            return new FixVec2(local.x / mSize.x, local.y / mSize.y);
        }

        private PaintBrushManager brushMgr
        {
            get
            {
                if (mBrushMgr == null)
                {
                    mBrushMgr = new PaintBrushManager();
                }
                return mBrushMgr;
            }
        }
    }
}
