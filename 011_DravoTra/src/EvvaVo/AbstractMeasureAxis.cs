using System;
using System.Collections;
using System.Collections.Generic;

namespace EvvaVo
{
    /// <summary>
    /// Curve plotter axis (combine multiple signals that share the same units of measure)
    /// </summary>
    public class AbstractMeasureAxis
    {
        #region Constructors

        /// <summary>
        /// Only the index is set here; the list and map stay null until Init runs, and the null
        /// checks in the other methods rely on that.
        /// </summary>
        public AbstractMeasureAxis()
        {
            this.axIndex = 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the axis.
        /// </summary>
        public virtual ErrorCodes Init(AbstractMeasure measure)
        {
            ErrorCodes result = ErrorCodes.NoError;

            if (null == measure)
                return ErrorCodes.GenericError;
            
            // The measure is stored even if the allocations below fail, so a GENERICERROR can
            // leave this axis holding a measure but no list or map.
            this.measure = measure;

            try
            {
                this.signalList = new AbstractTypedList<AbstractMeasureSignal>();
                this.ax_signMap = new Dictionary<SignalType, AbstractMeasureSignal>();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return result;
        }

        /// <summary>
        /// Destroys the captured data, but does not destroy the axis.
        /// </summary>
        public virtual void DestroyData()
        {
            // For the base implementation, these two methods do the same thing.
            // However, variations on this theme may destroy the whole axis when
            // you only want to clear the data.
            Clear();
        }

        /// <summary>
        /// Clears the captured data, but does not remove the axis from the list of axes.
        /// </summary>
        public virtual void Clear()
        {
            int index;
            AbstractMeasureSignal signal = null;

            // Empty up the map
            if (null != this.ax_signMap)
                this.ax_signMap.Clear();

            // Tell all the signals to destroy their data and remove from the list
            if (null != this.signalList && this.signalList.Count > 0)
            {
                // Walk the list from the end so removing an entry never shifts an index that is
                // still to be visited.
                index = this.signalList.GetCount() - 1;
                while (index >= 0)
                {
                    if (ErrorCodes.NoError == this.signalList.GetAt(index, ref signal) &&
                        null != signal)
                    {
                        // The signal is unlinked from the list before its data is destroyed, so
                        // the list stops holding a signal whose data is being torn down.
                        this.signalList.Remove(signal);

                        signal.DestroyData();
                    }
                    index--;
                }
                // Anything the loop skipped, such as entries where GetAt failed or returned null,
                // is dropped here, so the list is always empty afterwards.
                this.signalList.Clear();
            }
        }

        /// <summary>
        /// Adds a signal to the axis.
        /// </summary>
        /// <param name="signal">The signal to add</param>
        public virtual ErrorCodes AddSignal(AbstractMeasureSignal signal)
        {
            if (null == signal || null == this.signalList || null == this.ax_signMap)
                return ErrorCodes.GenericError;

            // The owner is set before the signal is put in the map or list, so every stored signal
            // points back to this axis.
            signal.axis = this;

            // Dictionary.Add throws ArgumentException when the type is already mapped, so two
            // signals of the same type cannot share an axis; the exception escapes because there
            // is no catch. The owner is already set by then, but the signal is not in the list.
            ax_signMap.Add(signal.Type, signal);

            return signalList.Add(signal);
        }

        /// <summary>
        /// Lookup a particular signal
        /// </summary>
        public virtual AbstractMeasureSignal FindSignal(SignalType type)
        {
            if (null == this.signalList || null == this.ax_signMap)
                return null;

            if (false == this.ax_signMap.ContainsKey(type))
                return null;
            // The map gives one-step lookup by type, while the list keeps the plotting order.
            return this.ax_signMap[type];
        }

        /// <summary>
        /// Checks whether this axis has any visible signals for plotting.
        /// </summary>
        /// <returns>True if we have at least one visible signal.</returns>
        public virtual bool HasVisibleSignals()
        {
            if (null == this.signalList || 0 == this.signalList.GetCount())
                return false;

            foreach (AbstractMeasureSignal curSignal in this.signalList)
            {
                if (null != curSignal && true == curSignal.Visible)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if this axis contains the specified signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        /// <returns>True if the axis has it.</returns>
        public virtual bool ContainsSignal(AbstractMeasureSignal signal)
        {
            if (null == this.signalList || 0 == this.signalList.GetCount())
                return false;

            foreach (AbstractMeasureSignal curSignal in this.signalList)
            {
                if (null != curSignal && curSignal.Equals(signal))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sets all the signals in this axis to the specified visibility.
        /// </summary>
        /// <param name="areVisible">The desired visbility value.</param>
        public virtual void SetVisibleAllSignals(bool areVisible)
        {
            if (null == this.signalList || 0 == this.signalList.GetCount())
                return;

            foreach (AbstractMeasureSignal curSignal in this.signalList)
            {
                if (null != curSignal)
                    curSignal.Visible = areVisible;
            }
        }

        /// <summary>
        /// Sets the default visibility for all signals in this axis.
        /// </summary>
        public virtual void SetVisibleAllDefaultSignals()
        {
            // Nothing is changed until a measure is attached.
            if (null == this.measure || null == this.signalList ||
                0 == this.signalList.GetCount())
                return;

            foreach (AbstractMeasureSignal curSignal in this.signalList)
            {
                if (null != curSignal)
                    curSignal.Visible = curSignal.IsDefaultVisible;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Axis number in the list (axIndex + 1).
        /// </summary>
        public virtual int Number
        {
            // Gives a one-based number, so axIndex 0 is shown as axis 1.
            get { return axIndex + 1; }
        }

        /// <summary>
        /// Sorts the intaernal signal list (required if a signal was added after
        /// the sample collection was created, so the curves appear in the
        /// right order in the list).
        /// </summary>
        public virtual void SortSignals()
        {
            // Throws a NullReferenceException if Init has not run or did not succeed, because
            // signalList is then null.
            this.signalList.Sort(new SignalComparer());
        }

        #endregion

        #region Data

        public AbstractTypedList<AbstractMeasureSignal> signalList;

        public Dictionary<SignalType, AbstractMeasureSignal> ax_signMap;

        public AbstractMeasure measure;

        public int axIndex;

        #endregion
    }

    public class SignalComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            // Both arguments must be signals: anything else becomes null here and the next line
            // throws.
            AbstractMeasureSignal signal1 = x as AbstractMeasureSignal;
            AbstractMeasureSignal signal2 = y as AbstractMeasureSignal;

            // Equal types sort as equal; otherwise the order follows the numeric type value, from
            // lowest to highest.
            if (signal1.Type == signal2.Type)
                return 0;
            else if (signal1.SignalTypeInt > signal2.SignalTypeInt)
                return 1;
            else
                return -1;
        }
    }
}
