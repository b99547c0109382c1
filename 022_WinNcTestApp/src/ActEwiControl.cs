/*
 * Shows server EWI messages in two stacked grids. The upper grid holds the server's current
 * active-message list and is rebuilt as a whole. The lower grid gets one new row for each Set-kind
 * message event. InternalInitControl subscribes to the server's EWI, session and server-state
 * events; the handlers pass grid work to the UI thread through BeginInvoke, and each upper-grid
 * rebuild runs in InternalLoadData under a shared mutex. Right-clicking either grid builds a fresh
 * context menu whose items carry an AbstractEWI, or null for clearing, in their Tag.
 * InternalDestroyControl detaches the handlers and releases the mutex and menus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using System.Threading;

namespace WinNcTestApp
{
	public class ActEwiControl : AbstractBaseControlLab
  {
    private System.ComponentModel.IContainer components;
    private DataGridView dataGridView1;
    private DataGridViewTextBoxColumn ColumnSetType;
    private DataGridViewTextBoxColumn ColumnSetChannel;
    private DataGridViewTextBoxColumn ColumnSetNumber;
    private DataGridViewTextBoxColumn ColumnSetText;
    private DataGridViewTextBoxColumn ColumnSetTime;
    private DataGridView dataGridView2;
    private DataGridViewTextBoxColumn ColumnPulseType;
    private DataGridViewTextBoxColumn ColumnPulseChannel;
    private DataGridViewTextBoxColumn ColumnPulseNumber;
    private DataGridViewTextBoxColumn ColumnPulseText;
    private DataGridViewTextBoxColumn ColumnPulseTime;
    /// <summary>
    /// Created in InternalInitControl and closed and nulled in InternalDestroyControl;
    /// InternalLoadData clears the upper grid and then loads nothing while this is null.
    /// </summary>
    private Mutex _mutex = null;
		/// <summary>
		/// Upper-grid menu, recreated on every right-click; the previous instance is disposed first
		/// and the last one is disposed in InternalDestroyControl.
		/// </summary>
		private ContextMenuStrip _contextMenuStrip1 = null;
		private ContextMenuStrip _contextMenuStrip2 = null;
		public ActEwiControl()
		{
			InitializeComponent();
		}

    /// <summary>
    /// Splits the client area into two equal bands with integer halving, so an odd height loses a
    /// pixel: height 231 gives each grid 115 pixels, the lower one starting at y=115.
    /// </summary>
    protected override void ReallocateControls()
    {
      int width = ClientSize.Width;
      int height = ClientSize.Height;

      Rectangle rect = new Rectangle(0,0,width,height/2);
      dataGridView1.Bounds = rect;

      rect = new Rectangle(0,height/2,width,height/2);
      dataGridView2.Bounds = rect;
      
      Invalidate();
    }

    protected override ErrorCodes InternalInitControl()
    {
      _mutex = new Mutex();
      if( _mutex==null )
      { 
        return ErrorCodes.GenericError;
      }

      // Without a server init fails with no handlers attached, although _mutex has already been
      // created.
      if( _Server==null )
      { 
        return ErrorCodes.GenericError;
      }

      /////////////////////////////////////////////////////////////////////////////////
			if( _Server.Session != null )
			{
			  // A session already running at init keeps the panel disabled until a Start
			  // update re-enables it.
			  if( _Server.Session.IsSessionInProgress() == true )
			  {
					this.Enabled = false;
				}
				// Handlers added here are removed in InternalDestroyControl; a control started
				// mid-session stays disabled until a Start update arrives.
				_Server.Session.NewSessionState += new EvvaVo.ChangeSessionState(Session_NewSessionState);
      }
      /////////////////////////////////////////////////////////////////////////////////		

      if( _Server.EwiHandler != null )
      {
        _Server.EwiHandler.EwiMessage += new EvvaVo.OnEwiEvent(EwiHandler_EwiMessage);
      }

      _Server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);

      // Empties the lower grid, then loads the upper grid so the control shows the server list
      // right after init; UpdateData clears the upper grid itself before reading.
      ResetPulseData();
      UpdateData();

      return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Runs on whichever thread raises the event. Only Set-kind messages become lower-grid rows;
    /// every other kind triggers a full reload of the upper grid. Any exception is swallowed.
    /// </summary>
    private void EwiHandler_EwiMessage(object sender, EwiEventArgs args)
    {
      try
      {
        if( args.kind!=EwiKinds.Set )
        { 
          // Нужно перечитать весь список сообщений, так как сообщения могли удалиться/добавиться
          UpdateData();
          return;
        }

        // BeginInvoke queues the call and returns at once, so the row is added later on the UI
        // thread with the same args object.
        if( InvokeRequired==true )
        {
          DlgEwi dlg = new DlgEwi(InternalHandlePulseEwi);
          this.BeginInvoke(dlg,new object[]{args});      
        }
        else
        { 
          InternalHandlePulseEwi(args);
        }
      }
      catch
      { 
        return;      
      }//try{}catch
    }
    
    /// <summary>
    /// Обработчик одиночного сообщения, приходящего при возникновении нового EWI.
    /// </summary>
    /// <param name="ewi">В аргументах передается информация о сообщении.</param>
    private void InternalHandlePulseEwi(EwiEventArgs ewi)
    {
      // Without a server or EWI handler the message is dropped and no row is added.
      if( _Server==null || _Server.EwiHandler==null )
      { 
        return;
      }

      try
      {
        // Add returns the new row's index, which also becomes its header value, so rows are
        // numbered 0, 1, 2 in arrival order until the grid is cleared.
        int index = dataGridView2.Rows.Add();
        if( index<0 )
        { 
          return;
        }
        DataGridViewRow row = dataGridView2.Rows[index];
        if( row==null )
        { 
          return;
        }
        string type = "";
        // CriticalError maps to CE, Warning to W, Error to E and DevInfo to D; any other type
        // shows as I.
        switch( ewi.type )
        { 
          case EwiTypes.CriticalError:
          type = "CE";
          break;
          case EwiTypes.Warning: 
          type = "W";
          break;
          case EwiTypes.Error:
          type = "E";
          break;
          case EwiTypes.DevInfo:
          type = "D";
          break;
          default:
          type = "I";
          break;
        }
        row.HeaderCell.Value = index.ToString();
        row.Cells["ColumnPulseType"].Value = type;
        row.Cells["ColumnPulseChannel"].Value = ewi.chanNum.ToString();
        row.Cells["ColumnPulseNumber"].Value = ewi.ewiNum.ToString();
        // Joins the message counter and the timestamp: counter 17 gives "17, " followed by the
        // DateTime's default string.
        row.Cells["ColumnPulseTime"].Value = ewi.msgCounter.ToString()+", "+ewi.dateTime.ToString();
        // The raw text is only provisional; the steps below overwrite it with the description,
        // StringData or a fixed message.
        row.Cells["ColumnPulseText"].Value = ewi.text;

        AbstractEWI ewiInfo = null;
        try
        {
          // Builds an AbstractEWI from the event fields and keeps it in the header Tag, which the
          // lower grid's context menu reads. If construction throws, the Tag is null and
          // GetEwiDescription below receives null.
          ewiInfo = new AbstractEWI(ewi.type, ewi.kind, ewi.chanNum, ewi.text, ewi.dateTime, 
            ewi.ewiNum, ewi.msgData, ewi.exDataKind, ewi.exData, ewi.msgCounter);
          row.HeaderCell.Tag = ewiInfo;
        }
        catch
        {
          row.HeaderCell.Tag = null;
        }

        string text;
        string expInfo;
        ErrorHint hint;
        // On success the first out value, the name, replaces the text; the explanation and hint
        // are not used here.
        if( _Server.EwiHandler.GetEwiDescription(ewiInfo,out text,out expInfo,out hint)==ErrorCodes.NoError )
        { 
          row.Cells["ColumnPulseText"].Value = text;
        }
        else
        { 
          if( ewiInfo==null ) 
          {
            row.Cells["ColumnPulseText"].Value = "Невозможно получить описание объекта";
          }
          else
          {
            row.Cells["ColumnPulseText"].Value = ewiInfo.StringData;
          }
        }

      }
      catch
      { 
      }

    }
    
    /// <summary>
    /// Both cases go through BeginInvoke, so the enable change runs later on the UI thread. End
    /// disables the control, Start enables it, and other update kinds are ignored.
    /// </summary>
    private void Session_NewSessionState(object sender,ChangeSessionStateEventArgs args)
    {
      switch( args.updateKind )
      {
        case SessionUpdateKind.End:
        {
					// закрыли сессию
					DlgBool dlg = new DlgBool(ChangeEnabled);
          BeginInvoke(dlg,new object[]{false});
        }
        break;
        case SessionUpdateKind.Start:
        {
          // Открыли сессию.
          DlgBool dlg = new DlgBool(ChangeEnabled);
          BeginInvoke(dlg,new object[]{true});
        }
        break;
      }
    }

    private void ChangeEnabled(bool enabled)
    {
			Enabled = enabled;
			Invalidate();
    }

    protected override void InternalDestroyControl()
    {
      if( _Server==null )
      { 
        return;
      }

      if( _Server.EwiHandler != null )
      {
        // Removing a freshly built delegate works because delegate equality compares target and
        // method, so it matches the one added in InternalInitControl.
        _Server.EwiHandler.EwiMessage -= new EvvaVo.OnEwiEvent(this.EwiHandler_EwiMessage);
      }

      if( _Server.Session!=null )
      { 
        _Server.Session.NewSessionState -= new EvvaVo.ChangeSessionState(this.Session_NewSessionState);
      }

      _Server.ChangeServerState -= new AbstractServer.OnChangeServerState(server_ChangeServerState);

      // Once _mutex is null, any InternalLoadData call still queued only clears the upper grid.
      if( _mutex!=null )
      { 
        _mutex.Close();
        _mutex = null;
      }

			// Menus exist only after a right-click, hence the null checks; ItemClicked is detached
			// before Dispose.
			if( _contextMenuStrip1!=null )
			{
        _contextMenuStrip1.ItemClicked -= new ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
        _contextMenuStrip1.Hide();
        _contextMenuStrip1.Dispose();
        _contextMenuStrip1 = null;
      }

			if( _contextMenuStrip2!=null )
			{
        _contextMenuStrip2.ItemClicked -= new ToolStripItemClickedEventHandler(this.contextMenuStrip2_ItemClicked);
        _contextMenuStrip2.Hide();
        _contextMenuStrip2.Dispose();
        _contextMenuStrip2 = null;
      }

    }
    
    /// <summary>
    /// Active reloads the active list; every other state clears both grids, including the lower
    /// grid's accumulated history.
    /// </summary>
    private void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
    {
      if( args.state == ServerStates.Active )
      { 
        // Только сервер перешел в нужное состояние - перечитываем список EWI сообщений с сервера.
        UpdateData();
      }
      else
      { 
        // Переходим в ненадежное состояние сервера - очищаем список EWI сообщений. 
        ResetData();
        ResetPulseData();
      }//if( args.state == ServerStates.Active )
    }
    
    /// <summary>
    /// Must run on the UI thread; ResetPulseData handles the thread switch.
    /// </summary>
    protected void InternalResetPulseData()
    {
      dataGridView2.Rows.Clear();
    }

		/// <summary>
		/// Метод для того, чтобы вызвать функцию проверки появления новых EWI.
		/// </summary>
		protected void UpdateData()
    {
			// Can be called from any thread. Off the UI thread it queues InternalLoadData and
			// returns before any loading, and exceptions raised while checking or queuing are
			// swallowed.
			try
			{
				if( InvokeRequired==true )
				{
					DlgVoid dlg = new DlgVoid(this.InternalLoadData);
					BeginInvoke(dlg,null);
				}
				else
				{ 
					InternalLoadData();
				}
			}
			catch
			{ 
				return;
			}
		}
    
    /// <summary>
    /// Rebuilds the upper grid from scratch: it clears the rows, takes the mutex, and adds one row
    /// for each non-null entry of the handler's active list. Every return after WaitOne releases
    /// the mutex.
    /// </summary>
    protected void InternalLoadData()
    {
      // Clearing comes before the null checks, so the grid is empty even when no server or mutex
      // is available.
      ResetData();

      if( _Server == null || _Server.EwiHandler == null || _mutex == null )
      {
        return;
      }

      /// lock 
      _mutex.WaitOne();

      List<AbstractEWI> ewis = _Server.EwiHandler.GetActiveMessagesList(false);
      // A null or empty list leaves the freshly cleared grid empty.
      if( ewis == null || ewis.Count <= 0 )
      {
        /// unlock
        _mutex.ReleaseMutex();
        return;
      }
      
      AbstractEWI ewi = null;
      int index = 0;
      for( int i=0; i<ewis.Count; i++)
      {
        ewi = ewis[i];
        // Null entries are skipped but i still advances, so header numbers follow list positions:
        // the list [a, null, b] gives headers "0" and "2".
        if( ewi == null )
        {
          continue;
        }
        
        index = dataGridView1.Rows.Add();
        if( index<0 )
        {
          /// unlock
          _mutex.ReleaseMutex();
          return;
        }
        DataGridViewRow row = dataGridView1.Rows[index];
        string nameValue = "";
        string expValue = "";
        ErrorHint hintText;
        string textType = "";
        switch( ewi.Type )
        { 
          case EwiTypes.CriticalError: 
          textType = "CE";
          break;
          case EwiTypes.Error:
          textType = "E";
          break;
          case EwiTypes.Warning:
          textType = "W";
          break;
          default:
          textType = "I";
          break;
        }

        row.HeaderCell.Value = i.ToString();
        // The list's own EWI object is stored in the Tag for the context menu's description item.
        row.HeaderCell.Tag   = ewi;
        row.Cells["ColumnSetType"].Value = textType;
        row.Cells["ColumnSetChannel"].Value = ewi.ChannelNumber.ToString();
        row.Cells["ColumnSetNumber"].Value = ewi.Number.ToString();
        row.Cells["ColumnSetTime"].Value = ewi.MsgCounter.ToString()+", "+ewi.DateTime.ToString();
        // On failure the text falls back to the EWI's StringData.
        ErrorCodes err = _Server.EwiHandler.GetEwiDescription( ewi, out nameValue, out expValue, out hintText );
        if( err==ErrorCodes.NoError ) 
        {
          row.Cells["ColumnSetText"].Value = nameValue;
        }
        else
        {
          row.Cells["ColumnSetText"].Value = ewi.StringData;
        }
      }//for( int i=0; i<ewis.Count; i++)
      
      /// Очищаем список.
      ewis.Clear();

      /// unlock
      _mutex.ReleaseMutex();
    }
    /// <summary>
    /// Clears the upper grid on the UI thread, either directly or queued with BeginInvoke from
    /// another thread.
    /// </summary>
    public void ResetData()
    {
      if( this.InvokeRequired==true )
      { 
        DlgVoid dlg = new DlgVoid(this.InternalResetData);
        this.BeginInvoke(dlg,null);
      }
      else
      { 
        InternalResetData();      
      }
    }
    
    public void ResetPulseData()
    {
      if( this.InvokeRequired==true )
      { 
        DlgVoid dlg = new DlgVoid(this.InternalResetPulseData);
        this.BeginInvoke(dlg,null);
      }
      else
      { 
        InternalResetPulseData();      
      }
    }

    protected void InternalResetData()
    {
      dataGridView1.Rows.Clear();
    }

    /// <summary>
    /// Reacts only to the right button. With MultiSelect off and full-row selection,
    /// SelectedRows[0] is the single selected row.
    /// </summary>
    private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        if( e.Button!=MouseButtons.Right )
        { 
          return;
        }

        Point pClick = e.Location;

        // Отображать меню не нужно, если селекшен пуст.
        if( dataGridView1.SelectedRows==null || dataGridView1.SelectedRows.Count<=0 )
        {
          return;
        }

			  // Each click replaces the menu, so exactly one upper-grid menu instance exists at a
			  // time.
			  if( _contextMenuStrip1!=null )
			  {
				  _contextMenuStrip1.Dispose();
				  _contextMenuStrip1 = null;
			  }
			  _contextMenuStrip1 = new ContextMenuStrip();
			  if( _contextMenuStrip1==null )
			  {
				  return;
			  }
			  _contextMenuStrip1.Items.Clear();
			  _contextMenuStrip1.Tag = dataGridView1;

				/// 1. Добавляем ссылку на описание ошибки
				ToolStripItem item = null;
        string strItemText = "";
			  AbstractEWI ewi = dataGridView1.SelectedRows[0].HeaderCell.Tag as AbstractEWI;
        // The description item is added only when the row's Tag holds an AbstractEWI; otherwise
        // the menu is shown with no items.
        if( ewi!=null )
				{
          strItemText = "Описание ...";
          item = _contextMenuStrip1.Items.Add(strItemText);
          if( item!=null )
	        {
            item.Tag = ewi;
            item.Enabled = true;
          }//if( item!=null )
        }//if( ewi!=null )
		
        // The handler goes on the new instance, so each menu has one subscription.
        _contextMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
        _contextMenuStrip1.Show(dataGridView1, pClick, ToolStripDropDownDirection.Default);
      }
      catch
      { 
      }
    }

    /// <summary>
    /// Builds a menu with up to two items: a clear item when the grid has rows, and a description
    /// item when the selected row carries an AbstractEWI.
    /// </summary>
    private void dataGridView2_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        if( e.Button!=MouseButtons.Right )
        {
          return;
        }    

        Point pClick = e.Location;

			  if( _contextMenuStrip2!=null )
			  {
				  _contextMenuStrip2.Dispose();
				  _contextMenuStrip2 = null;
			  }
			  _contextMenuStrip2 = new ContextMenuStrip();
			  if( _contextMenuStrip2==null )
			  {
				  return;
			  }
			  _contextMenuStrip2.Items.Clear();
			  _contextMenuStrip2.Tag = dataGridView2;

				/// 1. Очистка списка
				ToolStripItem item = null;
        string strItemText = "";
        if( dataGridView2.Rows.Count>0 )
        {
          strItemText = "Удалить сообщения";
          item = _contextMenuStrip2.Items.Add(strItemText);
          if( item!=null )
	        {
            // A null Tag marks the clear item; contextMenuStrip2_ItemClicked treats null as the
            // request to empty the grid.
            item.Tag = null;
            item.Enabled = true;
          }//if( item!=null )
        }//if( dataGridView2.Rows.Count>0 )

        /// 2. Добавляем ссылку на описание ошибки
        if( dataGridView2.SelectedRows!=null && dataGridView2.SelectedRows.Count>0 )
        { 
			    AbstractEWI ewi = dataGridView2.SelectedRows[0].HeaderCell.Tag as AbstractEWI;
          if( ewi!=null )
				  {
            strItemText = "Описание ...";
            item = _contextMenuStrip2.Items.Add(strItemText);
            if( item!=null )
	          {
              item.Tag = ewi;
              item.Enabled = true;
            }//if( item!=null )
          }//if( ewi!=null )
        }//if( dataGridView2.SelectedRows!=null && dataGridView2.SelectedRows.Count>0 )
		
        _contextMenuStrip2.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStrip2_ItemClicked);
        _contextMenuStrip2.Show(dataGridView2, pClick, ToolStripDropDownDirection.Default);
      }
      catch
      { 
      }
    }

		/// <summary>
		/// Every item this menu creates carries an EWI, so the null branch only guards against
		/// items without one.
		/// </summary>
		private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if( e.ClickedItem.Tag==null )
      {
        return;
      }

      _contextMenuStrip1.Hide();
      ShowInfo(e.ClickedItem.Tag as AbstractEWI);
      return;
    }

		/// <summary>
		/// A null Tag is the clear item and empties the lower grid; any other Tag opens the
		/// description box.
		/// </summary>
		private void contextMenuStrip2_ItemClicked(object sender,ToolStripItemClickedEventArgs e)
		{
			if( e.ClickedItem.Tag==null )
      {
        ResetPulseData();
        return;
      }

      _contextMenuStrip2.Hide();
      ShowInfo(e.ClickedItem.Tag as AbstractEWI);
      return;
		}

    /// <summary>
    /// Shows the explanation, the second out value, in a modal box whose caption ends with the EWI
    /// number, e.g. number 42 gives "Описание сообщения № 42". A fixed message replaces the text
    /// when there is no server or the lookup fails.
    /// </summary>
    private void ShowInfo(AbstractEWI ewi)
    { 
      if( ewi==null )
			{
				return;
			}

      string strCaption = "Описание сообщения № "+ewi.Number.ToString();
			string strText = "";

			string valName = "";
			string valExpl = "";
			string valTip = "";
			ErrorHint hint;
			if( _Server==null||_Server.EwiHandler==null )
			{
				strText = "Нет сервера - нет и описания";
			}
			else if( _Server.EwiHandler.GetEwiDescription(ewi, out valName, out valExpl, out hint ) == ErrorCodes.NoError ) 
			{
				strText = valExpl;
			}
			else
			{
				strText = "Не удалось получить описание ошибки";
			}

			MessageBox.Show(this,
				strText,
				strCaption,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Information);
      return;
    }

		#region Component Designer generated code
    /// <summary>
    /// Disposes designer components before the base class disposes the control and its child grids.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.dataGridView2 = new System.Windows.Forms.DataGridView();
			this.ColumnPulseType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPulseChannel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPulseNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPulseText = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPulseTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSetType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSetChannel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSetNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSetText = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSetTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToOrderColumns = true;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]{
        this.ColumnSetType,
        this.ColumnSetChannel,
        this.ColumnSetNumber,
        this.ColumnSetText,
        this.ColumnSetTime});
			this.dataGridView1.Location = new System.Drawing.Point(3, 3);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.ShowCellErrors = false;
			this.dataGridView1.ShowEditingIcon = false;
			this.dataGridView1.ShowRowErrors = false;
			this.dataGridView1.Size = new System.Drawing.Size(372, 112);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
			// 
			// dataGridView2
			// 
			this.dataGridView2.AllowUserToAddRows = false;
			this.dataGridView2.AllowUserToDeleteRows = false;
			this.dataGridView2.AllowUserToOrderColumns = true;
			this.dataGridView2.AllowUserToResizeRows = false;
			this.dataGridView2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]{
        this.ColumnPulseType,
        this.ColumnPulseChannel,
        this.ColumnPulseNumber,
        this.ColumnPulseText,
        this.ColumnPulseTime});
			this.dataGridView2.Location = new System.Drawing.Point(3, 116);
			this.dataGridView2.MultiSelect = false;
			this.dataGridView2.Name = "dataGridView2";
			this.dataGridView2.RowHeadersVisible = false;
			this.dataGridView2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView2.ShowCellErrors = false;
			this.dataGridView2.ShowEditingIcon = false;
			this.dataGridView2.ShowRowErrors = false;
			this.dataGridView2.Size = new System.Drawing.Size(372, 112);
			this.dataGridView2.TabIndex = 1;
			this.dataGridView2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView2_MouseClick);
			// 
			// ColumnPulseType
			// 
			this.ColumnPulseType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnPulseType.HeaderText = "Type";
			this.ColumnPulseType.Name = "ColumnPulseType";
			this.ColumnPulseType.ReadOnly = true;
			this.ColumnPulseType.Width = 56;
			// 
			// ColumnPulseChannel
			// 
			this.ColumnPulseChannel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnPulseChannel.HeaderText = "Chan";
			this.ColumnPulseChannel.Name = "ColumnPulseChannel";
			this.ColumnPulseChannel.ReadOnly = true;
			this.ColumnPulseChannel.Width = 57;
			// 
			// ColumnPulseNumber
			// 
			this.ColumnPulseNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnPulseNumber.HeaderText = "Nmb";
			this.ColumnPulseNumber.Name = "ColumnPulseNumber";
			this.ColumnPulseNumber.ReadOnly = true;
			this.ColumnPulseNumber.Width = 54;
			// 
			// ColumnPulseText
			// 
			this.ColumnPulseText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnPulseText.HeaderText = "Text";
			this.ColumnPulseText.Name = "ColumnPulseText";
			this.ColumnPulseText.ReadOnly = true;
			// 
			// ColumnPulseTime
			// 
			this.ColumnPulseTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.ColumnPulseTime.HeaderText = "Time";
			this.ColumnPulseTime.Name = "ColumnPulseTime";
			this.ColumnPulseTime.ReadOnly = true;
			this.ColumnPulseTime.Width = 55;
			// 
			// ColumnSetType
			// 
			this.ColumnSetType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnSetType.HeaderText = "Type";
			this.ColumnSetType.Name = "ColumnSetType";
			this.ColumnSetType.ReadOnly = true;
			this.ColumnSetType.Width = 56;
			// 
			// ColumnSetChannel
			// 
			this.ColumnSetChannel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnSetChannel.HeaderText = "Chan";
			this.ColumnSetChannel.Name = "ColumnSetChannel";
			this.ColumnSetChannel.ReadOnly = true;
			this.ColumnSetChannel.Width = 57;
			// 
			// ColumnSetNumber
			// 
			this.ColumnSetNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnSetNumber.HeaderText = "Nmb";
			this.ColumnSetNumber.Name = "ColumnSetNumber";
			this.ColumnSetNumber.ReadOnly = true;
			this.ColumnSetNumber.Width = 54;
			// 
			// ColumnSetText
			// 
			this.ColumnSetText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnSetText.HeaderText = "Text";
			this.ColumnSetText.Name = "ColumnSetText";
			this.ColumnSetText.ReadOnly = true;
			// 
			// ColumnSetTime
			// 
			this.ColumnSetTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.ColumnSetTime.HeaderText = "Time";
			this.ColumnSetTime.Name = "ColumnSetTime";
			this.ColumnSetTime.ReadOnly = true;
			this.ColumnSetTime.Width = 55;
			// 
			// ActEwiControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView2);
			this.Controls.Add(this.dataGridView1);
			this.Name = "ActEwiControl";
			this.Size = new System.Drawing.Size(378, 231);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
			this.ResumeLayout(false);
		}
    #endregion
  }
}
