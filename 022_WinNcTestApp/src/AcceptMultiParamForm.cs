/*
 * Shows a modal dialog that previews a set of drive parameters before they are applied. The
 * constructor stores the main parameter grid and the list, then builds two buttons and a second
 * grid. On Load, InitControls sizes the form to the main grid, copies its cells into the read-only
 * preview, and overwrites and highlights the cells the list changes. ReallocateControls runs on
 * every resize and keeps the buttons in a 20-pixel strip above the preview.
 */
using EvvaVo;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace WinNcTestApp
{
    /// <summary>
    /// Диалог применения многопараметрических комманд
    /// </summary>
    public class AcceptMultiParamForm : Form
    {
        /// <summary>
        /// Компонент вновь создаваемой формы
        /// </summary>
        protected System.ComponentModel.IContainer components;
        /// <summary>
        /// Кнопка применения
        /// </summary>
        protected System.Windows.Forms.Button button_accept;
        /// <summary>
        /// Кнопка отклонения
        /// </summary>
        protected System.Windows.Forms.Button button_decline;
        /// <summary>
        /// Визуализация выбранных параметров
        /// </summary>
        protected LabMultiParamControl multiDriveParamControl1;
        /// <summary>
        /// Экранный контрол основного списка
        /// </summary>
        protected LabMultiParamControl _mainControl;
        /// <summary>
        /// Список применяемых параметров
        /// </summary>
        protected List<DriveParamData> _param_list;
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="mainControl">Экранный контрол основного списка</param>
        /// <param name="param_list">Список применяемых параметров</param>
        public AcceptMultiParamForm(LabMultiParamControl mainControl, List<DriveParamData> param_list)
        {
            // Both fields are set before InitializeComponent and are first read in the Load
            // handler, so the grid and list must be ready before the form is shown.
            _mainControl = mainControl;
            _param_list = param_list;
            InitializeComponent();
        }
        /// <summary>
        /// Обработчик события Form_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcceptMultiParamForm_Load(object sender, System.EventArgs e)
        {
            InitControls();
        }
        /// <summary>
        /// Обработчик события Form_Resize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcceptMultiParamForm_Resize(object sender, System.EventArgs e)
        {
            ReallocateControls();
        }
        /// <summary>
        /// Освобождение ресурсов формы
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the managed components are released here, and only when disposing is true. The
            // base class then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Метод инициализации временных данных вновь создаваемой формы
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.button_accept = new System.Windows.Forms.Button();
            this.button_decline = new System.Windows.Forms.Button();
            this.multiDriveParamControl1 = new LabMultiParamControl();
            this.SuspendLayout();
            // 
            // button_accept
            // 
            this.button_accept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_accept.Location = new Point(1, 0);
            this.button_accept.Name = "button_accept";
            this.button_accept.Size = new Size(370, 23);
            this.button_accept.TabIndex = 0;
            this.button_accept.Text = "Принять";
            this.button_accept.UseVisualStyleBackColor = true;
            // 
            // button_decline
            // 
            this.button_decline.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_decline.Location = new Point(392, 0);
            this.button_decline.Name = "button_decline";
            this.button_decline.Size = new Size(347, 23);
            this.button_decline.TabIndex = 1;
            this.button_decline.Text = "Отклонить";
            this.button_decline.UseVisualStyleBackColor = true;
            // 
            // multiDriveParamControl1
            // 
            this.multiDriveParamControl1.Active = false;
            this.multiDriveParamControl1.BackColor = Color.MediumAquamarine;
            this.multiDriveParamControl1.Location = new Point(1, 29);
            this.multiDriveParamControl1.Name = "multiDriveParamControl1";
            this.multiDriveParamControl1.Size = new Size(774, 418);
            this.multiDriveParamControl1.TabIndex = 3;
            // 
            // AcceptMultiParamForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(777, 459);
            this.Controls.Add(this.multiDriveParamControl1);
            this.Controls.Add(this.button_decline);
            this.Controls.Add(this.button_accept);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AcceptMultiParamForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Подтверждение применения параметров";
            this.Load += new System.EventHandler(this.AcceptMultiParamForm_Load);
            this.Resize += new EventHandler(this.AcceptMultiParamForm_Resize);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Метод инициализации экранных компонент формы
        /// </summary>
        protected virtual void InitControls()
        {
            // The client area becomes the main grid's client area plus a 20-pixel strip, the same
            // height ReallocateControls gives the buttons. For a 774x418 grid this is 774x438.
            int width = _mainControl.ClientSize.Width;
            int height = _mainControl.ClientSize.Height;
            int shift = 20;
            /// Подгонка размеров формы
            Size new_size = new System.Drawing.Size(width, height + shift);
            ClientSize = new_size;
            // The preview is filled only when both grids have the same nonzero number of cells and
            // the list is not empty, because cells are matched by index alone.
            if (_mainControl!=null && _mainControl.TailControl!=null && _mainControl.TailControl.Controls.Count>0 
                && multiDriveParamControl1!=null && multiDriveParamControl1.TailControl!=null && multiDriveParamControl1.TailControl.Controls.Count>0 
                && _mainControl.TailControl.Controls.Count==multiDriveParamControl1.TailControl.Controls.Count
                && _param_list!=null && _param_list.Count>0)
            {
                multiDriveParamControl1.DriveNumber = _mainControl.DriveNumber;
                multiDriveParamControl1.SlaveType = _mainControl.SlaveType;
                multiDriveParamControl1.Active = false;
                LabLabelEditControl cntl1;
                LabLabelEditControl cntl2;
                DriveParamData data = null;
                /// Дублирование контрола
                int nn = 0;
                int ii = _mainControl.TailControl.Controls.Count;
                // The loop copies colors, title and text cell by cell, so the preview starts as a
                // read-only copy of the main grid.
                for (nn = 0; nn < ii; ++nn)
                {
                    cntl1 = multiDriveParamControl1.TailControl.GetControl(nn);
                    cntl2 = _mainControl.TailControl.GetControl(nn);
                    cntl1.BackColor = cntl2.BackColor;
                    cntl1.ForeColor = cntl2.ForeColor;
                    cntl1.ReadOnly = true;
                    cntl1.Title = cntl2.Title;
                    cntl1.Text = cntl2.Text;
                }
                if (_param_list != null && _param_list.Count > 0)
                {
                    nn = 0;
                    foreach (DriveParamData dd in _param_list)
                    {
                        // FindData returns the parameter's cell index in the main grid. If a
                        // parameter can't be found, or its index has no cell in the preview, its
                        // iface is set to None, which changes that entry in the caller's list.
                        if (!_mainControl.FindData(dd, out data, out cntl2, out nn))
                        {
                            dd.iface = IfaceDevTypes.None;
                            continue;
                        }
                        cntl1 = multiDriveParamControl1.TailControl.GetControl(nn);
                        if (cntl1 == null)
                        {
                            dd.iface = IfaceDevTypes.None;
                            continue;
                        }
                        // A matched entry takes the main grid's drive number, and its cell shows
                        // the new value in the BkChanged color.
                        dd.driveNumber = _mainControl.DriveNumber;
                        cntl1.Text = dd.NativeStringValue;
                        cntl1.BackColor = cntl1.BkChanged;
                    }
                }
            }            
        }
        /// <summary>
        /// Метод переустановки размеров компонентов формы
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int cl_width = ClientSize.Width;
            int cl_height = ClientSize.Height;
            int header_height = 20;
            int l_const = 0;
            int t_const = 0;
            // Integer division gives accept half the width, and decline takes the rest. For a
            // width of 777, accept is 388 wide and decline starts at 388 with 389, so rounding
            // loses no pixel.
            button_accept.SetBounds(l_const, t_const, cl_width / 2, header_height, BoundsSpecified.All);
            l_const += cl_width / 2;
            button_decline.SetBounds(l_const, t_const, cl_width - l_const, header_height, BoundsSpecified.All);
            l_const = 0;
            t_const += header_height;
            // The preview fills everything below the button strip. For example, 459 − 20 = 439
            // pixels high.
            multiDriveParamControl1.SetBounds(l_const, t_const, cl_width, cl_height - t_const, BoundsSpecified.All);
            Invalidate();
        }
    }
}
