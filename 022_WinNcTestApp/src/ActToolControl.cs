/*
 * Shows the active tool of the current NC channel in one docked label, split into a data step and
 * a display step. NcDataUpdate asks the server for the channel's tool parameters and builds a
 * text. When the connection, channel or query is unavailable, it falls back to a fixed no-tool
 * message instead. It sets _data_changed only when the text really differs. GuiUpdate copies the
 * stored text into the label and clears the flag, and both methods change the shared fields only
 * between LockGui and UnlockGui.
 */
using System.Collections.Generic;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class ActToolControl : AbstractNcChanControl
    {
        protected string _text;
        protected const string _no_tool_string = "Нет активного инструмента";
        public ActToolControl()
        {
            InitializeComponent();
            _text = _no_tool_string;
        }

        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // The label is a separate child control, so it gets the new font explicitly;
                // otherwise it would keep drawing with the old one.
                label1.Font = value;
                ReallocateControls();
            }
        }

        public override void NcDataUpdate()
        {
            ToolParam_t tool;
            bool flag = false;

            if ( _server == null ||
                 _server.NcFunctions == null ||
                 _activeChannel == null ||
                 _activeChannel.Stack == null ||
                 _server.ConnectState != ConnectStates.Connected ) {
                LockGui();
                if ( _text != _no_tool_string ) {
                    _text = _no_tool_string;
                    _data_changed = true;
                }
                UnlockGui();
                return;
            }

            // A failed call and a successful call reporting no active tool (flag false) are
            // handled the same way: the no-tool text is shown.
            if ( _server.NcFunctions.GetChannelToolParams( _activeChannel.Number,
                                                           out flag,
                                                           out tool ) != ErrorCodes.NoError ||
                 flag == false ) {
                LockGui();
                if ( _text != _no_tool_string ) {
                    _text = _no_tool_string;
                    _data_changed = true;
                }
                UnlockGui();
                return;
            }

            // For example, tool_number 12 with ToolName "T12" gives "Акт. инстр. 12, T12".
            string tmp = string.Format( "Акт. инстр. {0}, {1}", tool.tool_number.ToString(), tool.ToolName );

            LockGui();

            if ( _text != tmp ) {
                _text = tmp;
                _data_changed = true;
            }

            UnlockGui();

        }

        public override void GuiUpdate()
        {
            LockGui();

            TextControlUtilities.SetText( label1, _text );

            _data_changed = false;
            UnlockGui();
        }
    }
}
