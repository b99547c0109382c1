/*
 * Describes drives built from machine parameters and the list that owns them. The AbstractDrive
 * constructor looks up its DriveMachParamHolder by index. Only when the drive is real and its
 * scaling values are usable does it take position and velocity discretes from it and link the axis
 * holder. Every other outcome, including an exception, leaves the defaults of 1 and null holders.
 * AbstractDrivesList keeps drives in an ArrayList, announces additions and removals through
 * ChangeDrContent, destroys drives it removes, and finds drives by their Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace EvvaVo
{
    /// <summary>
    /// Event data for list membership; added is false for removals.
    /// </summary>
    public class ChangeDrContentEventArgs : EventArgs
    {
        public bool added; // true - added, false - removed
        public AbstractDrive dr;
        public ChangeDrContentEventArgs(bool added, AbstractDrive dr)
        {
            this.added = added;
            this.dr = dr;
        }
    }

    public class AbstractDrive
    {
        protected AbstractServer server = null;
        /// <summary>
        /// Serves both as the key into the machine-parameter drive table and as the match value for
        /// FindDrive and FindListIndex.
        /// </summary>
        protected int drIndex = -1; // index of drive in global list of drives

        protected NcMachParamHolder _NcMP = null;
        protected AxisMachParamHolder _amph = null;
        protected DriveMachParamHolder _dmph = null;

        // fine discretes
        protected double _posDiscr = 1;
        protected double _velDiscr = 1;
        protected double _accDiscr = 1;


        #region Constructor, destructor, initialization
        public AbstractDrive(AbstractServer server, int drIndex, NcMachParamHolder NcMP)
        {
            this.server = server;
            this.drIndex = drIndex;
            _NcMP = NcMP;
            // Defaults are set first, so each early return below leaves a consistent state.
            ResetDriveParams();

            #region Set discretes
            // Every exception inside this block is logged and resets the parameters, so it never
            // escapes the constructor.
            try
            {
                if (server == null) return;
                if (_NcMP == null) return;
                if (_NcMP.Drives == null) return;
                if (_NcMP.Drives.Count < drIndex) return; // drIndex is always _> 0

                _dmph = _NcMP.Drives[this.drIndex];
                if(_dmph == null)
                {
                    ResetDriveParams();
                    return;

                }
                // A zero HedgPT marks a virtual drive, which keeps the unit discretes and no
                // holders.
                if (_dmph.HedgPT == 0) // virtual drives
                {
                    ResetDriveParams();
                    return;
                }
                double hpp = (double)_dmph.HPTS;
                // A zero HPTS and a non-positive MPT are both refused, leaving the discretes at 1.
                // Both values serve only as these checks.
                if(hpp == 0)
                {
                    ResetDriveParams();
                    return;
                }
                double mpt = _dmph.MPT;
                if (mpt <= 0)
                {
                    ResetDriveParams();
                    return;
                }
                // The axis holder comes from the drive holder's GetAxis and is set only after all
                // checks pass.
                _amph = _NcMP.Drives[this.drIndex].GetAxis(); // do not use drive's field, use axis instead

                _posDiscr = _dmph.GetPosDiscr(true);
                _velDiscr = _dmph.GetVelDiscr(true);
                // Acceleration reuses the velocity discrete rather than having its own value.
                _accDiscr = _velDiscr;
            }
            catch(Exception eh)
            {
                Logger.LogException(eh);
                ResetDriveParams();
                return;
            }
            #endregion
        }

        /// <summary>
        /// Also called from the constructor, so an override in a derived drive runs before that
        /// derived constructor's body has executed.
        /// </summary>
        protected virtual void ResetDriveParams()
        {
            _posDiscr = 1; // emergency
            _velDiscr = 1; // emergency
            _accDiscr = 1; // emergency
            _dmph = null; // emergency
            _amph = null; // emergency
        }
        public virtual void DestroyData()
        {
            // Only the server reference is dropped; the parameter holders stay in place.
            if (this.server != null) this.server = null;
        }
        public virtual ErrorCodes Init()
        {
            return InternalInit();
        }
        public virtual ErrorCodes InternalInit()
        {
            return ErrorCodes.NoError;
        }
        #endregion
        #region Getters and setters / Logical properties

        public int Index { get { return drIndex; } }
        public virtual double PosDiscr { 
            get { return _posDiscr; }
        }
        public virtual double VelDiscr {
            get { return _velDiscr; }
        }
        public virtual double AccDiscr {
            get { return _accDiscr; }
        }
        /// <summary>
        /// Config param may change dynamically, yet this one does not take this into account
        /// </summary>
        public virtual bool IsEnabled
        {
            get
            {
                try{
                    // Without a holder (virtual drive, rejected parameters or failed lookup) the
                    // drive reads as disabled. An exception from the holder's Enabled also gives
                    // false.
                    if (_dmph == null) return false;
                    if (!_dmph.Enabled) return false;
                }catch(Exception eh) { Logger.LogException(eh); return false; }
                return true;
            } }
        public virtual DriveMachParamHolder DriveMP { get { return _dmph; } }
        public virtual AxisMachParamHolder  AxisMP { get { return _amph; } }
        #endregion
    }

    public class AbstractDrivesList : IEnumerable
    {
        protected AbstractServer server;
        protected ArrayList drList;

        public event OnChangeDrContent ChangeDrContent;

        #region Constructor, destructor, initialization
        public AbstractDrivesList(AbstractServer server)
        {
            this.server = server;
            drList = new ArrayList();
        }
        #endregion
        #region Getters and setters
        public AbstractServer Server { get { return server; } }
        #endregion
        #region Notify methods
        protected void InternalChangeDrContent(bool added, AbstractDrive dr)
        {
            try
            {
                if (ChangeDrContent != null) ChangeDrContent(this, new ChangeDrContentEventArgs(added, dr));
            }
            catch (Exception eh) { Logger.LogException(eh); }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Same teardown as DestroyData, last to first, with each drive destroyed and failures
        /// logged, but the server reference is kept so the list can be filled again.
        /// </summary>
        public virtual void Clear()
        {
            if (drList == null) return;
            int i = drList.Count;
            AbstractDrive dr = null;
            while (i > 0)
            {
                i--;
                dr = (AbstractDrive)(drList[i]);
                InternalChangeDrContent(false, dr);
                try { dr.DestroyData(); }
                catch (Exception eh) { Logger.LogException(eh); }
            }
            drList.Clear();
        }
        public virtual void DestroyData()
        {
            if (drList == null) return;
            int i = drList.Count;
            AbstractDrive dr = null;
            while (i > 0)
            {
                i--;
                dr = (AbstractDrive)(drList[i]);
                InternalChangeDrContent(false, dr);
                try { dr.DestroyData(); }
                catch (Exception eh) { Logger.LogException(eh); }
            }
            drList.Clear();
            if (this.server != null) this.server = null;
        }
        public IEnumerator GetEnumerator()
        {
            if (drList == null) return null;
            return drList.GetEnumerator();
        }
        /// <summary>
        /// Drives are announced only after being stored; null and repeated drives are accepted.
        /// </summary>
        public ErrorCodes AddDrive(AbstractDrive dr)
        {
            if (drList == null) return ErrorCodes.GenericError;
            ErrorCodes err = InternalAddDrive(dr);
            if (err != ErrorCodes.NoError) return err;
            this.InternalChangeDrContent(true, dr);
            return ErrorCodes.NoError;
        }
        protected virtual ErrorCodes InternalAddDrive(AbstractDrive dr)
        {
            try { drList.Add(dr); }
            catch (Exception eh) { Logger.LogException(eh); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// The removal event fires before the drive leaves the list, and fires even if removal then
        /// fails.
        /// </summary>
        public ErrorCodes RemoveDrive(AbstractDrive dr)
        {
            if (drList == null) return ErrorCodes.GenericError;
            if (dr == null) return ErrorCodes.GenericError;
            InternalChangeDrContent(false, dr);
            ErrorCodes err = InternalRemoveDrive(dr);
            if (err != ErrorCodes.NoError) return err;
            return ErrorCodes.NoError;
        }
        protected virtual ErrorCodes InternalRemoveDrive(AbstractDrive dr)
        {
            try
            {
                // The drive is destroyed even when it was not in the list.
                drList.Remove(dr);
                dr.DestroyData();
            }
            catch (Exception eh) { Logger.LogException(eh); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        public int GetCount()
        {
            if (drList == null) return 0;
            return drList.Count;
        }
        /// <summary>
        /// Out-of-range indexes give null rather than an exception.
        /// </summary>
        public AbstractDrive GetAt(int index)
        {
            if (drList == null) return null;
            try
            {
                if (index < 0) return null;
                if (index >= drList.Count) return null;
                return (AbstractDrive)(drList[index]);
            }
            catch (Exception eh) { Logger.LogException(eh); return null; }
        }

        /// <summary>
        /// Matches by drive Index, scanning from the end, so repeated indexes give the last such
        /// drive. A negative index returns null at once.
        /// </summary>
        public virtual AbstractDrive FindDrive(int dr_index)
        {
            if(drList == null) return null;
            if (drList.Count <= 0) return null;
            if (dr_index < 0) return null;
            int cur_index = drList.Count;
            AbstractDrive dr = null;
            try
            {
                while (cur_index > 0)
                {
                    cur_index--;
                    dr = (AbstractDrive)(drList[cur_index]);
                    if (dr== null) continue;
                    if (dr.Index == dr_index) return dr;
                }
            }catch(Exception eh) { Logger.LogException(eh); return null; }
            return null;
        }

        // Returns index in said array if found drive matching with the specified one exists, otherwise returns -1
        public virtual int FindListIndex(AbstractDrive dr_temp)
        {
            // Returns the list position rather than the drive, comparing Index values. For
            // example, drives with Index 4 and 1 and a probe with Index 1 give 1.
            if (drList == null) return -1;
            if (drList.Count <= 0) return -1;
            if (dr_temp == null) return -1;
            int cur_index = drList.Count;
            AbstractDrive dr = null;
            try
            {
                while (cur_index > 0)
                {
                    cur_index--;
                    dr = (AbstractDrive)(drList[cur_index]);
                    if (dr == null) continue;
                    if (dr.Index == dr_temp.Index) return cur_index;
                }
            }catch(Exception eh) { Logger.LogException(eh); return -1; }
            return -1;
        }
        #endregion
    }
}
