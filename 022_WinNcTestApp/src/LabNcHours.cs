using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using EvvaVo;


namespace WinNcTestApp
{
    /// <summary>
    /// Контрол для отображения данных объекта OutNcHoursData
    /// в корневом элементе NC.
    /// </summary>
    public class LabNcHours : AbstractBaseControlLab
    {
        #region Закрытые поля

        /// <summary>
        /// Кэшированные значения наработки.
        /// </summary>
        protected OutNcHoursData _data;
        /// <summary>
        /// Дерево с наработками (контроллер и каналы).
        /// </summary>
        protected TreeView treeView1;

		private IContainer components;

		protected Timer timer1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem обнулитьСчётчикиToolStripMenuItem;
        protected bool external_clocking;


        #endregion


        /// <summary>
        /// Конструктор контрола.
        /// </summary>
        public LabNcHours()
		{
            // Обязательный вызов для поддержки конструктора контрола перед любой инициализацией
            InitializeComponent();

            // This keeps _data non-null before the first read. GetNcHours replaces it through its
            // out parameter on every call.
            _data=new OutNcHoursData();
		}


		#region Компонент конструктора
		
		/// <summary>
		/// Restore resources of this control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The timer and the context menu belong to components, so disposing it also stops the
			// timer.
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Метод поддержки конструктора контрола: инициализация указанных
        /// свойств.
        /// - сontrol's position and size;
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.обнулитьСчётчикиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.BackColor = System.Drawing.SystemColors.Control;
			this.treeView1.Location = new System.Drawing.Point(127, 89);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(132, 136);
			this.treeView1.TabIndex = 0;
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.обнулитьСчётчикиToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(175, 48);
			this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
			// 
			// обнулитьСчётчикиToolStripMenuItem
			// 
			this.обнулитьСчётчикиToolStripMenuItem.Name = "обнулитьСчётчикиToolStripMenuItem";
			this.обнулитьСчётчикиToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.обнулитьСчётчикиToolStripMenuItem.Text = "Обнулить счётчики";
			// 
			// LabNcHours
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Name = "LabNcHours";
			this.Size = new System.Drawing.Size(259, 225);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		
		#endregion


        /// <summary>
        /// Метод устанавливает расположения дочерних контролов
        /// согласно размерам контрола.
        /// Called by OnLayout.
        /// </summary>
        protected override void ReallocateControls()
        {
            // get the client sizes
            Int32 cl_width = this.ClientSize.Width;
            Int32 cl_height = this.ClientSize.Height;
            // local variables
            Int32 y_location = 0;
            Int32 x_location = 0;
            // The tree fills the client area from the origin, so tree coordinates equal control
            // coordinates. The context menu placement in treeView1_MouseDown relies on this.
            treeView1.SetBounds(x_location, y_location, cl_width, cl_height,
                BoundsSpecified.All);
        }

        /// <summary>
        /// Cобытие таймера. Запрашиваем актуальные данные, 
        /// отображаемые в контроле.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer keeps firing in external mode, and each tick simply returns. Refreshes
            // then come only from ExternalClock.
            if(external_clocking)
            {// интерфейс "внешнего тактования", запрос выставляется
                // функцией ExternalClock
                return;
            }
            UpdateHours();
        }



		#region Интерфейс контрола


        /// <summary>
        /// Устанавливает источник тика.
        /// </summary>
        /// <value>value==true - внешнее тактирование.</value>
        public bool ExternalClocking
        {
            get { return external_clocking; }
            set { external_clocking = value; }
        }


        /// <summary>
        /// Интерфейсная функция "внешнего тактирования".
        /// Перед вызовом этой функции необходимо установить 
        /// "ExternalClocking' в true.
        /// </summary>
        public virtual void ExternalClock()
        {
            // ExternalClock is ignored unless external clocking is set, so only one source drives
            // refreshes at a time.
            if(!external_clocking)
            {// без установки 'ExternalClocking' = true 
                // обновления по запросу этой функции не работают
                return;
            }//if(!external_clock)

            UpdateHours();
        }



