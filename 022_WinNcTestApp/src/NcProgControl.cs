/*
 * Lets the user pick an NC program in the file tree, then select, start or stop it on the active
 * channel. NcDataUpdate works out from the tree selection and _activeChannel which of the three
 * buttons should be enabled. GuiUpdate applies those flags. The click handlers repeat their own
 * checks on the server, its functions, the channel and the selection before calling the server.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class NcProgControl : EvvaVo.AbstractNcChanControl
    {
        protected bool _prog_select_en;
        protected bool _start_en;
        protected bool _stop_en;

        public NcProgControl()
        {
            _prog_select_en = false;
            _start_en = false;
            _stop_en = false;

            InitializeComponent();
            button_start.ForeColor = System.Drawing.Color.DarkGreen;
            button_stop.ForeColor = System.Drawing.Color.DarkRed;
        }
        public EvvaVo.FileData SelectedFileData {
            get { return ncFileTreeControl1.SelectedFileData; }
        }
        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;

            int hbase = 20;

            int ituner = 0;
            int jtuner = 0;
            // Example with width 301: the select and start buttons each get 100 pixels and the
            // stop button gets the remaining 101. The file tree fills everything below y=20.
            button_prog_select.SetBounds(jtuner, ituner, width / 3, hbase);
            jtuner += width / 3;
            button_start.SetBounds(jtuner, ituner, width / 3, hbase);
            jtuner += width / 3;
            button_stop.SetBounds(jtuner, ituner, width - jtuner, hbase);
            ituner += hbase;
            jtuner = 0;
            ncFileTreeControl1.SetBounds(jtuner, ituner, width, height - ituner);
                        
        }
        /// <summary>
        /// Nothing is fetched from the server here. Select needs a selected file that is not a
        /// directory, while start and stop need only an active channel.
        /// </summary>
        public override void NcDataUpdate()
        {
            if(ncFileTreeControl1.SelectedFileData!=null)
            {
               if( ncFileTreeControl1.SelectedFileData.IsDirectory)
               {
                   _prog_select_en = false;
               }
               else
               {
                   _prog_select_en = true;
               }

            }
            else
            {
                _prog_select_en = false;
            }

            if(_activeChannel==null)
            {
                _start_en = false;
                _stop_en = false;
            }
            else
            {
                _start_en = true;
                _stop_en = true;
            }
            
        }
        public override void GuiUpdate()
        {
            EvvaVo.TextControlUtilities.SetEnabled(button_prog_select, _prog_select_en);
            EvvaVo.TextControlUtilities.SetEnabled(button_start, _start_en);
            EvvaVo.TextControlUtilities.SetEnabled(button_stop, _stop_en);
        }
        /// <summary>
        /// Each failed precondition returns silently, and the channel must also be in the Ready
        /// state.
        /// </summary>
        private void button_prog_select_Click(object sender, EventArgs e)
        {
            ChannelModes ch_mode;
            if (_server == null) return;
            if (_server.NcFunctions == null) return;

            if (ncFileTreeControl1.SelectedFileData == null) return;
            if (ncFileTreeControl1.SelectedFileData.IsDirectory) return;

            if (_activeChannel == null) return;

            ch_mode = _activeChannel.Mode;

            if (_activeChannel.State != ChannelStates.Ready)
                return;

            // Inactive and Step channels are switched to Jog first, with 2000 passed as the second
            // argument. Jog, MDI and any other mode are left unchanged.
            switch (ch_mode)
            {
                case ChannelModes.Inactive:
                case ChannelModes.Step:
                    _activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Jog, 2000);
                    break;
                case ChannelModes.Jog://ok
                    break;
                case ChannelModes.MDI:
                    break;
            }

            // Selects the program by channel number and the selected file's name; the method ends
            // either way, so the error code changes nothing here.
            if (_server.NcFunctions.ProgramSelect(_activeChannel.Number, ncFileTreeControl1.SelectedFileData.FileName) != ErrorCodes.NoError)
                return;
        }

        private void button_start_Click(object sender, EventArgs e)
        {
            // Start and stop send only the active channel number, and their results are not
            // checked.
            if(_server!=null)
                if(_server.NcFunctions !=null)
                    if(_activeChannel!=null)
                        _server.NcFunctions.ProcessStart(_activeChannel.Number);
        }

        private void button_stop_Click(object sender, EventArgs e)
        {
            if (_server != null)
                if (_server.NcFunctions != null)
                    if (_activeChannel != null)
                        _server.NcFunctions.ProcessStop(_activeChannel.Number);
        }
    }
}
