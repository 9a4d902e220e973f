// Stands in for the InkPainter plug-in's Brush: the colour and size a canvas is painted with.
using System;
using UnityEngine;

namespace Es.InkPainter
{
    [Serializable]
    public class Brush
    {
        public Brush()
        {
            Color = Color.white;
            Scale = 1f;
        }

        public Brush(Color color, float scale)
        {
            Color = color;
            Scale = scale;
        }

        public Color Color { get; set; }

        /// <summary>
        /// Diameter of the stamp in world units.
        /// </summary>
        public float Scale { get; set; }
    }
}
