using System.Collections.Generic;
using UnityEngine;

namespace UT_Core
{
    /// <summary>
    /// A cubic Hermite curve through the points, one section between each pair; the parameter u
    /// runs from 0 to section, its whole part naming the section.
    /// </summary>
    public class Hermite
    {
        public struct Item
        {
            public Vector3 point;
            public Vector3 tangent;
        }

        private const int kSteps = 16;

        public List<Vector3> points = new List<Vector3>();
        private List<Vector3> m_tangents = new List<Vector3>();
        private bool m_isClose;

        public bool isClose
        {
            get { return m_isClose; }
        }

        public int section
        {
            get { return Mathf.Max(0, m_isClose ? points.Count : points.Count - 1); }
        }

        /// <summary>
        /// Drops points that repeat the one before, which would give zero-length sections.
        /// </summary>
        public void Smooth()
        {
            for (int i = points.Count - 1; i > 0; i--)
            {
                if ((points[i] - points[i - 1]).sqrMagnitude < 1e-8f)
                    points.RemoveAt(i);
            }
        }

        /// <summary>
        /// Works out the tangents as Catmull-Rom does: half the span between the neighbours.
        /// </summary>
        public void Build(bool close)
        {
            m_isClose = close;
            m_tangents.Clear();
            int count = points.Count;
            for (int i = 0; i < count; i++)
            {
                Vector3 prev = (i > 0) ? points[i - 1] : (close ? points[count - 1] : points[i]);
                Vector3 next = (i < count - 1) ? points[i + 1] : (close ? points[0] : points[i]);
                m_tangents.Add((next - prev) * 0.5f);
            }
        }

        public Item GetValue(float u)
        {
            Item item = new Item();
            if (points.Count == 0)
                return item;
            if (section == 0)
            {
                item.point = points[0];
                return item;
            }
            u = Mathf.Clamp(u, 0, section);
            int index = Mathf.Min((int)u, section - 1);
            float t = u - index;
            int next = (index + 1) % points.Count;
            Vector3 p0 = points[index], p1 = points[next], m0 = m_tangents[index], m1 = m_tangents[next];
            float t2 = t * t, t3 = t2 * t;
            item.point = (2 * t3 - 3 * t2 + 1) * p0 + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * p1 + (t3 - t2) * m1;
            item.tangent = ((6 * t2 - 6 * t) * p0 + (3 * t2 - 4 * t + 1) * m0 + (-6 * t2 + 6 * t) * p1 + (3 * t2 - 2 * t) * m1).normalized;
            return item;
        }

        /// <summary>
        /// Length of the sections from begin up to end, summed over small straight steps.
        /// </summary>
        public float GetLegth(int begin, int end)
        {
            float length = 0;
            for (int i = begin; i < end; i++)
            {
                Vector3 last = GetValue(i).point;
                for (int step = 1; step <= kSteps; step++)
                {
                    Vector3 point = GetValue(i + (float)step / kSteps).point;
                    length += (point - last).magnitude;
                    last = point;
                }
            }
            return length;
        }

        /// <summary>
        /// The parameter reached after walking the given length along the curve from section begin.
        /// </summary>
        public float GetTargetU(int begin, float length)
        {
            float u = begin;
            Vector3 last = GetValue(u).point;
            float delta = 1f / kSteps;
            while (u < section)
            {
                Vector3 point = GetValue(u + delta).point;
                float step = (point - last).magnitude;
                if (step >= length)
                    return u + (step > 0 ? delta * length / step : 0);
                length -= step;
                u += delta;
                last = point;
            }
            return section;
        }
    }
}
