/*
 * Carries one sample's coordinates in a float array indexed by DirectionAxis, plus a time value
 * that each constructor sets to 0; default(PointData) has a null Values array.
 */
using System;

namespace GraphPlotter
{
    public struct PointData
    {
        private float[] values;
        private float timeValue;

        public float[] Values
        {
            get { return values; }
            set { values = value; }
        }

        public float TimeValue
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public PointData(float x, float y)
        {
            // Sized to the number of DirectionAxis members; axes not passed stay 0.
            values = new float[Enum.GetValues(typeof(DirectionAxis)).Length];
            timeValue = 0;

            values[(int)DirectionAxis.Horizontal] = x;
            values[(int)DirectionAxis.Vertical] = y;
        }

        public PointData(float x, float y, float z)
        {
            values = new float[Enum.GetValues(typeof(DirectionAxis)).Length];
            timeValue = 0;

            values[(int)DirectionAxis.Horizontal] = x;
            values[(int)DirectionAxis.Vertical] = y;
            values[(int)DirectionAxis.Z] = z;
        }

        public PointData(float[] data)
        {
            timeValue = 0;
            // The array constructors copy the input, so the point owns its array, whose length
            // follows the input rather than the axis count; the double overload narrows each
            // element to float.
            values = new float[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                values[i] = data[i];
            }
        }

        public PointData(double[] data)
        {
            timeValue = 0;
            values = new float[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                values[i] = (float)data[i];
            }
        }
    }
}
