/*
 * Debugging panel for sending sample MDI commands to one channel. A row of five buttons picks a
 * command set through HandleSet. Set 1 shows one large MDI editor holding a looping motion
 * program; sets 2 to 5 hide it and show four editors, each preloaded with one command.
 * InternalSetChannel passes the channel to every MDI editor and to the spindle button strip, while
 * initialisation and teardown are forwarded only to the spindle strip. ReallocateControls stacks
 * the button row, the MDI string control and the editors, and puts the spindle strip at the
 * bottom.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Контрол отладочного ввода MDI-команд канала.
    /// </summary>
    public class LabDebugChanMdiControl : AbstractChanControlLab
    {
        private System.ComponentModel.IContainer components;
        protected ChanMdiControl ChanMdiControl1;
        protected ChanMdiControl ChanMdiControl2;
        protected ChanMdiControl ChanMdiControl3;
        protected ChanMdiControl ChanMdiControl4;
        protected ChanMdiControl ChanMdiControl5;
        protected ChanMdiStringControl chanMdiStringControlLab1;
        protected LabButtonsControl labButtonsControl;

        private LabChanSpControl labChanSpControl1;


        public LabDebugChanMdiControl()
        {
            InitializeComponent();

            // Count is set again before ControlsArr is indexed, because the labels below need
            // entries 0 to 4.
            this.labButtonsControl.Count = 5;
            this.labButtonsControl.ControlsArr[0].Text = "Ml";
            this.labButtonsControl.ControlsArr[1].Text = "G01";
            this.labButtonsControl.ControlsArr[2].Text = "Sp1";
            this.labButtonsControl.ControlsArr[3].Text = "Sp2";
            this.labButtonsControl.ControlsArr[4].Text = "S<>Ax";

            //Simple tab order control.
            int tab_index = 0;
            AbstractChanControlLab c = null;
            // Tab indices follow the order of the Controls collection, which is the order of
            // Controls.Add in InitializeComponent. The spindle strip gets 0, the button row 1, the
            // string control 2 and the five editors 3 to 7, replacing the designer values.
            foreach (Control ctl in this.Controls)
            {
                ctl.TabIndex = tab_index;
                tab_index++;
                // Each child that is a channel control starts with no channel until
                // InternalSetChannel supplies one.
                c = ctl as AbstractChanControlLab;
                AbstractBaseControlLab bctl = ctl as AbstractBaseControlLab; //базовый класс для наших контролов
                if (c != null)
                     c.ActiveChannel = null;

                if (bctl != null)
                    c.Active = false;

            }
            // Starts in set 1, so the large editor with the looping program is shown first.
            HandleSet(1);
        }

        /// <summary>
        /// Обработка завершения работы контрола.
        /// </summary>
        /// <param name="disposing">
        /// true, если нужно освободить управляемые ресурсы.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициаилизация компонентов контрола.
        /// </summary>
        protected void InitializeComponent()
        {
            this.ChanMdiControl1 = new WinNcTestApp.ChanMdiControl();
            this.ChanMdiControl2 = new WinNcTestApp.ChanMdiControl();
            this.ChanMdiControl3 = new WinNcTestApp.ChanMdiControl();
            this.ChanMdiControl4 = new WinNcTestApp.ChanMdiControl();
            this.ChanMdiControl5 = new WinNcTestApp.ChanMdiControl();
            this.chanMdiStringControlLab1 = new WinNcTestApp.ChanMdiStringControl();
            this.labButtonsControl = new WinNcTestApp.LabButtonsControl();
            this.labChanSpControl1 = new WinNcTestApp.LabChanSpControl();
            this.SuspendLayout();
            // 
            // ChanMdiControl1
            // 
            this.ChanMdiControl1.ActiveChannel = null;
            this.ChanMdiControl1.Location = new System.Drawing.Point(0, 0);
            this.ChanMdiControl1.MdiString = "";
            this.ChanMdiControl1.Name = "ChanMdiControl1";
            this.ChanMdiControl1.Size = new System.Drawing.Size(307, 152);
            this.ChanMdiControl1.TabIndex = 2;
            // 
            // ChanMdiControl2
            // 
            this.ChanMdiControl2.ActiveChannel = null;
            this.ChanMdiControl2.Location = new System.Drawing.Point(0, 0);
            this.ChanMdiControl2.MdiString = "";
            this.ChanMdiControl2.Name = "ChanMdiControl2";
            this.ChanMdiControl2.Size = new System.Drawing.Size(307, 152);
            this.ChanMdiControl2.TabIndex = 3;
            // 
            // ChanMdiControl3
            // 
            this.ChanMdiControl3.ActiveChannel = null;
            this.ChanMdiControl3.Location = new System.Drawing.Point(0, 0);
            this.ChanMdiControl3.MdiString = "";
            this.ChanMdiControl3.Name = "ChanMdiControl3";
            this.ChanMdiControl3.Size = new System.Drawing.Size(307, 152);
            this.ChanMdiControl3.TabIndex = 4;
            // 
            // ChanMdiControl4
            // 
            this.ChanMdiControl4.ActiveChannel = null;
            this.ChanMdiControl4.Location = new System.Drawing.Point(0, 0);
            this.ChanMdiControl4.MdiString = "";
            this.ChanMdiControl4.Name = "ChanMdiControl4";
            this.ChanMdiControl4.Size = new System.Drawing.Size(307, 152);
            this.ChanMdiControl4.TabIndex = 5;
            // 
            // ChanMdiControl5
            // 
            this.ChanMdiControl5.ActiveChannel = null;
            this.ChanMdiControl5.Location = new System.Drawing.Point(0, 0);
            this.ChanMdiControl5.MdiString = "";
            this.ChanMdiControl5.Name = "ChanMdiControl4";
            this.ChanMdiControl5.Size = new System.Drawing.Size(307, 152);
            this.ChanMdiControl5.TabIndex = 6;
            // 
            // chanMdiStringControlLab1
            // 
            this.chanMdiStringControlLab1.ActiveChannel = null;
            this.chanMdiStringControlLab1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.chanMdiStringControlLab1.Location = new System.Drawing.Point(0, 0);
            this.chanMdiStringControlLab1.Margin = new System.Windows.Forms.Padding(0);
            this.chanMdiStringControlLab1.Name = "chanMdiStringControlLab1";
            this.chanMdiStringControlLab1.Size = new System.Drawing.Size(160, 58);
            this.chanMdiStringControlLab1.TabIndex = 1;
            // 
            // labButtonsControl
            // 
            this.labButtonsControl.Count = 5;
            this.labButtonsControl.FillLastItem = false;
            this.labButtonsControl.Location = new System.Drawing.Point(0, 0);
            this.labButtonsControl.Name = "labButtonsControl";
            this.labButtonsControl.Size = new System.Drawing.Size(403, 254);
            this.labButtonsControl.TabIndex = 0;
            this.labButtonsControl.Vert = false;
            this.labButtonsControl.ControlClickNum += new System.EventHandler<WinNcTestApp.ControlClickData<System.Windows.Forms.Button>>(this.labButtonsControl_ControlClickNum);
            // 
            // labChanSpControl1
            // 
            this.labChanSpControl1.Location = new System.Drawing.Point(83, 417);
            this.labChanSpControl1.Name = "labChanSpControl1";
            this.labChanSpControl1.Size = new System.Drawing.Size(300, 80);
            this.labChanSpControl1.TabIndex = 6;
            // 
            // LabDebugChanMdiControl
            // 
            this.Controls.Add(this.labChanSpControl1);
            this.Controls.Add(this.labButtonsControl);
            this.Controls.Add(this.chanMdiStringControlLab1);
            this.Controls.Add(this.ChanMdiControl1);
            this.Controls.Add(this.ChanMdiControl2);
            this.Controls.Add(this.ChanMdiControl3);
            this.Controls.Add(this.ChanMdiControl4);
            this.Controls.Add(this.ChanMdiControl5);
            this.Name = "LabDebugChanMdiControl";
            this.Size = new System.Drawing.Size(454, 513);
            this.ResumeLayout(false);

        }



        #region Рекций на события контрола
        private void labButtonsControl_ControlClickNum(object sender, ControlClickData<Button> e)
        {
            // The clicked button's number goes straight to HandleSet; a number outside 1 to 5
            // reaches the default case and changes nothing.
            HandleSet(e.controlNum);

        }


        /// <summary>
        /// Only one group of editors is visible at a time: ChanMdiControl1 covers the same area as
        /// ChanMdiControl2 to 5, so the unused group is both hidden and disabled.
        /// </summary>
        private void HandleSet(int set_num)
        {
            string m3 = "";
            string m5 = "";
            string m4 = "";
            string m66 = "";

            // The lines are joined with CRLF, so the editor receives a multi-line program. The
            // goto jumps back to label1 to repeat the moves between X0 Y0 and X10 Y10, the first
            // pair at F200 and the second at F2000.
            string lib_cycle = "";
            lib_cycle += "N10 G00 G90 X0 Y0";
            lib_cycle += "\r\n";
            lib_cycle += "label1:";
            lib_cycle += "\r\n";
            lib_cycle += "N20 G01 X10 Y10 F200";
            lib_cycle += "\r\n";
            lib_cycle += "N30 G01 X0 Y0";
            lib_cycle += "\r\n";
            lib_cycle += "N40 G01 X10 Y10 F2000";
            lib_cycle += "\r\n";
            lib_cycle += "N50 G01 X0 Y0";
            lib_cycle += "\r\n";
            lib_cycle += "goto label1;";
            lib_cycle += "\r\n";
            lib_cycle += "N60 M30";

            // Set 1 fills only the large editor and returns. Sets 2 to 5 only choose four strings;
            // the shared code after the switch shows the small editors and fills them.
            switch (set_num)
            {
                case 1: //Пример интерполяции
                    this.ChanMdiControl1.MdiString = lib_cycle;
                    this.ChanMdiControl1.Enabled = true;
                    this.ChanMdiControl1.Visible = true;
                    this.ChanMdiControl2.Enabled = false;
                    this.ChanMdiControl2.Visible = false;
                    this.ChanMdiControl3.Enabled = false;
                    this.ChanMdiControl3.Visible = false;
                    this.ChanMdiControl4.Enabled = false;
                    this.ChanMdiControl4.Visible = false;
                    this.ChanMdiControl5.Enabled = false;
                    this.ChanMdiControl5.Visible = false;

                    // Returns early, so the hidden small editors keep whatever strings they last
                    // held.
                    return;

                case 2: //Пример подачи хода
                    m3 = "G01 X10 F1000";
                    m4 = "G01 X0 Y0 F10";
                    m66 = "G01 X10 Y10 F100";

                    m5 = "G01 X0 F1000";
                    break;

                case 3: //Пример управления шпинделем
                    m3 = "M3 S600";
                    m5 = "M5";
                    m4 = "M4 S600";
                    m66 = "M66 T3 X10";
                    break;

                case 4: //Пример кинямической точности
                    m3 = "M203 S2=60";
                    m5 = "M205";
                    m4 = "M204 S2=60";
                    m66 = "M203 S2=600";
                    break;

                case 5: //Пример shem
                    m3 = "M902 H1=1";
                    m5 = "M903 H1=1";
                    m4 = "M902 H1=2";
                    m66 = "M903 H1=2";
                    break;

                default:
                    return;
            }

            this.ChanMdiControl1.Enabled = false;
            this.ChanMdiControl1.Visible = false;
            this.ChanMdiControl2.Enabled = true;
            this.ChanMdiControl2.Visible = true;
            this.ChanMdiControl3.Enabled = true;
            this.ChanMdiControl3.Visible = true;
            this.ChanMdiControl4.Enabled = true;
            this.ChanMdiControl4.Visible = true;
            this.ChanMdiControl5.Enabled = true;
            this.ChanMdiControl5.Visible = true;

            // Editors fill top to bottom in the order m3, m5, m4, m66; in set 3 this reads start
            // clockwise, stop, start counter-clockwise, then the M66 line.
            this.ChanMdiControl2.MdiString = m3;
            this.ChanMdiControl3.MdiString = m5;
            this.ChanMdiControl4.MdiString = m4;
            this.ChanMdiControl5.MdiString = m66;


        }
        #endregion
        
        /// <summary>
        /// Размещение компонентов управления.
        /// Все расчеты выполняются в системе координат контрола.
        /// </summary>
        protected override void ReallocateControls()
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;

            int button_height_big = 20;
            // Three 20-pixel rows are reserved: two at the top and one for the spindle strip. With
            // a client height of 500, the small height is (500 - 60) / 4 = 110, the editors start
            // at y 40, 150, 260 and 370, and the spindle strip gets the last 20 pixels from y 480.
            // With 513, the small height is 113 and the strip gets 21, absorbing the remainder.
            int button_height_small = (height - 3 * button_height_big) / 4;

            int y_pos = 0;
            int x_pos = 0;

            labButtonsControl.SetBounds(x_pos, y_pos, width, button_height_big);
            y_pos += button_height_big;
            chanMdiStringControlLab1.SetBounds(x_pos, y_pos, width, button_height_big);
            y_pos += button_height_big;
            // ChanMdiControl1 spans the same area as the four small editors together, which is why
            // HandleSet shows only one of the two groups.
            ChanMdiControl1.SetBounds(x_pos, y_pos, width, height - 3*button_height_big);

            ChanMdiControl2.SetBounds(x_pos, y_pos, width, button_height_small);
            y_pos += button_height_small;
            ChanMdiControl3.SetBounds(x_pos, y_pos, width, button_height_small);
            y_pos += button_height_small;
            ChanMdiControl4.SetBounds(x_pos, y_pos, width, button_height_small);
            y_pos += button_height_small;
            ChanMdiControl5.SetBounds(x_pos, y_pos, width, button_height_small);
            y_pos += button_height_small;
            labChanSpControl1.SetBounds(x_pos, y_pos, width, height-y_pos);
     
        }

        //---------------------------------------------------------------------
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            // Every channel-bound child receives the same channel; the button row is not given
            // one.
            this._activeChannel = channel;
            this.chanMdiStringControlLab1.ActiveChannel = channel;
            this.ChanMdiControl1.ActiveChannel = channel;
            this.ChanMdiControl2.ActiveChannel = channel;
            this.ChanMdiControl3.ActiveChannel = channel;
            this.ChanMdiControl4.ActiveChannel = channel;
            this.ChanMdiControl5.ActiveChannel = channel;
            

            this.labChanSpControl1.ActiveChannel = channel;
        }

        //---------------------------------------------------------------------
        protected override ErrorCodes InternalInitControl()
        {

            // Only the spindle strip receives the server and active flag here; the MDI children
            // are handled through ActiveChannel alone.
            this.labChanSpControl1.InitControl(_Server, _IsActive);

            return 0;
        }
        //---------------------------------------------------------------------
        protected override void InternalDestroyControl()
        {
            // Mirrors InternalInitControl: the spindle strip is the only child torn down.
            this.labChanSpControl1.DestroyControl();
        }
    }
}
