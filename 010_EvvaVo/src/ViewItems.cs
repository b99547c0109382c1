/*
 * Event-argument classes that pass one or a few values from a change notification to its handlers.
 * Each constructor copies its arguments into public fields. Handlers read these fields directly,
 * and because the fields are not read-only, any handler can also change them.
 */
using System;
using System.Windows.Forms;

namespace EvvaVo
{
	public class ChangeMotionBlockEventArgs : System.EventArgs 
	{ 
		public PlcMotionBlockReason mbReason;

		public ChangeMotionBlockEventArgs(PlcMotionBlockReason mbReason)
		{
			this.mbReason = mbReason;
		}
	}

	public class ChangeBoolEventArgs : System.EventArgs 
	{ 
		public bool value;

		public ChangeBoolEventArgs(bool value)
		{
			this.value = value;
		}
	}
	public class ChangeIntEventArgs : System.EventArgs 
	{ 
		public int value;

		public ChangeIntEventArgs(int value)
		{
			this.value = value;
		}
	}

	public class ChangeDrivesStateEventArgs : System.EventArgs 
	{ 
		public NcDrivesStates drState;

		public ChangeDrivesStateEventArgs(NcDrivesStates drState)
		{
			this.drState = drState;
		}
	}

	public class NcMeasEventArgs : System.EventArgs 
	{ 
		/// <summary>
		/// These fields are public and not read-only, so a handler can change them before later
		/// handlers see the event.
		/// </summary>
		public DiagDataType dataType;

		public DiagMeasureState measState;

		public uint diag_data_size;


		/// <summary>
		/// The parameters come in a different order from the fields: state is first and type is
		/// second. Callers must follow the parameter order.
		/// </summary>
		public NcMeasEventArgs(DiagMeasureState measState, DiagDataType dataType, uint diag_data_size)
		{
			this.dataType = dataType;
			this.measState = measState;
			this.diag_data_size = diag_data_size;
		}
	}

	public class MKeyEventArgs : System.EventArgs
	{
		public byte key_index;
		public byte text_index;
		public byte image_index;
		public KeyStateFlags key_state;
		public int version;

		/// <summary>
		/// All five values are stored unchanged; the version number is whatever the caller passes
		/// in.
		/// </summary>
		public MKeyEventArgs(byte key_index, byte text_index, byte image_index, KeyStateFlags key_state, int version)
		{
			this.key_index = key_index;
			this.text_index = text_index;
			this.image_index = image_index;
			this.key_state = key_state;
			this.version = version;
		}
	}
}
