using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Lists the active channel's call stack, one row per level, with row index equal to the level
    /// number. The deepest level is selected, and its program lines are shown as the list's
    /// tooltip.
    /// </summary>
    public class ChanStackControlLab : AbstractChanControlLab
    {
        protected Font font;
        protected bool isWatched;
        /// <summary>
        /// Starts true, so SetActive(true) has no effect until SetActive(false) has been called.
        /// </summary>
        protected bool isActive = true;
		private ListBox listBox1;
		private System.ComponentModel.IContainer components; // необходим для Конструктора Формы (для Dispose)
		private ToolTip _tt = null;
        /// <summary>
        /// текущий выделенный уровень стека
        /// </summary>
        protected AbstractChannelStackLevel _cur_stack_level = null;

        public ChanStackControlLab()
        {
			components = new System.ComponentModel.Container();
            InitializeComponent();

            font = listBox1.Font;
            listBox1.BackColor = SystemColors.Control;
			_tt = new ToolTip(this.components);
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
            _cur_stack_level = null;
            UpdateValue();
        }

    	/// <summary>
		/// вызывается при выборе другого уровня
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateToolTipText();
		}
		/// <summary>
		/// обновляет текст ToolTip в ListBox. Выделяется текущая строка (двигается "->"). В неактивном режиме не отображается.
		/// </summary>
		protected virtual void UpdateToolTipText()
		{
			try {
				AbstractChannelStackLevel stack_level = _cur_stack_level;
				if (stack_level == null) {
                    _tt.RemoveAll();
                    return;
                }
				// The level is stored in Tag, alongside the tooltip built for it.
				_tt.Tag = stack_level;
				// определяем строку, которая выполняется
				int cur_line = 0;
                FileLineData data = null;
                if (stack_level.LinesList != null)
                {
                    data = stack_level.LinesList.GetLineDataForPosition(stack_level.Filepos, out cur_line);
                }
				if (data == null) { // строка не найдена. Лыжи не едут
					_tt.RemoveAll();
					return;
				}
				String ss = "";
				if (! String.IsNullOrEmpty(stack_level.Filename)) {
					ss += stack_level.Filename + "\r\n";
				}
				// The tooltip covers the executing line and one line on each side, clipped to the
				// list. With 5 lines: cur_line 0 gives rows 0..1, and cur_line 4 gives rows 3..4.
				// Row numbers are shown 1-based.
				int istart = cur_line;
				int iend = cur_line;
				if (cur_line > 0) {
					istart--;
				}
				iend++;
                if ((stack_level.LinesList != null) && (iend >= stack_level.LinesList.GetCount()))
                {
					iend = stack_level.LinesList.GetCount()-1;
				}
				for (int i = istart; i <= iend; i++) {
					if (i == cur_line) {
						ss += "->";
					}
                    data = null;
                    if (stack_level.LinesList != null)
                    {
                        data = stack_level.LinesList.GetAt(i);
                    }
                    if (data != null) {
						ss += "поз " + data.StartPosition.ToString() + ", ";
					}
					ss += "стр " + (i+1).ToString() + " ";
                    if (data != null)
                    {
						ss += data.Line;
					}
				}
				// Any exception leaves the previous tooltip text in place.
				_tt.SetToolTip(listBox1, ss);
            } catch {
            }
		}				
        #region Component Designer generated code
        /// <summary>
        /// Вызывается из Конструктора. Обязательно
        /// </summary>
        private void InitializeComponent()
        {
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.FormattingEnabled = true;
			this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(3, 3);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(145, 58);
			this.listBox1.TabIndex = 0;
			// 
			// ChanStackControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.listBox1);
			this.Name = "ChanStackControl";
			this.Size = new System.Drawing.Size(151, 60);
			this.ResumeLayout(false);
        }
		/// <summary>
		/// для Конструктора (Освободить все занятые ресурсы); в любом случае - вызываем внутренний Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	    #endregion
		#region реализация функций 
		/// <summary>
		/// Acts only when the value really changes. With no channel, only the flag is stored.
		/// </summary>
		protected override void SetActive(bool value)
		{
			// если внутренняя и устанавлиимая величный одинаковы
			if (isActive && value)
				return;	// (TRUE==TRUE) или (FALSE==FALSE)	то ничего не делаем
			else
			{	
				if (!isActive && !value)
					return;	// > (TRUE==!TRUE) или (FALSE==!FALSE)	то ничего не делаем

				// иначе - устанавилиаем новое значение
				isActive = value;

				if  (null == _activeChannel)
					return;// ничего не делаем - некого слушать
				// иначе: включаем или отключаем слушание в зависимости от текущей конфигурации
				if (!isActive)
				{   // выключаем закладку
					if (isWatched)
						BreakWatch();
				}
				else
				{   // Включаем закладку
					if (!isWatched)
					{
						// подписываемся на нужные события
						_activeChannel.ChannelDestroyed
							-= new OnChannelDestroyed(activeChannel_ChannelDestroyed);
						_activeChannel.ChannelDestroyed
							+= new OnChannelDestroyed(activeChannel_ChannelDestroyed);                        
						// включаем слушание
						Watch();

						// обновляем значения
						UpdateValue();
					}
				}
			}
		}
		/// <summary>
		/// BreakWatch needs _activeChannel to unsubscribe from its Stack, so it must run before the
		/// reference is cleared.
		/// </summary>
		private void activeChannel_ChannelDestroyed(object sender, EventArgs args)
		{
			// выключаем слушание
			BreakWatch();
			// обнуляем ссылку на канал
			_activeChannel = null;
			// обновляем значения
			UpdateValue();
		}
		/// <summary>
		/// Passing the current channel again does nothing, so its handlers are not subscribed
		/// twice. The old channel is unsubscribed before the field is replaced, because BreakWatch
		/// reads _activeChannel.
		/// </summary>
		protected override void InternalSetChannel(AbstractChannel channel)
		{
			//  если стеки одинаковы, также ничего не делаем
			if (_activeChannel == channel)
				return;	

			// (channel1!=channel2) - стеки разные!

			if (_activeChannel != null)
			{
				// отписываемся от событий на старом канале
				_activeChannel.ChannelDestroyed 
					-= new OnChannelDestroyed(activeChannel_ChannelDestroyed);			
				
				// прекращаем слушание
				BreakWatch();
			}

			// устанавливаем новый стек
			_activeChannel = channel;

			if (_activeChannel != null)
			{
				// подписываемся на нужные события
				_activeChannel.ChannelDestroyed
					+= new OnChannelDestroyed(activeChannel_ChannelDestroyed);                        
				// включаем слушание
				Watch();
			}

			// обновляем значения
			UpdateValue();
		}	
        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;

            Rectangle bounds = new Rectangle(0, 0, width, height);

            listBox1.Bounds = bounds;

            Invalidate();
        }	
		//
		//		реализация функций, нужных для подсчета значений и 
		//	вывода на экран
		//
        protected virtual void Watch()
        {
            if (isWatched)  // если уже слушаем, то выходим
                return;

			// Without a stack, isWatched stays false, so a later Watch call tries again.
			if (_activeChannel == null || _activeChannel.Stack == null)
				return;

            isWatched = true;

			_activeChannel.Stack.ChangeChannelStack += new OnChangeChannelStack(Stack_ChangeChannelStack);

			UpdateValue();
        }
        protected virtual void BreakWatch()
        {
            if (!isWatched) // если уже не слушаем, то выходим
                return;
			
			if (_activeChannel == null || _activeChannel.Stack == null)
					return;

			isWatched = false;

			_activeChannel.Stack.ChangeChannelStack
				-= new OnChangeChannelStack (Stack_ChangeChannelStack);
        }
		/// <summary>
		/// Handlers may be called from the stack's own thread, and only events for the channel with
		/// the same Number are used. BeginInvoke runs the update on the UI thread without making
		/// the caller wait.
		/// </summary>
		private void Stack_ChangeChannelStack(object sender, ChangeChannelStackEventArgs args)
		{
			if (_activeChannel==null) return;
			if (args.channel==null) return;
			if (_activeChannel.Number != args.channel.Number) return;
			if (InvokeRequired)
			{   // обработка события не в том потоке, вызываем функцию синхронизации
				DlgStackEventArgs dlg = new DlgStackEventArgs(InternalUpdateItem);
				// вызов асинхронный, будет выполняться в потоке контейнера	
				BeginInvoke(dlg, new object[] { args });
			}
			else
				InternalUpdateItem(args);
		}
		/// <summary>
		/// обновляет один уровень стека
		/// </summary>
        protected virtual void InternalUpdateItem(ChangeChannelStackEventArgs args)
        {
            if (args.stackLevel == null)
                return;

			String ss;
			int i = 0;
			switch (args.updateType)
			{
				// Opening or closing a subprogram changes the depth, so the whole list is rebuilt
				// rather than one row.
				case ChannelStackUpdateTypes.LevelAdd:
					InternalUpdateValue(); // чтоб не углубляться в неере СП - все обновить!
					return;
				case ChannelStackUpdateTypes.LevelRelease:
					InternalUpdateValue(); // чтоб не углубляться в неере СП - все обновить!
					return;
				case ChannelStackUpdateTypes.PosChange:
					// The row index is the level number, so data for a level not yet listed is
					// ignored until the next full rebuild.
					if ((args.stackLevel.Level >= 0) && (args.stackLevel.Level < listBox1.Items.Count))
					{
						// запоминаем текущий выделенный
						_cur_stack_level = args.stackLevel;
						// обновляем значения
						ss = GetTextForStackLevel(args.stackLevel);
						listBox1.Items[args.stackLevel.Level] = ss;
						// выделяем его
						i = args.stackLevel.Level;
						// Assigning SelectedIndex raises SelectedIndexChanged, which rebuilds the
						// tooltip. When the index is already selected the event does not fire, so
						// the tooltip is refreshed directly, and either way it happens once.
						if (listBox1.SelectedIndex != i)
							listBox1.SelectedIndex = i;
						else
							UpdateToolTipText();
					}
					break;
				default:
					break;
			}
        }
        protected virtual void UpdateValue()
        {
            if (InvokeRequired)
            { // обработка события не в том потоке, вызываем функцию синхронизации
                DlgVoid dlg = new DlgVoid(InternalUpdateValue);
                // вызов асинхронный, будет выполняться в потоке контейнера
                BeginInvoke(dlg);
            }
            else
                InternalUpdateValue();
        }
        protected virtual void InternalUpdateValue()
        {
            // Cleared first, so the list is empty when there is no channel, no stack or zero
            // depth.
            listBox1.Items.Clear();

			if (_activeChannel == null || _activeChannel.Stack == null)
                return;

            int deep = _activeChannel.Stack.Deep;
            if (deep <= 0)
                return;

            AbstractChannelStackLevel stack_level = null;
            String ss;
			int i = 0;
            // перебираем все фреймы, начиная с верхнего (внешний)
            listBox1.BeginUpdate();
            for (i = 0; i < deep; i++)
            {
                // получаем стек
                stack_level = _activeChannel.Stack.GetStackLevel(i);
                if (stack_level == null)
                    break;
                // обновляем строку стека
                ss = GetTextForStackLevel(stack_level);
                // выводим строку стека
                listBox1.Items.Add(ss);
                // The last, deepest level becomes the current one. With depth 3, rows 0..2 are
                // filled and row 2 is selected.
                if (i == deep - 1)
                {
                    _cur_stack_level = stack_level;
                }
            }
            listBox1.EndUpdate();
			i = listBox1.Items.Count - 1;
            if (listBox1.SelectedIndex != i)
                listBox1.SelectedIndex = i;
            else
				UpdateToolTipText();
        }
        /// <summary>
        /// Returns "name, position", or an empty row when the level has no file name.
        /// </summary>
        protected virtual String GetTextForStackLevel(AbstractChannelStackLevel stackLevel)
        {
            String ss = "";

            if (stackLevel == null)
                return ss;

			if (String.IsNullOrEmpty(stackLevel.Filename)) {
				ss = "";
			}
			else {
				ss = stackLevel.Filename;
				ss += ", ";
				ss += stackLevel.Filepos.ToString();
			}

            return ss;
        }
		/// <returns>текущий выделенный уровень стека или null</returns>
		public AbstractChannelStackLevel SelectedLevel
		{
			get { return _cur_stack_level; }
		}
		private delegate void DlgStackEventArgs(ChangeChannelStackEventArgs args);
        #endregion
	}
}
