using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// A path through the points added in order, walked by length. Lengths are in thousandths of
    /// a unit, so a step of 1000 moves one unit along the path.
    /// </summary>
    public class GenericSplineFunction
    {
        private const float LENGTH_UNITS_PER_UNIT = 1000.0f;

        private List<Vector3> points = new List<Vector3>();
        private float totalLength = 0.0f;
        private float actualLength = 0.0f;

        /// <summary>
        /// recalculateLength works the total length out again; the last point added passes true.
        /// </summary>
        public void AddPoint(Vector3 point, bool recalculateLength)
        {
            points.Add(point);
            if (recalculateLength)
            {
                totalLength = 0.0f;
                for (int i = 1; i < points.Count; i++)
                {
                    totalLength += LENGTH_UNITS_PER_UNIT * Vector3.Distance(points[i - 1], points[i]);
                }
            }
        }

        public float TotalLength
        {
            get { return totalLength; }
        }

        public float ActualLength
        {
            get { return actualLength; }
            set { actualLength = value; }
        }

        public bool EndState
        {
            get { return actualLength >= totalLength; }
        }

        public Vector3 GetActualPoint()
        {
            if (points.Count == 0)
            {
                return Vector3.zero;
            }
            float left = actualLength;
            for (int i = 1; i < points.Count; i++)
            {
                float segment = LENGTH_UNITS_PER_UNIT * Vector3.Distance(points[i - 1], points[i]);
                if (left <= segment && segment > 0.0f)
                {
                    return Vector3.Lerp(points[i - 1], points[i], left / segment);
                }
                left -= segment;
            }
            return points[points.Count - 1];
        }

        /// <summary>
        /// Advances and wraps round to the start.
        /// </summary>
        public void Update(float step)
        {
            actualLength += step;
            if (totalLength > 0.0f)
            {
                actualLength %= totalLength;
            }
        }

        /// <summary>
        /// Advances and stays at the end once there.
        /// </summary>
        public void UpdateUntilEnd(float step)
        {
            actualLength += step;
            if (actualLength >= totalLength)
            {
                actualLength = totalLength;
            }
        }

        public void ForceEnd()
        {
            actualLength = totalLength;
        }

        public void Restart()
        {
            actualLength = 0.0f;
        }
    }
}
