// Stands in for the InkPainter plug-in's InkCanvas: a paintable surface. It keeps the stamps
// painted on it (brush and world point) instead of drawing into a texture.
using System.Collections.Generic;
using UnityEngine;

namespace Es.InkPainter
{
    public class InkCanvas : MonoBehaviour
    {
        public struct Stamp
        {
            public Brush Brush;
            public Vector3 Point;
        }

        private readonly List<Stamp> m_stamps = new List<Stamp>();

        public IList<Stamp> Stamps
        {
            get { return m_stamps; }
        }

        /// <summary>
        /// Paints one stamp of the brush at a world point; false without a brush.
        /// </summary>
        public bool Paint(Brush brush, Vector3 worldPos, Camera renderCamera = null)
        {
            if (brush == null)
            {
                return false;
            }
            m_stamps.Add(new Stamp { Brush = brush, Point = worldPos });
            return true;
        }

        /// <summary>
        /// Clears the canvas back to its unpainted state.
        /// </summary>
        public void ResetPaint()
        {
            m_stamps.Clear();
        }
    }
}
