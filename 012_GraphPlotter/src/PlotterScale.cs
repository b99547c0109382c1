/*
 * Holds one scale per DirectionAxis, where DEFAULT_SCALE 100 means one pixel per data unit, and
 * converts values to pixels and back with it.
 */
using System;

namespace GraphPlotter
{
    public class PlotterScale
    {
        public const float DEFAULT_SCALE = 100f;
        public const float DEFAULT_CHANGED_SCALE = 0.05f;

        private float[] scaleAxis;

        //Минимальный, макисмальный масштаб
        private float minScale = 0.5f;
        private float maxScale = 1000f;

        public PlotterScale()
        {
            scaleAxis = new float[Enum.GetValues(typeof(DirectionAxis)).Length];
            for(int i = 0; i < scaleAxis.Length; i++)
            {
                scaleAxis[i] = DEFAULT_SCALE;
            }
        }

        public float MinScale
        {
            get { return minScale; }
            set { minScale = value; }
        }

        public float MaxScale
        {
            get { return maxScale; }
            set { maxScale = value; }
        }

        /// <summary>
        /// Value to pixels: value 3 at scale 200 gives 6.
        /// </summary>
        public float GetValueInScale(float value, DirectionAxis axis)
        {
            return value * (scaleAxis[(int)axis] / DEFAULT_SCALE);
        }

        public float GetValueInScale(float value, float scale)
        {
            return value * (scale / DEFAULT_SCALE);
        }

        /// <summary>
        /// Pixels back to a value: 6 at scale 200 gives 3; a scale of 0 yields infinity for a
        /// nonzero input.
        /// </summary>
        public float GetRealValueFromPixels(float value, DirectionAxis axis)
        {
            return value / (scaleAxis[(int)axis] / DEFAULT_SCALE);
        }

        public float GetRealValueFromPixels(int pixels, float scale)
        {
            return (float)(((float)pixels) / (scale / DEFAULT_SCALE));
        }

        /// <summary>
        /// Scale at which value spans countPixels: 4 units over 200 px gives 5000; a value of 0
        /// yields infinity.
        /// </summary>
        public float GetScaleFromValueAndPixels(float value, int countPixels)
        {
            return (float)((countPixels / value) * DEFAULT_SCALE );
        }

        public float GetScaleAxis(DirectionAxis axis)
        {
            return scaleAxis[(int)axis];
        }

        /// <summary>
        /// Stored as given; MinScale and MaxScale are not applied here.
        /// </summary>
        public void SetScaleAxis(DirectionAxis axis, float scale)
        {
            scaleAxis[(int)axis] = scale;
        }
    }
}
