/*
 * Wraps one measured signal for drawing. It holds the signal's pen and its own vertical scale and
 * offset, and converts between native values, local plot coordinates and image coordinates.
 * Horizontal conversions use hor_shift and hor_koeff from the owning graphic measure, while
 * vertical ones use this object's value_shift and value_mul_koeff. Image conversions chain through
 * the graphic measure's local-to-image mapping. The constructor subscribes to the signal's
 * visibility event, so hiding the signal clears it as the measure's active signal; DestroyData
 * unsubscribes and releases the pen. IsMyPoint uses the conversions for hit testing, and Autoscale
 * fits the vertical scale to the signal's value range.
 */
using EvvaVo;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvvaVo
{
    public class AbstractGraphicSignal
    {
        public AbstractMeasureSignal meas_signal;

        public AbstractGraphicMeasure measureGraphicData;

        /// <summary>
        /// The vertical mapping is local = (native + value_shift) * value_mul_koeff. It starts as
        /// the identity (factor 1, shift 0) and is recomputed by Autoscale.
        /// </summary>
        public float value_mul_koeff;

        public float value_shift;

        /// <summary>
        /// Zero-based; GetFullName shows it plus one.
        /// </summary>
        public int sign_index;

        /// <summary>
        /// The object holding this field owns the pen. SetPen and DestroyData pass the previous pen
        /// to LabObjUtilites.Destroy before replacing or dropping it.
        /// </summary>
        public Pen oscSignalPen;

        public AbstractGraphicSignal(AbstractGraphicMeasure measureGraphicData, AbstractMeasureSignal signal, int index)
        {
            value_mul_koeff = 1.0f;
            value_shift = 0.0f;

            meas_signal = signal;
            this.measureGraphicData = measureGraphicData;
            sign_index = index;

            if (meas_signal != null)
            {
                meas_signal.VisibleSignalChanged += new EventHandler<EventArgs>(meas_signal_VisibleSignalChanged);
            }
        }

        /// <summary>
        /// Reacts only when the signal becomes hidden. It clears ActiveSignal only if this very
        /// object, compared by reference, is the active one.
        /// </summary>
        private void meas_signal_VisibleSignalChanged(object sender, EventArgs e)
        {
            if (meas_signal != null)
            {
                if (!meas_signal.Visible)
                {
                    if (measureGraphicData != null)
                    {
                        if (measureGraphicData.ActiveSignal != null && object.ReferenceEquals(measureGraphicData.ActiveSignal, this))
                        {
                            measureGraphicData.ActiveSignal = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The label is the one-based index and the signal type, followed by the first one present
        /// of channel, axis or sensor, checked in that order. Example: index 2 on channel 5 gives
        /// "3 &lt;type&gt; (ch 5)". The axis index is also shown one-based.
        /// </summary>
        public string GetFullName()
        {
            if (meas_signal == null)
            {
                return string.Format("{0}", this.sign_index + 1);
            }

            if (meas_signal.channel != null)
            {
                return string.Format("{0} {1} (ch {2})", this.sign_index + 1, meas_signal.SignalTypeString, meas_signal.channel.chanNum);
            }
            if (meas_signal.axis != null)
            {
                return string.Format("{0} {1} (ax {2})", this.sign_index + 1, meas_signal.SignalTypeString, meas_signal.axis.axIndex + 1);
            }
            if (meas_signal.sensor != null)
            {
                return string.Format("{0} {1} #{2}", this.sign_index + 1, meas_signal.SignalTypeString, meas_signal.sensor.sensorNum);
            }

            return string.Format("{0} {1}", this.sign_index + 1, meas_signal.SignalTypeString);
        }

        /// <summary>
        /// Creates a new pen on each call; the overload below releases the previous one.
        /// </summary>
        public ErrorCodes SetPen(Color color, float width)
        {
            return SetPen(new Pen(color, width));
        }

        public Pen Pen
        {
            get
            {
                return oscSignalPen;
            }
        }

        /// <summary>
        /// The old pen is released even when the new one is null. In that case the signal is left
        /// with no pen and GenericError is returned.
        /// </summary>
        public ErrorCodes SetPen(Pen pen)
        {
            LabObjUtilites.Destroy(ref oscSignalPen);

            oscSignalPen = pen;

            if (pen == null)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public void DestroyData()
        {
            if (meas_signal != null)
            {
                // Unsubscribing with a new delegate instance works because delegates for the same
                // method and target compare equal.
                meas_signal.VisibleSignalChanged -= new EventHandler<EventArgs>(meas_signal_VisibleSignalChanged);
            }

            LabObjUtilites.Destroy(ref oscSignalPen);
        }

        /// <summary>
        /// Does nothing when there is no pen or the style is already set.
        /// </summary>
        public void SetOscPenDash(DashStyle ds)
        {
            if (oscSignalPen == null || oscSignalPen.DashStyle == ds)
            {
                return;
            }
            oscSignalPen.DashStyle = ds;
        }

        public SignalType SignalType
        {
            get
            {
                if (meas_signal == null)
                {
                    return SignalType.Undefined;
                }

                return meas_signal.Type;
            }
        }

        /// <summary>
        /// Example: with hor_shift 10, hor_koeff 2, value_shift -5 and value_mul_koeff 0.5, native
        /// (3, 25) maps to local (26, 10). A missing measureGraphicData is caught and gives (0, 0).
        /// </summary>
        public void GetLocalCoordsFromValue(double natX, double natY, out double locX, out double locY)
        {
            try
            {
                locX = (natX + measureGraphicData.hor_shift) * measureGraphicData.hor_koeff;
                locY = (natY + value_shift) * value_mul_koeff;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                locX = 0;
                locY = 0;
            }
        }

        public double GetLocalCoordsFromValueX(double natX)
        {
            try
            {
                return (natX + measureGraphicData.hor_shift) * measureGraphicData.hor_koeff;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Has no try block, unlike the other converters, because it reads only this object's own
        /// fields.
        /// </summary>
        public double GetLocalCoordsFromValueY(double natY)
        {
            return (natY + (double)value_shift) * (double)value_mul_koeff;
        }

        public void GetImageFromValue(double natX, double natY, out double imgX, out double imgY)
        {
            double loc_x = 0;
            double loc_y = 0;
            try
            {
                GetLocalCoordsFromValue(natX, natY, out loc_x, out loc_y);
                measureGraphicData.GetImageFromLocalCoords(loc_x, loc_y, out imgX, out imgY);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                imgX = 0;
                imgY = 0;
            }
        }

        public double GetImageFromValueX(double natX)
        {
            try
            {
                return measureGraphicData.GetImageFromLocalCoordsX(GetLocalCoordsFromValueX(natX));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        public double GetImageFromValueY(double natY)
        {
            try
            {
                return measureGraphicData.GetImageFromLocalCoordsY(GetLocalCoordsFromValueY(natY));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Inverse of GetLocalCoordsFromValue: with the numbers above, local (26, 10) gives back
        /// native (3, 25). A zero value_mul_koeff yields infinity or NaN rather than an exception.
        /// </summary>
        public void GetValueFromLocalCoords(double locX, double locY, out double natX, out double natY)
        {
            try
            {
                natX = locX / measureGraphicData.hor_koeff - measureGraphicData.hor_shift;
                natY = locY / value_mul_koeff - value_shift;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                natX = 0;
                natY = 0;
            }
        }

        public double GetValueFromLocalCoordsX(double locX)
        {
            try
            {
                return locX / measureGraphicData.hor_koeff - measureGraphicData.hor_shift;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        public double GetValueFromLocalCoordsY(double locY)
        {
            try
            {
                return locY / value_mul_koeff - value_shift;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Goes from image to local through the graphic measure, then from local to native with
        /// this signal's factors. Any failure gives (0, 0).
        /// </summary>
        public void GetValueFromImage(double imgX, double imgY, out double natX, out double natY)
        {
            double loc_x = 0;
            double loc_y = 0;
            try
            {
                measureGraphicData.GetLocalCoordsFromImage(imgX, imgY, out loc_x, out loc_y);
                GetValueFromLocalCoords(loc_x, loc_y, out natX, out natY);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                natX = 0;
                natY = 0;
            }
        }

        public double GetValueFromImageX(double imgX)
        {
            try
            {
                return this.GetValueFromLocalCoordsX(measureGraphicData.GetLocalCoordsFromImageX(imgX));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        public double GetValueFromImageY(double imgY)
        {
            try
            {
                return this.GetValueFromLocalCoordsY(measureGraphicData.GetLocalCoordsFromImageY(imgY));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Converts imgX to a time and rejects times outside the signal's range. It then takes the
        /// point at that time and accepts the hit if that point's value lies within PointCatchDelta
        /// image units of imgY.
        /// </summary>
        public bool IsMyPoint(double imgX, double imgY, bool if_visible_only)
        {
            if (measureGraphicData == null || meas_signal == null || measureGraphicData.measureProc == null)
            {
                return false;
            }

            if (if_visible_only && !meas_signal.Visible)
            {
                return false;
            }

            double measure_time = measureGraphicData.GetTimeFromImageX(imgX);

            if (measure_time < meas_signal.min_rel_time_mks || measure_time > meas_signal.max_rel_time_mks)
            {
                return false;
            }

            AbstractMeasPoint meas_point = meas_signal.GetPointForTime(measure_time);

            if (meas_point == null)
            {
                return false;
            }

            double delta_y = measureGraphicData.measureProc.PointCatchDelta;

            double imgYm = imgY - delta_y;
            double imgYp = imgY + delta_y;

            double nat_y = meas_point.GetNativeValue();
            double nat_y_down = GetValueFromImageY(imgYm);
            double nat_y_up = GetValueFromImageY(imgYp);

            // Both bounds are converted back to native values and then ordered, so the test works
            // whichever way image Y runs relative to native values.
            if (nat_y_down > nat_y_up)
            {
                SimpleUtilities.Swap<double>(ref nat_y_down, ref nat_y_up);
            }

            if (nat_y < nat_y_down || nat_y > nat_y_up)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scales the signal so its native range fills the plot's pixel height, then centres it.
        /// Example: a range of 0 to 50 with pix_height 200 gives value_mul_koeff 4, before any
        /// snapping through multiplier_series.
        /// </summary>
        public void Autoscale()
        {
            if (measureGraphicData == null || meas_signal == null || measureGraphicData.measureProc == null)
            {
                return;
            }

            int pix_top = (int)measureGraphicData.pix_top;
            int pix_bottom = (int)measureGraphicData.pix_bottom;
            int pix_height = (int)measureGraphicData.pix_height;

            float nat_y_height = (float)(meas_signal.max_native_value - meas_signal.min_native_value);

            // A flat signal with zero range keeps factor 1 instead of dividing by zero.
            if (Math.Abs(nat_y_height) <= float.Epsilon)
            {
                this.value_mul_koeff = 1.0f;
            }
            else
            {
                try
                {
                    this.value_mul_koeff = pix_height / nat_y_height;
                    // A zero result, for example from a zero pixel height, is also replaced by 1,
                    // so later divisions by value_mul_koeff stay finite.
                    if (value_mul_koeff == 0)
                    {
                        this.value_mul_koeff = 1.0f;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    this.value_mul_koeff = 1.0f;
                }
            }


            // When a multiplier series is present, the computed factor is replaced by the value
            // that GetPrevValue returns for it.
            if (measureGraphicData.measureProc.multiplier_series != null)
            {
                value_mul_koeff = (float)measureGraphicData.measureProc.multiplier_series.GetPrevValue(value_mul_koeff);
            }

            float center_ny = (float)(meas_signal.max_native_value + meas_signal.min_native_value) / 2;
            float center_iy = (pix_bottom + pix_top) / 2f;

            float center_ly = (float)measureGraphicData.GetLocalCoordsFromImageY(center_iy);

            try
            {
                // The shift places the middle of the native range at the local Y of the middle
                // pixel row. It follows from local = (native + shift) * factor, which gives shift
                // = centre_local / factor - centre_native.
                value_shift = center_ly / value_mul_koeff - center_ny;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                value_shift = center_iy;
            }
        }
    }
}
