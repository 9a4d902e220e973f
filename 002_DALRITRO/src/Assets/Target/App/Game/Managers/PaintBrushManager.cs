using System.Collections.Generic;
using DALRITRO.Basic.FixNum;
using Es.InkPainter;
using UnityEngine;

namespace Assets.Target.App.Game.Managers
{
    /// <summary>
    /// The paint brushes: a brush level sets the radius of the disc it paints, a quarter world
    /// unit per level (level 7 paints a radius of 1.75). Levels outside the range are clamped.
    /// </summary>
    public class PaintBrushManager
    {
        public const byte BRUSH_LEVEL_MIN = 1;
        public const byte BRUSH_LEVEL_MAX = 12;

        private static readonly Fix RADIUS_PER_LEVEL = Fix.Ratio(1, 4);

        private Dictionary<int, Brush> mBrushes = new Dictionary<int, Brush>();

        public static byte ClampLevel(byte brushLevel)
        {
            if (brushLevel < BRUSH_LEVEL_MIN)
            {
                return BRUSH_LEVEL_MIN;
            }
            return brushLevel > BRUSH_LEVEL_MAX ? BRUSH_LEVEL_MAX : brushLevel;
        }

        /// <summary>
        /// Radius in world units. Every brush id paints the same shape; the id only picks the
        /// brush object.
        /// </summary>
        public Fix GetRadius(byte brushID, byte brushLevel)
        {
            return RADIUS_PER_LEVEL * (int)ClampLevel(brushLevel);
        }

        /// <summary>
        /// The brush of a level for a faction, in the faction's colour, made once and kept.
        /// </summary>
        public Brush GetBrush(byte brushLevel, byte faction, Color color)
        {
            brushLevel = ClampLevel(brushLevel);
            int key = faction << 8 | brushLevel;
            Brush brush;
            if (!mBrushes.TryGetValue(key, out brush))
            {
                brush = new Brush(color, (float)GetRadius(0, brushLevel) * 2f);
                mBrushes[key] = brush;
            }
            return brush;
        }

        public void Clear()
        {
            mBrushes.Clear();
        }
    }
}
