using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// Summary description for VarViewControl.
	/// </summary>
	public partial class VarViewControl : AbstractNcBaseControl
	{
		// Поле указывает, можно ли обновлять значения переменных в таблице.
		protected bool _b_update_values = false;

		public VarViewControl()
		{
			InitializeComponent();

			// The sorter is set after InitializeComponent, because the tree only exists from then
			// on.
			this.treeView_vars.TreeViewNodeSorter = new VarNodeSorter();

			// The designer leaves the checkbox checked, so refreshing starts enabled.
			this._b_update_values = (checkBox1.CheckState == CheckState.Checked) ? true:false;

			// После вызова InitializeComponent().
			try
			{
				// Rows hold every integer variable first, then every floating-point one. With 10
				// integer variables, row 12 shows $dPerm[2].
				int row_count = (PcNcConstants.PERM_INT_VARS_COUNT_C
					+ PcNcConstants.PERM_DBL_VARS_COUNT_C);
				if (this.dataGridView_permVars.RowCount!=row_count)
				{
					this.dataGridView_permVars.Rows.Clear();
					// Rows.Add with a count adds that many empty rows. Their content comes only
					// from CellValueNeeded.
					this.dataGridView_permVars.Rows.Add(row_count);
				}
			}
			catch
			{
			}
		}

		private void checkBox1_CheckedChanged(object sender,EventArgs e)
		{
			// Проверяем "галку" перед обновлением значений.
			this._b_update_values = (checkBox1.CheckState == CheckState.Checked) ? true:false;
		}

		// Переиспользуем клиентскую область управляющего элемента.
		protected override void ReallocateControls()
		{
			// Ширина и высота клиентской области.
			int width = this.ClientSize.Width;
			// The checkbox takes a fixed 20-pixel strip at the top and the split container takes
			// the rest. A 383-pixel client area leaves it 363.
			int height = this.ClientSize.Height;

			// Фиксированная высота checkBox'а с элементами управления.
			const int checkBoxHeight = 20;

			// Переиспользуем чекБокс с элементами управления.
			this.checkBox1.SetBounds(0,
				0,
				width,
				checkBoxHeight,
				BoundsSpecified.X | BoundsSpecified.Y | 
				BoundsSpecified.Width | BoundsSpecified.Height);

			// Переиспользуем таблицу с элементами управления.
			this.splitContainer1.SetBounds(0,
				checkBoxHeight,
				width,
				height - checkBoxHeight,
				BoundsSpecified.X | BoundsSpecified.Y | 
				BoundsSpecified.Width | BoundsSpecified.Height);
		}

		/// <summary>
		/// Data is flagged as changed only while connected and only while the refresh checkbox is
		/// on. _data_changed belongs to the base class.
		/// </summary>
		public override void NcDataUpdate()
		{
			// Значение классной переменной инициализируется базовым классом.

			// Проверка возможности ввода в модуль NC функций.
			if ( (_server==null) ||
				(_server.ConnectState!=ConnectStates.Connected))
			{
				return;
			}
			
			// Проверка необходимости обновления информации.
			// Если "галочка" стоит, то обновление переменных производим "насильно".
			// В противном случае результат не изменяем.
			if (this._b_update_values==false)
			{
				return;
			}

			// Выставляем флаг необходимости обновить данные.
			this._data_changed = true;
		}

		/// <summary>
		/// The same guards as in NcDataUpdate apply, so an unchecked box freezes both the grid and
		/// the tree.
		/// </summary>
		public override void GuiUpdate()
		{
			// Значение классной переменной инициализируется базовым классом.

			// Проверка возможности ввода в модуль NC функций.
			if ( (_server==null) ||
				(_server.ConnectState!=ConnectStates.Connected))
			{
				return;
			}

			// Проверка необходимости обновления информации.
			// Если "галочка" стоит, то обновление переменных производим "насильно".
			// В противном случае результат не изменяем.
			if (this._b_update_values==false)
			{
				return;
			}

			// Обновление визуального интерфейса.
			UpdateSysVarsInfo();
			UpdateChanVarsInfo();
		}

		/// <summary>
		/// The window handle must exist and the server must be connected with functions and a
		/// channel list. Any exception while checking counts as not ready.
		/// </summary>
		protected virtual bool CanBeNcWork()
		{
			try
			{
				// Проверка можно ли работать с элементом управления.
				if ((IsHandleCreated==false)
					|| (this._server==null)
					|| (_server.ConnectState!=ConnectStates.Connected)
					|| (this._server.NcFunctions==null)
					|| (this._server.ChanList==null))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		// Обновить информацию о системных переменных NC.
		protected void UpdateSysVarsInfo()
		{
			// Переменная отвечает за необходимость обновления информации.
			if (this._b_update_values==false)
			{
				return;
			}

			// Система переменный задается при помощи таблицы GridView.
			// Используем такую возможность.
			this.dataGridView_permVars.Refresh();

			// Обновляем информацию о канальных переменных NC.
			try
			{
				// An exception while filling the tree is swallowed, so the grid refresh above
				// still counts.
				UpdateChanVarsInfo();
			}
			catch
			{
			}
		}

		// Обновить информацию о переменных NC.
		protected void UpdateChanVarsInfo()
		{
			// Количество каналов.
			int count = 0;
			// Канал.
			AbstractChannel chan = null;
			// Перебор по каналом.
			int i = 0;
			// Найденное значение.
			int index = 0;

			// Обновление визуального интерфейса.
			this.treeView_vars.BeginUpdate();
			// BeginUpdate comes before the try, so EndUpdate in finally also runs on the early
			// return below.
			try
			{
				// Проверка возможности работы с элементом управления.
				if (CanBeNcWork()==false)
				{
					return;
				}

				// Информация о числе каналов.
				count = _server.ChanList.GetCount();

				// В случае несовпадения числа узлов в дереве с новой информацией
				// все текущие узлы удаляются.
				bool need_sort = false;
				// The tree is rebuilt only when the channel count changes. A null channel gets no
				// node, so the tree then stays shorter than count and is rebuilt on every refresh.
				if (this.treeView_vars.Nodes.Count!=count)
				{
					this.treeView_vars.Nodes.Clear();

					// Добавляются новые узлы.
					for(i = 0; i < count; i++)
					{
						// По порядковому номеру получаем указатель на канал.
						chan = _server.ChanList.GetAt(i);

						if (chan!=null)
						{
							// Добавляем информацию о канале в дерево.
							TreeNode chan_node 
								= this.treeView_vars.Nodes.Add(
									"chan_key_" + chan.Number.ToString(),
   								"Канал " + chan.Number.ToString());
							chan_node.Tag = chan;
							need_sort = true;
						}
					}
				}

				// Информация о прэавилых узлов каналов и их переменных
				// производитяс в любом случае, иначе новые переменные
				// не будут отображаться.
				for(i = 0; i < count; i++)
				{
					// По порядковому номеру получаем указатель на канал.
					chan = _server.ChanList.GetAt(i);

					if (chan==null)
					{
						continue;
					}

					// Добавляем информацию о канале в дерево.
					index = this.treeView_vars.Nodes.IndexOfKey("chan_key_" + chan.Number.ToString());
					if (index<0)
					{
						continue;
					}

					// Добавляем информацию о переменных канала в дерево.
					if (AddChanVariablesInfo(
						this.treeView_vars.Nodes[index],chan)==true)
					{
						need_sort = true;
					}
				}

				// Сортировка самих узлов среди других.
				if (need_sort==true)
				{
					// Sorting runs only after nodes were added or cleared. Re-sorting on plain
					// value refreshes is slow and disturbs the view.
					this.treeView_vars.Sort();
				}
			}
			finally
			{
				// Восстановление контрола в исходное состояние.
				this.treeView_vars.EndUpdate();
			}
		}

		// Сортировка переменных. Сначало по имени, затем по индексу.
		public class VarNodeSorter : IComparer
		{
			public int Compare(object x, object y)
			{
				// Проверка входных аргументов.
				TreeNode node_x = x as TreeNode;
				TreeNode node_y = y as TreeNode;
				// Короткое имя.
				string short_name_x;
				// Индекс переменной.
				int index_x;
				// Короткое имя.
				string short_name_y;
				// Индекс переменной.
				int index_y;

				if ( (GetVarIndex(node_x,out short_name_x,out index_x)==false)
					|| (GetVarIndex(node_y,out short_name_y,out index_y)==false)
					|| (short_name_x!=short_name_y) )
				{
					return string.Compare(node_x.Text,node_y.Text);
				}

				if (index_x>index_y)
				{
					return 1;
				}
				else if  (index_x<index_y)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}

			// Функция выделяет название переменной и ее индекс из ноды дерева.
			public bool GetVarIndex(TreeNode node,out string short_var_name,out int index)
			{
				// Значения по умолчанию.
				short_var_name = "";
				// Defaults are set first, so both out values are always assigned even when the tag
				// is not a channel variable.
				index = 0;

				// Проверка является ли Tag нода дерева типом канальной переменной NC.
				if ((node.Tag is ChannelVariable)==false)
				{
					return false;
				}

				// Выделение имени и индекса переменной.
				return TextUtilites.IsIndexedSring((node.Tag as ChannelVariable).VarName,
					out short_var_name, out index);
			}
		}

		// Обновить информацию о переменных канала.
		protected bool AddChanVariablesInfo(TreeNode parentNode,
			AbstractChannel channel)
		{
			// Проверка входных аргументов.
			if ( (this._server==null)||
				(_server.ConnectState!=ConnectStates.Connected)||
				(_server.NcFunctions==null)||
				(channel==null)||
				(parentNode==null))
			{
				return false;
			}

			// Количество переменных в канале.
			uint var_count = 0;
			// Перебор по переменным канала.
			int i = 0;
			// Значение из множестра.
			ChannelVariable var = null;
			bool need_sort = false;

			// Информация о числе переменных в канале.
			if (_server.NcFunctions.GetChannelVarCount(channel.Number,out var_count)
				!=ErrorCodes.NoError)
			{
				// A failed count query leaves the existing child nodes as they are.
				return false;
			}

			// В случае несовпадения числа узлов в дереве с новой информацией
			// все текущие узлы удаляются.
			if (parentNode.Nodes.Count!=var_count)
			{
				parentNode.Nodes.Clear();
				need_sort = true;
			}

			// Сортировка нужна, если добавлено/удалено хотя бы одно множество.
			// В случае если мы просто обновляем информацию, нет необходимости
			// производить сортировку. Это, во-первых, медленно, а, во-вторых,
			// вызывает некоторые визуальные неладности.
			for (i = 0; i < var_count; i++)
			{
				// Получение информации о переменной канала по его порядковому номеру.
				if (_server.NcFunctions.GetChannelVarAt(channel.Number,i,out var)
					!=ErrorCodes.NoError)
				{
					return false;
				}

				// Добавление информации о множестве канала в дерево.
				if (AddChanVarInfo(parentNode,channel,var)==true)
				{
					need_sort = true;
				}
			}

			return need_sort;
		}

		// Обновить информацию о каналах.
		protected bool AddChanVarInfo(TreeNode parentNode,
			AbstractChannel channel,ChannelVariable var)
		{
			// Проверка входных аргументов.
			if ( (parentNode==null)||
				(channel==null)||
				(var==null))
			{
				return false;
			}

			// Текущий узел.
			TreeNode currentNode = null;
			// Индекс найденного значения.
			int index = 0;
			// Необходимость сортировки.
			bool need_sort = false;

			// Проверка наличия необходимой информации (Имя).
			index = parentNode.Nodes.IndexOfKey("var_key_" + var.VarName);
			if (index<0)
			{
				parentNode.Nodes.Add("var_key_" + var.VarName,var.ToString());
				need_sort = true;
			}

			// Заново ищем, поскольку могли добавить новые.
			index = parentNode.Nodes.IndexOfKey("var_key_" + var.VarName.ToString());
			if (index<0)
			{
				// Даже в случае добавления новых значений непонятно.
				return false;
			}
			// Окончательная проверка адреса.
			currentNode = parentNode.Nodes[index];
			if (currentNode==null)
			{
				return false;
			}

			// Присвоение тэга, в котором служебная информация.
			currentNode.Tag = var;

			// Установка значений (для простоты только текстовая информация).
			LabTreeViewUtilities.SetTreeNodeText(currentNode,
				"name_key","Name " + var.VarName, var);

			LabTreeViewUtilities.SetTreeNodeText(currentNode,
				"alias_key","Alias " + var.VarAlias, var);

			LabTreeViewUtilities.SetTreeNodeText(currentNode,
				"type_key","Type " + var.VarType.ToString(), var);

			LabTreeViewUtilities.SetTreeNodeText(currentNode,
				"value_key","Value " + var.VarStringValue, var);

			LabTreeViewUtilities.SetTreeNodeText(parentNode,
				"var_key_" + var.VarName, var.ToString());

			return need_sort;
		}

		/// <summary>
		/// The grid runs in virtual mode, so every cell is fetched here on demand. Column 0 gets
		/// the name and column 1 a value read from the controller. Any other column gets no value,
		/// and a failed read shows "Error".
		/// </summary>
		private void dataGridView_permVars_CellValueNeeded(object sender,
			DataGridViewCellValueEventArgs e)
		{
			// Номер переменной в списке.
			uint var_index = 0;
			// Тип переменныые.
			SysVarTypes var_type = SysVarTypes.SINT_64;
			
			// Моссив переменных начинается со всех целочисленных и лишь потом вещественных.
			if (e.RowIndex<PcNcConstants.PERM_INT_VARS_COUNT_C)
			{
				var_type = SysVarTypes.SINT_64;
				var_index = (uint)(e.RowIndex);
			}
			else
			{
				var_type = SysVarTypes.DOUBLE;
				// Rows past the integer block map back to a zero-based double index. With 10
				// integer variables, row 10 is double index 0.
				var_index = (uint)(e.RowIndex - PcNcConstants.PERM_INT_VARS_COUNT_C);
			}

			// Столбцы в таблице указывают на различную информацию.
			// Лишь два 0-й и 1-й надо записывать.
			
			// В первом столбце записывается имя переменной.
			if (e.ColumnIndex==0)
			{
				string str = "$";
				if (var_type==SysVarTypes.SINT_64)
				{
					str +="iPerm";
				}
				else
				{
					str += "dPerm";
				}
				str += "[";
				str += var_index.ToString();
				str +="]";
				
				// Преобразование в строку.
				e.Value = str;
			}
			else if (e.ColumnIndex==1)
			{
				// Во втором столбце записывается значение.
				// В зависимости от типа читаем его в разные переменные.
				long long_value = 0;
				double double_value = 0;

				if (var_type==SysVarTypes.SINT_64)
				{
					if (SysVarUtilites.ReadIntPermVar(_server,var_index,
						ref long_value)==ErrorCodes.NoError)
					{
						e.Value = long_value.ToString();
					}
					else
					{
						e.Value = "Error";
					}
				}
				else
				{
					if (SysVarUtilites.ReadDblPermVar(_server,var_index,
						ref double_value)==ErrorCodes.NoError)
					{
						e.Value = double_value.ToString();
					}
					else
					{
						e.Value = "Error";
					}
				}
			}
		}

		/// <summary>
		/// Only column 1 with a row inside both blocks is written back. Text that does not parse is
		/// never written.
		/// </summary>
		private void dataGridView_permVars_CellValueChanged(object sender,
			DataGridViewCellEventArgs e)
		{
			// Модификация значений в табличке системных переменных.

			// Проверка индекса.
			if ( (e.ColumnIndex!=1)||
				 (e.RowIndex<0)||(e.RowIndex >= 
						PcNcConstants.PERM_INT_VARS_COUNT_C
						+ (PcNcConstants.PERM_DBL_VARS_COUNT_C)) )
			{
				return;
			}

			// Номер переменной в списке.
			uint var_index = 0;
			// Тип переменныые.
			SysVarTypes var_type = SysVarTypes.SINT_64;

			// Моссив переменных начинается со всех целочисленных и лишь потом вещественных.
			if (e.RowIndex<PcNcConstants.PERM_INT_VARS_COUNT_C)
			{
				var_type = SysVarTypes.SINT_64;
				var_index = (uint)(e.RowIndex);
			}
			else
			{
				var_type = SysVarTypes.DOUBLE;
				var_index = (uint)(e.RowIndex - PcNcConstants.PERM_INT_VARS_COUNT_C);
			}

			// Строка.
			string str_value = "";

			try
			{
				// Значение в ячейке не является строковым.
				// Поэтому необходима предварительная конвертация.
				// Являестя ли тип значения в ячейке строковым?.
				str_value = (string)(this.dataGridView_permVars[e.ColumnIndex,e.RowIndex].EditedFormattedValue);

				if (var_type==SysVarTypes.SINT_64)
				{
					long long_value = 0;
					if (long.TryParse(str_value,out long_value)==false)
					{
						return;
					}

					// Допишем новое значение после чего само значение индикатора
					// не надо изменть.
					if (SysVarUtilites.WriteIntPermVar(_server,var_index,
						ref long_value) != ErrorCodes.NoError)
					{
						// Записать не удалось - восстанавливаем значение системной переменной.
						if (SysVarUtilites.ReadIntPermVar(_server,var_index,
							ref long_value)==ErrorCodes.NoError)
						{
							// After a rejected write the cell is reset to the value the controller
							// still holds. If that read also fails, the typed text stays in the
							// cell.
							this.dataGridView_permVars[e.ColumnIndex,e.RowIndex].Value = long_value.ToString();
						}
					}
				}
				else
				{
					double double_value = 0;
					// Parsing uses the current culture, the same one double.ToString used to fill
					// the cell.
					if (double.TryParse(str_value,out double_value)==false)
					{
						return;
					}

					// Допишем новое значение после чего само значение индикатора
					// не надо изменть.
					if (SysVarUtilites.WriteDblPermVar(_server,var_index,
						ref double_value) != ErrorCodes.NoError)
					{
						// Записать не удалось - восстанавливаем значение системной переменной.
						if (SysVarUtilites.ReadDblPermVar(_server,var_index,
							ref double_value)==ErrorCodes.NoError)
						{
							this.dataGridView_permVars[e.ColumnIndex,e.RowIndex].Value = double_value.ToString();
						}
					}
				}
			}
			catch
			{
			}
		}

		private void contextMenuStrip_variables_ItemClicked(object sender,
			ToolStripItemClickedEventArgs e)
		{
			// Обработка элемента меню, которое является всплывающим.

			// Действия производятся над выбранным элементом.
			if ( (e.ClickedItem==null)||(this.treeView_vars.SelectedNode==null))
			{
				return;
			}

			if (e.ClickedItem.Equals(this.toolStripMenuItem_VarAdd))
			{
				// Нужно получить указатель на выбранный канал.
				AddVariable(this.treeView_vars.SelectedNode.Tag as AbstractChannel);
			}
			else if (e.ClickedItem.Equals(this.toolStripMenuItem_VarEdit))
			{
				// Нужно получить указатель на выбранную переменную.
				ChannelVariable var = this.treeView_vars.SelectedNode.Tag as ChannelVariable;

				// Нужно получить указатель на выбранный канал.
				TreeNode chanNode = this.treeView_vars.SelectedNode.Parent;
				// Channel nodes are the tree roots, so the loop climbs to the top-most ancestor. A
				// selected root has no parent, which makes chanNode null and ends the handler.
				while (chanNode!=null)
				{
					if (chanNode.Parent==null)
					{
						break;
					}
					chanNode = chanNode.Parent;
				}
				if (chanNode==null)
				{
					return;
				}

				EditVariable(chanNode.Tag as AbstractChannel,
					var);
			}
			else if (e.ClickedItem.Equals(this.toolStripMenuItem_VarDel))
			{
				// Нужно получить указатель на выбранную переменную.
				ChannelVariable var = this.treeView_vars.SelectedNode.Tag as ChannelVariable;

				// Нужно получить указатель на выбранный канал.
				TreeNode chanNode = this.treeView_vars.SelectedNode.Parent;
				while (chanNode!=null)
				{
					if (chanNode.Parent==null)
					{
						break;
					}
					chanNode = chanNode.Parent;
				}
				if (chanNode==null)
				{
					return;
				}

				DelVariable(chanNode.Tag as AbstractChannel,
					var);
			}
		}

		private void AddVariable(AbstractChannel chan)
		{
			// Проверка возможности работы с элементом управления.
			if (CanBeNcWork()==false)
			{
				return;
			}

			// Открытие диалоговой формы.
			LabChanVarEditForm form 
				= new LabChanVarEditForm(this._server,chan,null);
			form.ShowDialog();
		}

		private void EditVariable(AbstractChannel chan,
			ChannelVariable var)
		{
			// Проверка аргументов.
			if ( (chan==null)||(var==null)||
				(this._server==null)||
				(_server.NcFunctions==null)||
				(_server.ConnectState!=ConnectStates.Connected))
			{
				return;
			}

			// Открытие диалоговой формы.
			LabChanVarEditForm form 
				= new LabChanVarEditForm(this._server,chan,var);
			form.ShowDialog();
		}

		// Удаление обработчика переменной.
		private void DelVariable(AbstractChannel chan,
			ChannelVariable var)
		{
			// Проверка аргументов.
			if ( (chan==null)||(var==null)||
				(this._server==null)||
				(_server.NcFunctions==null)||
				(_server.ConnectState!=ConnectStates.Connected))
			{
				return;
			}

			// Вызов функции удаления обрабочтика переменной.
			if (_server.NcFunctions.DeleteChannelVar(chan.Number,var.VarName)!=ErrorCodes.NoError)
			{
				// Сообщение о том, мы что-то не то сделали.
				MessageBox.Show("Ошибка при удалении переменной.");
				return;
			}
		}

		private void contextMenuStrip_variables_Opening(object sender,CancelEventArgs e)
		{
			// Проверка возможности работы с элементом управления.
			if (CanBeNcWork()==false
				|| this._server.ChanList.GetCount()<=0
				|| this.treeView_vars.SelectedNode==null)
			{
				e.Cancel = true;
				return;
			}

			// Количество элемнтов в нашсем дереве не должно превышать
			// количество реально действующих каналкон в системе.
			if (treeView_vars.Nodes.Count
				!=_server.ChanList.GetCount())
			{
				e.Cancel = true;
				return;
			}

			// На какой ноде нажали правую кнопку мыши, ЧПУ или Канал?
			// Во втором случае нужно выводить доступные для меню действия.
			ChannelVariable var = this.treeView_vars.SelectedNode.Tag as ChannelVariable;
			AbstractChannel chan = this.treeView_vars.SelectedNode.Tag as AbstractChannel;
			// Edit and Delete need a variable node, and Add needs a channel node. Any other node,
			// such as a detail line, cancels the menu.
			if (var!=null)
			{
				// После того, как перст установился на переменную канала,
				// ей можно распоряжаться по-своему усмотрению.

				// После того, как выбрана переменная, можно ее удалить
				// или изменить.
				this.toolStripMenuItem_VarAdd.Enabled = false;
				this.toolStripMenuItem_VarEdit.Enabled = true;
				this.toolStripMenuItem_VarDel.Enabled = true;
				e.Cancel = false;
			}
			else if (chan!=null)
			{
				// После того, как перст установился на выбранный канал,
				// можно добавить одну новую переменную.
				this.toolStripMenuItem_VarAdd.Enabled = true;
				this.toolStripMenuItem_VarEdit.Enabled = false;
				this.toolStripMenuItem_VarDel.Enabled = false;
				e.Cancel = false;
			}
			else
			{
				e.Cancel = true;
			}
		}

		private void treeView_vars_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			// Проверка возможности работы с элементом управления.
			if (CanBeNcWork()==false)
			{
				return;
			}

			try
			{
				// Нужно выводить меню только по правой кнопки.
				if (e.Button==MouseButtons.Right)
				{
					// Выводим контекстное меню.
					this.contextMenuStrip_variables.Show(this,e.Location);
				}
			}
			catch
			{
			}
		}
	}
}