        /// <summary>
        /// Обновление информации о наработках.
        /// В синхронизированном потоке неэффективно,
        /// лучше использовать асинхронную функцию.
        /// </summary>
        public virtual void UpdateHours()
        {
            try
            {
                // Off the UI thread, the refresh is queued with BeginInvoke and this call returns
                // without waiting. An exception from either path is discarded, so a failed refresh
                // leaves the previous tree on screen.
                if(InvokeRequired)
                {// асинхронное с учётом блокировки на диалоге
                    DlgVoid d = new DlgVoid(this.InternalUpdateHours);
		            BeginInvoke(d, (object[])null);
                }
                else
                {
                    InternalUpdateHours();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обновление информации о наработках.
        /// </summary>
        protected virtual void InternalUpdateHours()
        {
            // Without a connected server the tree keeps its last values and only the reset menu is
            // disabled. The timer starts ticking in InitializeComponent, possibly before _Server
            // is set, so this guard also covers that case.
            if(_Server == null || _Server.NcFunctions == null  ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                contextMenuStrip1.Enabled=false;
                return;
            }
            // get available data to display - nc hours
            if (_Server.NcFunctions.GetNcHours(out _data) != ErrorCodes.NoError)
                return;
            // The menu is re-enabled only after a successful read. On a read error, neither the
            // menu state nor the tree changes.
            contextMenuStrip1.Enabled=true;

            TreeNode tn0 = null;
            TreeNode tn1;
            TreeNode tn2;
            TreeNode tn3;
            String trstr;

            // запирание перерисовки дерева
            treeView1.BeginUpdate();

            try
            {
                if (treeView1.Nodes.Count <= 0)
                {
                    tn0 = treeView1.Nodes.Add("Hours");
                }
                else
                {
                    // узел системы управления
                    tn0 = treeView1.Nodes[0];
                }

                // заполнение информации о контроллере системы управления
                tn1 = UpdateUnit(_data.nc_hours, tn0, "NC");
                // UpdateUnit returns null when anything inside it throws, so the node is checked
                // before expanding.
                if (tn1 != null)
                {
                    if (!tn1.IsExpanded)
                        tn1.Expand();
                }

                // заполнение информации о каналах
                // число данных о каналах верно только если все доступны
                for (Int32 ic = 0; ic < _data.chan_hours.Count(); ++ic)
                {// проход по всем доступным данным
                    AbstractChannel pch=null;

                    if(_Server.ChanList!=null)
                    {
                        // Channel numbers start at 1, so data index 0 is looked up as channel 1.
                        // An index with no channel is skipped, and its node is neither added nor
                        // refreshed.
                        pch=_Server.ChanList.Find(ic + 1);
                    }
                    if(pch!=null)
                    {
                        // создание текстового заголовка канала
                        trstr = "Ch " + pch.Number.ToString();
                        // отображение узла дерева для канала
                        tn2 = UpdateUnit(_data.chan_hours[ic], tn0, trstr);
                        if (tn2 != null)
                        {
                            if (!tn2.IsExpanded)
                                tn2.Expand();
                        }
                    }//if(pch!=null)
                }// for(Int32 ic = 0; ic < _data.chan_hours.Length; ic++)

                // заполнение информации о приводах
                for (Int32 id = 0; id < _data.dr_hours.Count(); id++)
                {
                    AbstractDrive pdr = null;
                    // безопасный способ получения объекта в массиве
                    if(_Server.DrivesList!=null)
                    {
                        // Drives are looked up by index, and the title adds one, e.g. index 0
                        // becomes "Dr 1". Missing or disabled drives are skipped.
                        pdr = _Server.DrivesList.GetAt(id);
                    }
                    // проверка проинициализированных
                    if (pdr != null && pdr.IsEnabled)
                    {
                        // создание текстового заголовка привода
                        trstr = "Dr " + (id + 1).ToString();
                        // отображение узла дерева для привода
                        tn3 = UpdateUnit(_data.dr_hours[id], tn0, trstr);
                        if (tn3 != null)
                        {
                            if (!tn3.IsExpanded)
                                tn3.Expand();
                        }
                    }//if(pdr != null && pdr.IsEnabled)
                }//for (Int32 id = 0; id < _data.dr_hours.Length; id++)
                

                // узел системы управления всегда развёрнут
                if (!tn0.IsExpanded)
                    tn0.Expand();
            }
            finally
            {
                // отпирание перерисовки дерева
                treeView1.EndUpdate();
            }
        } // InternalUpdateHours()


        /// <summary>
        /// Отображение информации об агрегатах в дереве.
        /// </summary>
        /// <param name="data">Данные для отображения.</param>
        /// <param name="parentNode">Родительский узел, куда вставляется данный узел.</param>
        /// <param name="unitText">Текст, отображаемый в узле.</param>
        /// <returns>Вновь созданный узел или в случае неудачи null.</returns>
        protected TreeNode UpdateUnit(OutUnitHoursData data, TreeNode parentNode,
            String unitText)
        {
            try
            {
                // узел модуля
                TreeNode tn1;

                String eqstr;
                String str1;

                // The unit text serves as both the key and the shown text. Under this node the
                // children are keyed "sum", "cur", "act" and "cnt".
                tn1 = LabTreeViewUtilities.SetTreeNodeText(parentNode, unitText, unitText);

                eqstr = "sum " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(data.SumWorkTime);
                LabTreeViewUtilities.SetTreeNodeText(tn1, "sum", eqstr);

                eqstr = "cur " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(data.CurWorkTime);
                LabTreeViewUtilities.SetTreeNodeText( tn1,"cur", eqstr);

                // When last_act_time is zero, both dates print as dashes, giving "1on ---, act
                // ---".
                if (data.last_act_time == 0)
                    str1 = "1on ---";
                else
                    str1 = "1on " + PcNcFormatUtilities.GetStringDataTime(data.FirstActDateTime);

                if (data.last_act_time == 0)
                    eqstr = str1 + ", act ---";
                else
                    eqstr = str1 + ", act " + PcNcFormatUtilities.GetStringDataTime(data.LastActDateTime);

                LabTreeViewUtilities.SetTreeNodeText(tn1, "act", eqstr);


                eqstr = "cnt " + data.start_counter.ToString();
                LabTreeViewUtilities.SetTreeNodeText(tn1, "cnt", eqstr);

                return tn1;
            }
            catch
            {
                return null;
            }
        }//UpdateUnit


        #endregion

        #region Работа с контексным меню


        /// <summary>
        /// Метод вызывается при нажатии кнопки мыши.
        /// Нажатие правой кнопки мыши на узле дерева
        /// является признаком вызова контекстного меню.
        /// </summary>
        private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The menu is not offered while disconnected, using the same test as the refresh.
            if(_Server == null || _Server.NcFunctions == null  ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            if(e.Button!=MouseButtons.Right)
            {// контекстное меню выводится только для правой кнопки мыши
                return;
            }
            
            // координаты вызова контекстного меню в системе координат контрола
            Point localClickPoint;
            // This point is in tree coordinates but is passed to Show with this control as owner.
            // That works only while the tree sits at (0,0).
            localClickPoint = e.Location;

            if(contextMenuStrip1==null)
            {
                return;
            }

            // проверить кликнули ли по узлу
            if(treeView1.GetNodeAt(localClickPoint)==null)
            {// если не по узлам, то контекстное меню не вызывать
                return;
            }

            // вызов контекстного меню
            contextMenuStrip1.Show(this, localClickPoint, ToolStripDropDownDirection.Default);
        }

        /// <summary>
        /// Метод вызывается при выборе элемента в контекстном меню -
        /// формирует запрос на обнуление счётчиков.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The connection is checked again at click time because it can drop between opening
            // the menu and choosing the item.
            if(_Server == null || _Server.NcFunctions == null  ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            // The reset result is not read. The shown counters change only on the next refresh.
            _Server.NcFunctions.ResetNcHours();
        }

        #endregion



    } // class LabNcHours
}// namespace WinNcTestApp
