using System;
using System.Timers;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// Предоставляет способы синхронизированных по времени вызовов методов.
	/// </summary>
	public class LabGuiTimer : IDisposable
	{
		/// <summary>
		/// Onbject of timer.
		/// </summary>
		protected System.Timers.Timer _timer = null;
		/// <summary>
		/// Function of timer.
		/// </summary>
		protected DlgVoid _timerFunc = null;
		/// <summary>
		/// Control that supports marshalling.
		/// </summary>
		protected Control _control = null;

		/// <summary>
		/// Флаг "умного" таймера.
		/// </summary>
		protected bool _b_smart = false;
		/// <summary>
		/// Флаг "паузного" таймера.
		/// </summary>
		protected bool _b_rest = false;
		/// <summary>
		/// Set by Stop and cleared by Start.
		/// </summary>
		private volatile bool _b_stopped = false;

		/// <summary>
		/// Min period.
		/// </summary>
		protected int _min_period_ms = 100;
		/// <summary>
		/// Current period.
		/// </summary>
		protected int _cur_period_ms = 100;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public LabGuiTimer()
		{
		}

		#region public properties

		/// <summary>
		/// Function of timer.
		/// </summary>
		public virtual DlgVoid TimerFunc
		{
			get{
				return this._timerFunc;
			}
			set{
				// The function is cleared by DestroyTimer, so after each Init it has to be set
				// again.
				this._timerFunc = value;
			}
		}
		/// <summary>
		/// Control that supports marshalling.
		/// </summary>
		public virtual Control Control
		{
			get{
				return this._control;
			}
			set{
				this._control = value;
			}
		}
		
		#endregion

		#region public methods

		/// <summary>
		/// Dispose.
		/// </summary>
		public virtual void Dispose()
		{
			this.DestroyTimer();
		}

		/// <summary>
		/// Init simple timer.
		/// </summary>
		/// <param name="control">Control that supports marshalling.</param>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitSimpleTimer( Control control, int min_period_ms )
		{
			//set control
			this._control = control;

			// Keeps the earlier control when this overload is called on its own.
			return this.InitSimpleTimer( min_period_ms );
		}
		/// <summary>
		/// Init simple timer.
		/// </summary>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitSimpleTimer( int min_period_ms )
		{
			// Both flags are reset here because the smart and rest variants first call this and
			// then set the flags afterwards.
			this._b_smart = false;
			this._b_rest = false;

			//if timer is
			if( this._timer != null )
				this.DestroyTimer();
    
			//check period
			if( min_period_ms < 2 )
				min_period_ms = 2;
			this._min_period_ms = min_period_ms;

			//init current period
			this._cur_period_ms = min_period_ms;

			//instense obj
			try{
				this._timer = new System.Timers.Timer();
			}catch{
				return ErrorCodes.Error_mem_alloc;
			}

			//init
			this._timer.AutoReset = false;
			this._timer.Interval = this._cur_period_ms;
			this._timer.Enabled = false;
			this._timer.Elapsed += new ElapsedEventHandler( this._timer_Elapsed );
			return ErrorCodes.NoError;
		}
		/// <summary>
		/// Init smart timer.
		/// </summary>
		/// <param name="control">Control that supports marshalling.</param>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitSmartTimer( Control control, int min_period_ms )
		{
			//set control
			this._control = control;

			return this.InitSmartTimer( min_period_ms );
		}
		/// <summary>
		/// Init smart timer.
		/// </summary>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitSmartTimer( int min_period_ms )
		{
			ErrorCodes res;
			//create simple
			res = this.InitSimpleTimer( min_period_ms );
			this._b_smart = true;
			this._b_rest = false;
			return res;
		}
		/// <summary>
		/// Init rest timer.
		/// </summary>
		/// <param name="control">Control that supports marshalling.</param>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitRestTimer( Control control, int min_period_ms )
		{
			//set control
			this._control = control;

			return this.InitRestTimer( min_period_ms );
		}
		/// <summary>
		/// Init rest timer.
		/// </summary>
		/// <param name="min_period_ms">Min period.</param>
		/// <returns>ErrorCode.</returns>
		public virtual ErrorCodes InitRestTimer( int min_period_ms )
		{
			ErrorCodes res;
			//create simple
			res = this.InitSimpleTimer( min_period_ms );
			this._b_smart = true;
			this._b_rest = true;
			return res;
		}
		/// <summary>
		/// Destories timer.
		/// </summary>
		public virtual void DestroyTimer()
		{
			if( this._timer == null )
				return;

			//destory
			this._timer.Enabled = false;
			// A new delegate to the same instance method compares equal, so this removal works.
			this._timer.Elapsed -= new ElapsedEventHandler( this._timer_Elapsed );
			this._timerFunc = null;
			this._timer.Dispose();
			this._timer = null;
		}

		/// <summary>
		/// Starts timer.
		/// </summary>
		public virtual void Start()
		{
			if( this._timer == null )
				return;
			this._b_stopped = false;
			this._timer.Enabled = true;
			this._timer.Start();
		}
		/// <summary>
		/// Stops timer.
		/// </summary>
		public virtual void Stop()
		{
			if( this._timer == null )
				return;
			this._b_stopped = true;
			this._timer.Enabled = false;
		}
		
		#endregion

		#region Protected method

		/// <summary>
		/// Timer event handler.
		/// </summary>
		protected virtual void _timer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
		{
			int start_tick, new_period_ms;

			//if no function
			if( this._timerFunc == null )
			{
				// With no function set, the timer keeps ticking at the current period so that one
				// can be assigned later.
				this._timer.Start();
				return;
			}

			//get tick
			start_tick = Environment.TickCount;

			//call internal function
			this.InternalTimerFuction();

			//calculate new period
			new_period_ms = Environment.TickCount - start_tick;
			// A call that takes under one tick of Environment.TickCount gives 0, and it is
			// treated as a zero-length call.
			if( new_period_ms <= 0 )
			{
				new_period_ms = 0;
			}

			//new period
			if( this._b_smart == false )
			{//full speed
				this._cur_period_ms = this._min_period_ms;
			}
			else if( this._b_rest == true )
			{//rest mode
				// Example: with a minimum of 100 ms and a call that took 40 ms, the next wait is
				// 140 ms.
				this._cur_period_ms = new_period_ms + this._min_period_ms;
			}
			else
			{//smart
				// Example: with a current period of 400 ms, a 150 ms call halves it to 200 ms and
				// a 250 ms call doubles it to 800 ms. No upper limit is applied.
				if( new_period_ms <= this._cur_period_ms / 2 )
				{//call more speed
					this._cur_period_ms = this._cur_period_ms / 2;
					if( this._cur_period_ms < this._min_period_ms )
						this._cur_period_ms = this._min_period_ms;
				}
				else
				{//call not speed
					this._cur_period_ms = this._cur_period_ms * 2;
				}
			}
			//set period and start
			if( this._b_stopped )
				return;
			this._timer.Interval = this._cur_period_ms;
			this._timer.Start();
		}
		/// <summary>
		/// Internal timer function.
		/// </summary>
		protected virtual void InternalTimerFuction()
		{
			// Any exception from the function is swallowed so that the handler still reaches its
			// restart.
			try{
				//if no function
				if( this._timerFunc == null )
					return;

				//call function
				if( this._control == null )
				{// no control
					this._timerFunc();
				}
				else if( this._control.InvokeRequired == true )
				{//marshalling
					// Invoke blocks the timer thread until the UI thread has run the function;
					// hidden controls are skipped.
					if( this._control.Visible == true )
						this._control.Invoke( this._timerFunc );
				}
				else
				{//same thread
					if( this._control.Visible == true )
						this._timerFunc();
				}
			}catch{
			}
		}

		#endregion
	}
}
