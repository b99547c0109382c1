/*
 * Polls joystick device 0 through the MmFunctions calls on a System.Threading.Timer and turns raw
 * axis positions into signed offsets from each axis's midpoint. Init starts the timer. On each
 * tick, OnTimer checks the device count, the capabilities and the position, and marks the joystick
 * invalid if any check fails. Changed X, Y and Z values are stored and reported through per-axis
 * events, while validity changes go through SetJoystickValid. Destroy reports the joystick invalid
 * and disposes the timer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using EvvaVo;


namespace WinNcTestApp {
	public class JoystickHandlerSimple {
		protected System.Threading.Timer _Timer = null;

		protected bool _isJoystickValid = false;

		protected bool _isDestroyed = false;

		public event EventHandler<ChangeBoolEventArgs> JoystickValidChanged = null;

		protected int _X = 0;
		protected int _Y = 0;
		protected int _Z = 0;

		public event EventHandler<ChangeIntEventArgs> JoystickXChanged = null;
		public event EventHandler<ChangeIntEventArgs> JoystickYChanged = null;
		public event EventHandler<ChangeIntEventArgs> JoystickZChanged = null;

		protected MmFunctions.JOYINFOEX _infoex = new MmFunctions.JOYINFOEX();
		protected MmFunctions.JOYCAPSW _caps = new MmFunctions.JOYCAPSW();

		protected bool _isEnabled = true;

		public JoystickHandlerSimple() {
			//construct JOYINFOEX information
			//initialize here because it is unchangeable
			//JOY_RETURNALL
			this._infoex.dwFlags = 255u;
			this._infoex.dwSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(this._infoex);
		}


		public ErrorCodes Init() {
			return this.Init(100);
		}

		/// <summary>
		/// The period serves as both the first delay and the interval, so the first poll comes one
		/// period after Init; any exception during setup is swallowed and NoError is still
		/// returned.
		/// </summary>
		public ErrorCodes Init(uint timer_period_ms) {
			try {
				//タイマーを定義
				//コンストラクタの最後３つの引数は、以下の動きの指定
				// 初回の待ち時間[ms](0 : すぐ処理開始), 処理の実行間隔[ms]（Timeout.Infinite : インスタンス生成時のみ、実行）
				this._Timer = new System.Threading.Timer(this.OnTimer, this, timer_period_ms, timer_period_ms);

				if (this._Timer == null) return ErrorCodes.GenericError;
			}
			catch { }

			return ErrorCodes.NoError;
		}

		public void Destroy() {
			if (this._isDestroyed) return;

			this._isDestroyed = true;

			try {
				// Handlers are told the joystick is gone before the timer stops; once _isDestroyed
				// is set, later calls return at once.
				if (this._isJoystickValid) this.SetJoystickValid(false);

				this._Timer.Dispose();
			}
			catch { }

			this._Timer = null;
		}

		public bool IsJoystickValid {
			get { return this._isJoystickValid; }
		}

		protected virtual void SetJoystickValid(bool valid) {
			// The event fires only on a real change, so repeated failed polls do not raise it
			// again.
			if (this._isJoystickValid.Equals(valid)) return;

			this._isJoystickValid = valid;

			try {
				if (this.JoystickValidChanged != null) this.JoystickValidChanged(this, new ChangeBoolEventArgs(this._isJoystickValid));
			}
			catch { }
		}

		public bool Enabled {
			get { return this._isEnabled; }
			set { this._isEnabled = value; }
		}

		public int X { get { return this._X; } }
		public int Y { get { return this._Y; } }
		public int Z { get { return this._Z; } }


		/// <summary>
		/// This is the timer callback, so it runs on a thread-pool thread and raises every event
		/// there.
		/// </summary>
		public void OnTimer(object stateInfo) {
			if (!this._isEnabled) return;

			//デバイス数
			if (MmFunctions.joyGetNumDevs() == 0) {
				this.SetJoystickValid(false);

				return;
			}

			if (MmFunctions.joyGetDevCapsW(0, ref this._caps, (uint)System.Runtime.InteropServices.Marshal.SizeOf(this._caps)) != 0) {
				this.SetJoystickValid(false);

				return;
			}

			if (MmFunctions.joyGetPosEx(0, ref this._infoex) != 0) {
				this.SetJoystickValid(false);

				return;
			}

			bool update_x = false;

			// With wXmin 0 and wXmax 65535 the half-range is 32767, so a raw 32767 gives 0 and a
			// raw 0 gives -32767.
			int x = (int)this._infoex.dwXpos - (int)(this._caps.wXmax - this._caps.wXmin) / 2;
			if (this._X != x) {
				this._X = x;

				update_x = true;
			}


			bool update_y = false;

			int y = (int)this._infoex.dwYpos - (int)(this._caps.wYmax - this._caps.wYmin) / 2;
			//逆にする
			y = -y;

			if (this._Y != y) {
				this._Y = y;

				update_y = true;
			}


			bool update_z = false;

			int z = (int)this._infoex.dwZpos - (int)(this._caps.wZmax - this._caps.wZmin) / 2;
			//逆にする
			z = -z;

			if (this._Z != z) {
				this._Z = z;

				update_z = true;
			}

			// Validity is set before the axis events, so their handlers already see
			// IsJoystickValid as true.
			this.SetJoystickValid(true);

			try {
				if (update_x && this.JoystickXChanged != null) this.JoystickXChanged(this, new ChangeIntEventArgs(this._X));
				if (update_y && this.JoystickYChanged != null) this.JoystickYChanged(this, new ChangeIntEventArgs(this._Y));
				if (update_z && this.JoystickZChanged != null) this.JoystickZChanged(this, new ChangeIntEventArgs(this._Z));
			}
			catch { }

			return;
		}
	}
}
