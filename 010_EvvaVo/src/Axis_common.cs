/*
 * Holds the last known motion data of one axis and raises a separate event whenever a value
 * changes, together with the lists that hold axes. OnNewChanAxData takes one channel record and
 * feeds each field into its protected Change method. That method stores the value, skips unchanged
 * values (except end position) and calls the handlers, logging any exception they throw instead of
 * passing it on. Enabled and DriveIndex scan the server's drive machine parameters for this axis's
 * Index. AbstractAxesList keeps axes in an ArrayList, announces additions and removals through
 * ChangeAxContent and destroys removed axes, while AbstractAxesListNoDelObj only drops its
 * references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace EvvaVo
{
    /// <summary>
    /// Event data for a rename, carrying both the previous and the new name.
    /// </summary>
    public class ChangeAxisNameEventArgs : EventArgs
    {
        public AbstractAxis ax;
        public string oldName;
        public string newName;

        public ChangeAxisNameEventArgs(AbstractAxis ax, string oldName, string newName)
        {
            this.ax = ax;
            this.oldName = oldName;
            this.newName = newName;
        }
    }

    /// <summary>
    /// Event data for a move between channels; either channel may be null when the axis is being
    /// detached or was not attached before.
    /// </summary>
    public class ChangeAxisChannelEventArgs : EventArgs
    {
        public AbstractAxis ax;
        public AbstractChannel oldChannel;
        public AbstractChannel newChannel;

        public ChangeAxisChannelEventArgs(AbstractAxis ax, AbstractChannel oldChannel, AbstractChannel newChannel)
        {
            this.ax = ax;
            this.oldChannel = oldChannel;
            this.newChannel = newChannel;
        }
    }

    public class AbstractAxis
    {
        /// <summary>
        /// Starts at -1. Drive-parameter matching, machine-parameter lookups, list searches and
        /// value events all use this global index.
        /// </summary>
        protected int axIndex = -1; // index in global list of axes
        protected string axisName = ""; // does NOT have anything to do with internal 3-letters
        protected AbstractServer server = null;
        protected CommonUnitType axisUnitType;

        // current position - command position
        protected double axPosition = 0;
        // drive position
        protected double axDrPosition = 0;
        // end position
        protected double axEndPosition = 0;

        // current velocity - command velocity
        protected double axVel = 0;
        // drive velocity
        protected double axDrVel = 0;
        // end velocity
        protected double axEndVel = 0;

        // current acceleration - command acceleration;
        protected double axAccel = 0;

        // current motion state
        protected CommonAxisMotionState axMotionState;
        // current motion type
        protected CommonMotionType axMotionType;
        // channel the axis belongs to
        protected AbstractChannel channel = null;
        /// <summary>
        /// Stays -1 while detached, and also when the axis is not yet in the channel's axes list at
        /// the moment of attaching.
        /// </summary>
        protected int _ax_chan_index = -1; // index of this axis in channel's axes list

        protected CommonAxisType axisType;

        // fine discretes
        protected double _posDiscr = 1;
        /// <summary>
        /// All three discretes start at 1, and this class only reads them, through PosDiscr,
        /// VelDiscr and AccDiscr.
        /// </summary>
        protected double _velDiscr = 1;
        protected double _accDiscr = 1;

        public event OnChangeAxisValue ChangeAxisPosition;
        public event OnChangeAxisValue ChangeAxisDrPosition;
        public event OnChangeAxisValue ChangeAxisEndPosition;
        public event OnChangeAxisValue ChangeAxisVel;
        public event OnChangeAxisValue ChangeAxisDrVel;
        public event OnChangeAxisValue ChangeAxisEndVel;
        public event OnChangeAxisValue ChangeAxisAccel;
        public event OnChangeAxisMotionState ChangeAxisMotionState;
        public event OnChangeAxisMotionType ChangeAxisMotionType;

        public event OnAxisDestroyed AxisDestroyed;
        public event OnChangeAxisName ChangeAxisName;
        /// <summary>
        /// ChangeAxisChannel is a public delegate field rather than an event, so outside code can
        /// also invoke or overwrite it.
        /// </summary>
        public OnChangeAxisChannel ChangeAxisChannel;

        /// <summary>
        /// Spindle is identified by it's motion type not by axis type! Spindle is automatically switched to doing a synchronous spindle motion.
        /// This requires a tricky setup, so axis type is not a reliable source.
        /// </summary>
        public bool IsSpindle{ get { return (MotionType == CommonMotionType.VelSpindle); }}
     
        #region Constructor, destructor, initialization
        /// <summary>
        /// No channel is attached here; _ax_chan_index stays -1 until AttachToChannel runs.
        /// </summary>
        public AbstractAxis(AbstractServer server, int axIndex)
        {
            this.server = server;
            this.axIndex = axIndex;
            _ax_chan_index = -1;
        }
        #endregion
        #region Getters and setters

        public AbstractServer Server { get { return server; } }

        #region Logical properties
        public AbstractChannel Channel{ get{
                return channel;
        } }

		/// <summary>
		/// UnitType does not change during execution, there's no need for setting property
		/// </summary>
		public CommonUnitType UnitType{ get{
				return axisUnitType;
		} }

		/// <summary>
		/// Protected, so only derived axes set the unit type that UnitType reports.
		/// </summary>
		protected void ChangeUnitType( CommonUnitType type){
			// Do not use axisUnitType directly, axisUnitType is directed at storing the object state
			axisUnitType = type;
		}


        public int Index { get { return axIndex; } }

        public string Name { get { return axisName; } }
        /// <summary>
        /// The name is stored even when unchanged, but the event is raised only when the ordinal
        /// comparison finds a difference. For example, "X" to "x" counts as a change. Handler
        /// exceptions are logged, not rethrown.
        /// </summary>
        protected void ChangeName(string axisName)
        {
            string oldName = this.axisName;
            this.axisName = axisName;
            try
            {
                if (String.CompareOrdinal(oldName, this.axisName) != 0)
                {
                    if (ChangeAxisName != null) ChangeAxisName(this, new ChangeAxisNameEventArgs(this, oldName, this.axisName));
                }

            }
            catch (Exception eh) { Logger.LogException(eh); }
        }

        /// <summary>
        /// Axis type does not change dynamically,
        /// there's no need in setter method
        /// </summary>
        public CommonAxisType Type { get { return axisType; } }
        protected void ChangeType(CommonAxisType type)
        {
            // Do not use axisType directly, axisType is directed at storing the object state
            axisType = type;
        }
        #endregion


        /// <summary>
        /// Two channels count as the same when their Numbers match. Reattaching to an equal channel
        /// therefore neither recomputes the index nor raises ChangeAxisChannel, and detaching an
        /// axis that is already detached is also a no-op.
        /// </summary>
        public void AttachToChannel(AbstractChannel channel)
        {
            // Check for similarity
            if (this.channel == null && channel == null) return;
            if (this.channel != null && channel != null)
                if (this.channel.Number == channel.Number)
                    return;
            // The old channel is captured before InternalAttachToChannel overwrites the field, so
            // the notification can report both sides.
            AbstractChannel oldChannel = this.channel;
            InternalAttachToChannel(channel);

            try
            {
                if (ChangeAxisChannel != null) ChangeAxisChannel(this, new ChangeAxisChannelEventArgs(this, oldChannel, channel));
            } catch (Exception e) { Logger.LogException(e); }
        }

        /// <summary>
        /// Corresponds to an 'index', but more accurate.
        /// Does not require channel. Can equal to -1, if no channel attached
        /// </summary>
        public int ChanAxIndex { get { return _ax_chan_index; } }

        /// <summary>
        /// The index comes from the new channel's AxesList, matched by axis Index, so the axis
        /// should already be in that list or the result is -1. A null channel resets the index to
        /// -1.
        /// </summary>
        protected virtual void InternalAttachToChannel(AbstractChannel channel)
        {
            this.channel = channel;
            if(null == this.channel)
            {
                _ax_chan_index = -1;
                return;
            }
            _ax_chan_index = this.channel.AxesList.FindListIndex(this);

        }


		// Position implementations
		public double Position{ get{ return axPosition; } }
		public double DrPosition{ get{ return axDrPosition; } }
		public double EndPosition{ get{ return axEndPosition; } }

		// Velocity implementations
		public double Velocity{ get{ return axVel; } }
		public double DrVelocity{ get{ return axDrVel; } }
		public double EndVelocity{ get{ return axEndVel; } }

		// Accel implementations
		public double Accel{ get{ return axAccel; } }

		
		// MotionState impelementations
		public CommonAxisMotionState MotionState{ get{ return axMotionState; } }
        
        /// <summary>
        /// Goes through InitialMotionType, which reads the configured axis entry at this axis's
        /// Index on every call, with no null checks on the server or its parameters.
        /// </summary>
        public bool IsInitialSpindle { get { return (InitialMotionType == CommonMotionType.VelSpindle); } }
        /// <summary>
        /// Default motion type, as stored in machine params. Initial motion may change as a result
        /// of operations like synchronous, non-synchronous spindle motion.
        /// </summary>
        public CommonMotionType InitialMotionType { get { return server.MachParams.DataHolder.Axes[this.Index].AxMotionType; } }

		// MotionType implementations
		public CommonMotionType MotionType{ get{ return axMotionType; } }

		// Drive-related implementations
		public bool Enabled{ get{ 
				// A missing server, parameter set or drive table makes the axis read as disabled.
				if (server == null) return false;
				if (server.MachParams == null) return false;
				if (server.MachParams._NcMachParam_t.DriveMachParam == null) return false;
				int count = server.MachParams._NcMachParam_t.DriveMachParam.Length;
				// Any drive entry bound to this axis with enabled equal to 1 makes it enabled. For
				// example, entries [axis 2 disabled, axis 2 enabled] checked for Index 2 return
				// true at the second entry.
				for(int i = 0; i < count; i++)
				{
					DriveMachParam_t dmp = server.MachParams._NcMachParam_t.DriveMachParam[i];
					if(
						(dmp.axis_index == this.Index) && 
						(dmp.enabled == 1))
						return true;
				}
				return false;	

		} }
		/// <summary>
		/// Returns the table position of the first drive entry bound to this axis, whether or not
		/// that drive is enabled. Returns -1 if there is no such entry or the parameters are
		/// missing.
		/// </summary>
		public int DriveIndex{ get{
				if (server == null) return -1;
				if (server.MachParams == null) return -1;
				if (server.MachParams._NcMachParam_t.DriveMachParam == null) return -1;
				int count = server.MachParams._NcMachParam_t.DriveMachParam.Length;
				for(int i = 0; i < count; i++){
					if(server.MachParams._NcMachParam_t.DriveMachParam[i].axis_index == this.Index) return i;
				}
				return -1;	
			}}
        #endregion
        #region Notify methods

        protected virtual void ChangePosition(double newPos)
        {
            // Exact equality skips the event for unchanged values, so listeners only see real
            // changes. The field is written before handlers run, so they can read the new
            // Position.
            if (Position == newPos) return;
            this.axPosition = newPos;
            try
            {
                // Events carry the global axis index, not the channel axis index.
                if (ChangeAxisPosition != null) ChangeAxisPosition(this, new ChangeAxisValueEventArgs(
                    this.axIndex,
                    newPos));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}
		protected virtual void ChangeDrPosition(double newPos)
		{
			if(DrPosition == newPos) return;
			this.axDrPosition = newPos;
			try{
				if(ChangeAxisDrPosition != null) ChangeAxisDrPosition(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newPos));
            }
            catch (Exception eh) { Logger.LogException(eh); }
        }

		protected virtual void ChangeEndPosition(double newPos)
		{
			// Unlike the other setters there is no equality check here, so ChangeAxisEndPosition
			// fires on every update even when the end position repeats.
			this.axEndPosition = newPos;
			try{
				if(ChangeAxisEndPosition != null) ChangeAxisEndPosition(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newPos));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}

		protected virtual void ChangeVelocity(double newVel)
		{
			if(Velocity == newVel) return;
			this.axVel = newVel;
			try{
				if(ChangeAxisVel != null) ChangeAxisVel(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newVel));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}

		protected virtual void ChangeDrVelocity(double newVel)
		{
			if(DrVelocity == newVel) return;
			this.axDrVel = newVel;
			try{
				if(ChangeAxisDrVel != null) ChangeAxisDrVel(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newVel));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}
		
		protected virtual void ChangeEndVelocity(double newVel)
		{
			if(EndVelocity == newVel) return;
			this.axEndVel = newVel;
			try{
				if(ChangeAxisEndVel != null) ChangeAxisEndVel(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newVel));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}

		protected virtual void ChangeAccel(double newAccel)
		{
			if(Accel == newAccel) return;
			this.axAccel = newAccel;
			try{
				if(ChangeAxisAccel != null) ChangeAxisAccel(this, new ChangeAxisValueEventArgs(
					this.axIndex,
					newAccel));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}
		/// <summary>
		/// Same pattern as the numeric setters, with its own event-args type for the motion state.
		/// </summary>
		protected virtual void ChangeMotionState(CommonAxisMotionState newMotionState)
		{
			if(MotionState ==  newMotionState) return;
			this.axMotionState = newMotionState;
			try{
				if(ChangeAxisMotionState != null) ChangeAxisMotionState(this, new ChangeAxisMotionStateEventArgs(
					this.axIndex,
					newMotionState));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}
		protected virtual void ChangeMotionType(CommonMotionType newMotionType)
		{
			if(MotionType ==  newMotionType) return;
			this.axMotionType = newMotionType;
			try{
				if(ChangeAxisMotionType != null) ChangeAxisMotionType(this, new ChangeAxisMotionTypeEventArgs(
					this.axIndex,
					newMotionType));
            }
            catch (Exception eh) { Logger.LogException(eh); }
		}
		#endregion
		#region Public methods
		/// <summary>
		/// AxisDestroyed is raised before the server reference is dropped, so handlers can still
		/// reach Server. Afterwards Enabled reads false and DriveIndex returns -1.
		/// </summary>
		public virtual void DestroyData()
		{
			if(this.AxisDestroyed != null) this.AxisDestroyed(this, new EventArgs());
			if(this.server != null) this.server = null;
        }
        /// <summary>
        /// Forwards to InternalInit, which derived axes can override; the base does nothing and
        /// returns NoError.
        /// </summary>
        public virtual ErrorCodes Init()
        {
            return InternalInit();
        }
        public virtual ErrorCodes InternalInit()
        {
            return ErrorCodes.NoError;
        }
        #endregion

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
        /// Used when axis on/off information/command is received from NC
        /// </summary>
        /// <param name="new_chan_ax_data"></param>
        public virtual void OnNewChanAxData(ChanAxisData new_chan_ax_data, bool with_name)
		{
			// Position, drive position, end position, the three velocities, acceleration, motion
			// state and motion type are each applied and announced in turn. A handler reacting to
			// an early value can therefore still see later fields holding the previous record.
			this.ChangePosition(new_chan_ax_data.d_cmd_pos);
			this.ChangeDrPosition(new_chan_ax_data.d_cur_pos);
			this.ChangeEndPosition(new_chan_ax_data.d_end_pos);
			this.ChangeVelocity(new_chan_ax_data.d_cmd_vel);
			this.ChangeDrVelocity(new_chan_ax_data.d_cur_vel);
			this.ChangeEndVelocity(new_chan_ax_data.d_end_vel);
			this.ChangeAccel(new_chan_ax_data.d_cur_acc);
			this.ChangeMotionState(new_chan_ax_data.chan_ax_motionState);
			this.ChangeMotionType(new_chan_ax_data.chan_ax_motionType);
            // The name is taken from the record only when requested; otherwise the current name is
            // kept.
            if(with_name) ChangeName(new_chan_ax_data.axname);

        }

        public override string ToString()
        {
            string str = "";
            // A disabled axis reports just "Disabled", even when attached to a channel.
            if (! this.Enabled)
            {
                str = "Disabled";
                return str;
            }

            if(null != this.channel)
            {
                // For example, channel 1, name "X", position 12.34567 and velocity 250 give "Ch 1,
                // Ax X, <motion description>, pos 12.346, vel 250.0".
                str = String.Format("Ch {0}, Ax {1}, {2}, pos {3:F3}, vel {4:F1}", channel.Number, Name, EnumUtilities.GetDescription(MotionType), Position, Velocity);
            }
            else
            {
                // Without a channel, the default object text, the type name, is returned.
                str = base.ToString();
            }

            return str;
        }

   }


    /// <summary>
    /// Event data for list membership; added is false for removals.
    /// </summary>
    public class ChangeAxContentEventArgs : EventArgs
    {
        public bool added; // true - added, false - removed
        public AbstractAxis ax;
        public ChangeAxContentEventArgs(bool added, AbstractAxis ax)
        {
            this.added = added;
            this.ax = ax;
        }
    }

    /// <summary>
    /// Owns its axes: both removal and DestroyData call each affected axis's DestroyData.
    /// </summary>
    public class AbstractAxesList : IEnumerable
    {
        protected AbstractServer server;
        protected ArrayList axList;

        public event OnChangeAxContent ChangeAxContent;

        #region Constructor, destructor, initialization
        public AbstractAxesList(AbstractServer server)
        {
            this.server = server;
            axList = new ArrayList();
        }
        #endregion
        #region Getters and setters
        public AbstractServer Server { get { return server; } }
        #endregion
        #region Notify methods
        /// <summary>
        /// Handler exceptions are logged, so the list change that triggered them still completes.
        /// </summary>
        protected void InternalChangeAxContent(bool added, AbstractAxis ax)
        {
            try
            {
                if (ChangeAxContent != null) ChangeAxContent(this, new ChangeAxContentEventArgs(added, ax));

            }
            catch (Exception eh) { Logger.LogException(eh); }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Walks from last to first, announcing each removal before destroying the axis. An
        /// exception from one axis is logged and the loop continues with the rest.
        /// </summary>
        public virtual void DestroyData()
        {
            if (axList == null) return;
            int i = axList.Count;
            AbstractAxis ax = null;
            while (i > 0)
            {
                i--;
                ax = (AbstractAxis)(axList[i]);
                InternalChangeAxContent(false, ax);
                try { ax.DestroyData(); }
                catch (Exception eh) { Logger.LogException(eh); }
            }
            axList.Clear();
            if (this.server != null) this.server = null;
        }
        public IEnumerator GetEnumerator()
        {
            if (axList == null) return null;
            return axList.GetEnumerator();
        }
        /// <summary>
        /// The added event is raised only after the axis is stored. ArrayList accepts null and
        /// repeated entries, so neither is rejected here.
        /// </summary>
        public ErrorCodes AddAxis(AbstractAxis ax)
        {
            if (axList == null) return ErrorCodes.GenericError;
            ErrorCodes err = InternalAddAxis(ax);
            if (err != ErrorCodes.NoError) return err;
            this.InternalChangeAxContent(true, ax);
            return ErrorCodes.NoError;
        }
        protected virtual ErrorCodes InternalAddAxis(AbstractAxis ax)
        {
            try { axList.Add(ax); }
            catch (Exception eh) { Logger.LogException(eh); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// The removal event fires before the axis leaves the list, and fires even when removal
        /// then fails; such a failure shows up only in the returned code.
        /// </summary>
        public ErrorCodes RemoveAxis(AbstractAxis ax)
        {
            if (axList == null) return ErrorCodes.GenericError;
            if (ax == null) return ErrorCodes.GenericError;
            InternalChangeAxContent(false, ax);
            ErrorCodes err = InternalRemoveAxis(ax);
            if (err != ErrorCodes.NoError) return err;
            return ErrorCodes.NoError;
        }
        protected virtual ErrorCodes InternalRemoveAxis(AbstractAxis ax)
        {
            try
            {
                // ArrayList.Remove takes out only the first matching entry and does nothing if the
                // axis is absent. The axis is destroyed either way.
                axList.Remove(ax);
                ax.DestroyData();
            }
            catch (Exception eh) { Logger.LogException(eh); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        public int GetCount()
        {
            if (axList == null) return 0;
            return axList.Count;
        }
        /// <summary>
        /// Out-of-range indexes give null rather than an exception.
        /// </summary>
        public AbstractAxis GetAt(int index)
        {
            if (axList == null) return null;
            try
            {
                if (index < 0) return null;
                if (index >= axList.Count) return null;
                return (AbstractAxis)(axList[index]);
            }
            catch (Exception eh) { Logger.LogException(eh); return null; }
        }
        // Returns index in said array if found axis matching with the specified one exists, otherwise returns -1
        public virtual int FindListIndex(AbstractAxis ax_temp)
        {
            // Matching compares axis Index, not object identity, so a different object with the
            // same global index counts as found. The scan runs from the end, so with duplicates
            // the last position wins. For example, axes with Index 0, 3, 3 and a probe with Index
            // 3 give 2.
            if (axList == null) return -1;
            if (axList.Count <= 0) return -1;
            if (ax_temp == null) return -1;
            int cur_index = axList.Count;
            AbstractAxis ax = null;
            try
            {
                while (cur_index > 0)
                {
                    cur_index--;
                    ax = (AbstractAxis)(axList[cur_index]);
                    if (ax == null) continue;
                    if (ax.Index == ax_temp.Index) return cur_index;
                }
            }
            catch (Exception eh) { Logger.LogException(eh); return -1; }
            return -1;
        }
        #endregion
    }

    /// <summary>
    /// Holds references to axes without owning them: removal and DestroyData leave the axis objects
    /// intact.
    /// </summary>
    public class AbstractAxesListNoDelObj : AbstractAxesList
    {
        protected AbstractChannel channel;
        #region Constructor, destructor, initialization
        public AbstractAxesListNoDelObj(AbstractServer server, AbstractChannel channel)
            : base(server)
        {
            this.channel = channel;
        }
        #endregion
        #region Public methods
        protected override ErrorCodes InternalRemoveAxis(AbstractAxis ax)//remove index only, do NOT destroy object itself, as it's referenced in 'axes' array
        {
            try { axList.Remove(ax); }
            catch (Exception eh) { Logger.LogException(eh); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Announces each removal from last to first, then clears the list; axis DestroyData is
        /// never called here.
        /// </summary>
        public override void DestroyData()
        {
            if (axList == null) return;
            int i = axList.Count;
            AbstractAxis ax = null;
            while (i > 0)
            {
                i--;
                ax = (AbstractAxis)(axList[i]);
                InternalChangeAxContent(false, ax);
            }
            axList.Clear();
            if (this.server != null) this.server = null;
        }
        #endregion
    }
}
