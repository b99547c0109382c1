/*
 * Polls the NC server for per-channel buffer fill data and shows it as text in a rich text box
 * under an Update check box. NcDataUpdate tracks the connection state, fetches all buffer data and
 * compares it with the last stored copy. Only on a difference does it rebuild _text under the GUI
 * lock. GuiUpdate then copies _text into the text box under the same lock. Unchecking Update
 * freezes the shown text, because polling stops before the fetch.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class NcBuffersControl : EvvaVo.AbstractNcBaseControl
    {
        /// <summary>
        /// Last accepted buffer snapshot; each new reading is compared with it to decide whether
        /// the text must be rebuilt.
        /// </summary>
        protected EvvaVo.NC_Buffers_Info_Data_t _data;
        protected bool _connected;
        /// <summary>
        /// Text built by NcDataUpdate and shown by GuiUpdate; both methods touch it only while
        /// holding the GUI lock.
        /// </summary>
        protected String _text;
        protected bool _update;
        public NcBuffersControl()
        {
            _data = new NC_Buffers_Info_Data_t();
            _connected = false;
            _update = false;
            InitializeComponent();
            // Polling starts enabled, and from here on _update follows the check box through the
            // CheckedChanged handler.
            checkBox_update.Checked = true;
            _update = checkBox_update.Checked;
        }

        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;

            int hbase = 20;

            int ituner = 0;
            int jtuner = 0;
            // Example for a 351x288 client area: the check box gets 351x20 at the top and the text
            // box starts at y=20 with size 351x268.
            checkBox_update.SetBounds(jtuner, ituner, width, hbase);
            ituner += hbase;
            richTextBox1.SetBounds(jtuner, ituner, width, height - ituner);
        }

        public override void NcDataUpdate()
        {
            EvvaVo.NC_Buffers_Info_Data_t loc_data;
            bool b;

            // Each branch changes _connected and raises _data_changed only on a transition, so
            // repeated polls in the same state leave _data_changed untouched here.
            if (_server == null)
            {
                if (_connected)
                {
                    _connected = false;
                    _data_changed = true;
                }
            }
            else
            {
                if (_server.NcFunctions == null)
                {
                    if (_connected)
                    {
                        _connected = false;
                        _data_changed = true;
                    }
                }
                else if (_server.ConnectState != ConnectStates.Connected)
                {
                    if (_connected)
                    {
                        _connected = false;
                        _data_changed = true;
                    }
                }
                else
                {
                    if (!_connected)
                    {
                        _connected = true;
                        _data_changed = true;
                        // On reconnect the stored snapshot is reset, so the first reading is
                        // compared against a fresh default rather than the values from the
                        // previous session.
                        _data= new NC_Buffers_Info_Data_t();
                    }
                }
            }

            if (!_connected)
            {
                return;
            }

            // With Update unchecked, polling stops here and the text keeps its last built content.
            if (!_update)
            {
                return;
            }

            loc_data = new NC_Buffers_Info_Data_t();

            try
            {
                // An error code or an exception leaves both the stored snapshot and the text as
                // they were.
                if (_server.NcFunctions.GetAllBuffersData(out loc_data) != ErrorCodes.NoError)
                {
                    return;
                }
            }
            catch
            {
                return;
            }


            // A failed comparison also abandons the update; on success, b is true when the two
            // snapshots differ.
            if (MarshalHelper.CompareStruct<NC_Buffers_Info_Data_t>(_data, loc_data, out b) != ErrorCodes.NoError)
            {
                return;
            }
            if (!b)
            {
                //data are the same
                return;
            }

            _data_changed = true;

            // The lock makes the new snapshot and its text change together, so GuiUpdate, which
            // takes the same lock, never shows text for an older snapshot.
            LockGui();
            _data = loc_data;

            _text = "";

            try
            {
                // Exactly eight channels are scanned, and those with is_chan_enabled equal to 0
                // add nothing. Each enabled channel adds a header line plus seven buffer lines. No
                // line break is added after index 7.
                for (int i = 0;i< 8; i++)
                {
                    if (_data.channels[i].is_chan_enabled == 0) continue;
                    string loc_text = String.Format("Ch {0} ", i + 1);
                    loc_text += "\r\n";
                    loc_text += "  Prepro (lines) ";
                    loc_text += GetBufferText(_data.channels[i].prepro);
                    loc_text += "\r\n";
                    loc_text += "  ISO (ipd) ";
                    loc_text += GetBufferText(_data.channels[i].interpr);
                    loc_text += "\r\n";
                    loc_text += "  Trans (cmd) ";
                    loc_text += GetBufferText(_data.channels[i].trans);
                    loc_text += "\r\n";
                    loc_text += "  Interpol (mcmd) ";
                    loc_text += GetBufferText(_data.channels[i].interpol);
                    loc_text += "\r\n";
                    loc_text += "  Driver in (mcmd) ";
                    loc_text += GetBufferText(_data.channels[i].driver_in);
                    loc_text += "\r\n";
                    loc_text += "  Driver out (mcmd) ";
                    loc_text += GetBufferText(_data.channels[i].driver_out);
                    loc_text += "\r\n";
                    loc_text += "  Feedback ";
                    loc_text += GetBufferText(_data.channels[i].feedback);
                    if (i != 7)
                    {
                        loc_text += "\r\n";
                    }
                    _text += loc_text;
                }
            }
            catch
            {
                // If building fails part way, the text is emptied and the lock is released before
                // returning; _data still holds the new snapshot.
                _text = "";
                UnlockGui();
                return;
            }
            UnlockGui();
        }

        public override void GuiUpdate()
        {
            LockGui();
            // Clearing _data_changed marks the pending content as taken; while disconnected, the
            // text box keeps whatever it last showed.
            _data_changed = false;

            if (!_connected)
            {
                UnlockGui();
                return;
            }

            EvvaVo.TextControlUtilities.SetText(richTextBox1, _text);

            UnlockGui();
        }

        /// <summary>
        /// Prints PE and PB with + for a nonzero flag and - for zero, then the fill level. Example:
        /// isPipeEmpty 0, isPipeBusy 1, data_size 30 and buf_size 120 give "PE- PB+ 30/120
        /// (25.0%)".
        /// </summary>
        protected virtual string GetBufferText(Buffer_Info_Data_t data)
        {
            string text = "";
            if (data.isPipeEmpty == 0)
                text += "PE- ";
            else
                text += "PE+ ";

            if (data.isPipeBusy == 0)
                text += "PB- ";
            else
                text += "PB+ ";

            // A zero buffer size returns only the flags, so the percentage below never divides by
            // zero.
            if (data.buf_size == 0)
                return text;

            text += data.data_size + "/" + data.buf_size;

            double buf_percent = ((double)data.data_size * 100) / data.buf_size;

            text += " (" + buf_percent.ToString("F1") + "%)";

            return text;
        }
        private void checkBox_update_CheckedChanged(object sender, EventArgs e)
        {
            _update = checkBox_update.Checked;
        }
    }
}
