/*
 * Shows the stop data of one NC channel as a tree view and keeps it current through two loops that
 * share _stop_data. A SafeCycleThread runs NcDataUpdate every 300 ms, which reads the data from
 * the server and stores it. A 500 ms WinForms timer draws the stored data on the UI thread through
 * UpdateValue, InternalUpdateValue and InternalShowData. The one-slot _guiSemaphore keeps the two
 * threads from touching _stop_data at the same time. InternalSetChannel and SetActive decide
 * whether the channel is watched, and Watch and BreakWatch set isWatched and update_counter, which
 * gate both the polling and the redrawing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;
using PcNcCommClient;
using System.Threading;

namespace WinNcTestApp
{
  //============================================================================
  public class LabChanStopDataControl : AbstractChanControlLab
  {
    // Required designer variable.
    protected System.ComponentModel.IContainer components = null;
    protected System.Windows.Forms.TreeView treeView1;

    protected System.Windows.Forms.CheckBox checkBox_update;
    protected System.Windows.Forms.Button button_save;
    protected System.Windows.Forms.Button button_load;
    protected System.Windows.Forms.Button button_from_nc;
    protected System.Windows.Forms.Button button_run;
    protected System.Windows.Forms.Timer timer_data_update;

    //------------------------------------------------------------------------
    protected Semaphore _guiSemaphore = null; //для одновременного доступа в GUI и разделяемой памяти

    /// <summary>
    /// Constructed with NcDataUpdate as its cycle body, so each cycle performs one read of the
    /// channel stop data.
    /// </summary>
    protected SafeCycleThread _nc_upd_thread = null;  //поток-цикл, опрашивающий NC

    /// <summary>
    /// Written by the polling thread and read by the UI thread, always while holding _guiSemaphore;
    /// null means there is no valid data, either because a read failed or because polling was
    /// disabled.
    /// </summary>
    protected CH_STOP_DATA _stop_data = null; //данные канала
    //------------------------------------------------------------------------

    protected bool isWatched = false; //признак того, что идет обработка
    protected bool isActive = true; //активный?
    /// <summary>
    /// Gates the timer redraw: 0 lets each tick redraw, and a positive value skips it. It starts at
    /// 1, Watch sets it to 0 and BreakWatch sets it back to 1.
    /// </summary>
    protected int update_counter = 1;

    //--------------------------------------------------------------------------
    public LabChanStopDataControl()
    {
      InitializeComponent();
      // Gives _stop_data a starting object; the first poll overwrites it or sets it to null.
      _stop_data = new CH_STOP_DATA();

      // Polling and redrawing both require this box to be checked, so updates start switched on.
      checkBox_update.Checked = true;
      // An initial count of 1 and a maximum of 1 make the semaphore act as a mutex shared by the
      // polling thread and the UI thread.
      _guiSemaphore = new Semaphore(1, 1); //только одному можно

      // this.Name is already "LabChanStopDataControl" here, because InitializeComponent has just
      // set it.
      _nc_upd_thread = new SafeCycleThread(NcDataUpdate, this.Name);
      _nc_upd_thread.CycleTimeMs = 300;
    }

    #region Component Designer generated code
    /// <summary>
    /// Besides laying out the controls, this starts timer_data_update with a 500 ms interval, so
    /// ticks begin as soon as the control exists.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.treeView1 = new System.Windows.Forms.TreeView();
      this.checkBox_update = new System.Windows.Forms.CheckBox();
      this.button_save = new System.Windows.Forms.Button();
      this.button_load = new System.Windows.Forms.Button();
      this.button_from_nc = new System.Windows.Forms.Button();
      this.button_run = new System.Windows.Forms.Button();
      this.timer_data_update = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // treeView1
      // 
      this.treeView1.Location = new System.Drawing.Point(3, 3);
      this.treeView1.Name = "treeView1";
      this.treeView1.Size = new System.Drawing.Size(488, 252);
      this.treeView1.TabIndex = 0;
      // 
      // checkBox_update
      // 
      this.checkBox_update.AutoSize = false;
      this.checkBox_update.Location = new System.Drawing.Point(7, 279);
      this.checkBox_update.Name = "checkBox_update";
      this.checkBox_update.Size = new System.Drawing.Size(61, 17);
      this.checkBox_update.TabIndex = 1;
      this.checkBox_update.Text = "Upd.";
      this.checkBox_update.UseVisualStyleBackColor = true;
      // 
      // button_save
      // 
      this.button_save.Location = new System.Drawing.Point(63, 271);
      this.button_save.Name = "button_save";
      this.button_save.Size = new System.Drawing.Size(76, 30);
      this.button_save.TabIndex = 2;
      this.button_save.Text = "Save ...";
      this.button_save.UseVisualStyleBackColor = true;
      this.button_save.Click += new System.EventHandler(this.button_save_Click);
      // 
      // button_load
      // 
      this.button_load.Location = new System.Drawing.Point(145, 271);
      this.button_load.Name = "button_load";
      this.button_load.Size = new System.Drawing.Size(76, 30);
      this.button_load.TabIndex = 3;
      this.button_load.Text = "Load ...";
      this.button_load.UseVisualStyleBackColor = true;
      this.button_load.Click += new System.EventHandler(this.button_load_Click);
      // 
      // button_from_nc
      // 
      this.button_from_nc.Location = new System.Drawing.Point(227, 271);
      this.button_from_nc.Name = "button_from_nc";
      this.button_from_nc.Size = new System.Drawing.Size(76, 30);
      this.button_from_nc.TabIndex = 4;
      this.button_from_nc.Text = "From NC";
      this.button_from_nc.UseVisualStyleBackColor = true;
      this.button_from_nc.Click += new System.EventHandler(this.button_from_nc_Click);
      // 
      // button_run
      // 
      this.button_run.Location = new System.Drawing.Point(322, 270);
      this.button_run.Name = "button_run";
      this.button_run.Size = new System.Drawing.Size(76, 31);
      this.button_run.TabIndex = 5;
      this.button_run.Text = "Run";
      this.button_run.UseVisualStyleBackColor = true;
      this.button_run.Click += new System.EventHandler(this.button_run_Click);
      // 
      // timer_data_update
      // 
      this.timer_data_update.Enabled = true;
      this.timer_data_update.Interval = 500;
      this.timer_data_update.Tick += new System.EventHandler(this.timer_data_update_Tick);
      // 
      // LabChanStopDataControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.button_run);
      this.Controls.Add(this.button_from_nc);
      this.Controls.Add(this.button_load);
      this.Controls.Add(this.button_save);
      this.Controls.Add(this.checkBox_update);
      this.Controls.Add(this.treeView1);
      this.Name = "LabChanStopDataControl";
      this.Size = new System.Drawing.Size(510, 312);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    //------------------------------------------------------------------------
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        // The polling thread is stopped before the semaphore it waits on is disposed below.
        if (_nc_upd_thread != null) 
        {
          _nc_upd_thread.Stop();
          _nc_upd_thread.Destroy();
          _nc_upd_thread = null;
        }

        if (_guiSemaphore != null)
        {
          _guiSemaphore.Dispose();
          _guiSemaphore = null;
        }

        components.Dispose();
      }
      base.Dispose(disposing);
    }

    //--------------------------------------------------------------------------
    protected override void SetActive(bool value)
    {
      // These two checks return when the requested state equals the current one; for example,
      // calling SetActive(true) while already active does nothing.
      if (isActive & value) return;
      if ((!isActive) && (!value)) return;

      isActive = value;

      // With no channel, only the flag is recorded; InternalSetChannel starts watching once a
      // channel arrives.
      if (_activeChannel == null)
        return; //нечего делать

      if ((!isActive) && isWatched)
        BreakWatch();


      if (isActive && (!isWatched))
      {
        // The ChannelDestroyed handler is subscribed again here after it was subscribed in
        // InternalSetChannel. It is removed first so that only one delegate stays on the event.
        _activeChannel.ChannelDestroyed -= new OnChannelDestroyed(activeChannel_ChannelDestroyed);
        _activeChannel.ChannelDestroyed += new OnChannelDestroyed(activeChannel_ChannelDestroyed);
        Watch();
        UpdateValue();
      }
    }

    //--------------------------------------------------------------------------
    void activeChannel_ChannelDestroyed(object sender, EventArgs args)
    {
      // BreakWatch must run while _activeChannel is still set, because it returns early on a null
      // channel and would leave isWatched true. The UpdateValue call afterwards sees the null
      // channel and clears the tree.
      BreakWatch();
      _activeChannel = null;
      UpdateValue();
    }

    //--------------------------------------------------------------------------
    protected override void InternalSetChannel(AbstractChannel channel)
    {
      //обработка того же что и есть
      if (_activeChannel == channel)
        return;

      // The old channel is unsubscribed and unwatched first, so a later destroy event from it
      // cannot reset the new channel.
      if (_activeChannel != null)
      {
        _activeChannel.ChannelDestroyed -= new OnChannelDestroyed(activeChannel_ChannelDestroyed);

        BreakWatch();
      }

      _activeChannel = channel;

      if (_activeChannel != null)
      {
        _activeChannel.ChannelDestroyed += new OnChannelDestroyed(activeChannel_ChannelDestroyed);

        // Watching starts here whatever isActive is; Watch itself checks only isWatched and the
        // channel.
        Watch();
      }

      UpdateValue();
    }

    //--------------------------------------------------------------------------
    protected virtual void Watch()
    {
      if (isWatched)
        return;

      if (_activeChannel == null)
        return;

      isWatched = true;
      // A zero counter lets the 500 ms timer redraw the tree on each tick.
      update_counter = 0;

      UpdateValue();
    }

    //--------------------------------------------------------------------------
    protected virtual void BreakWatch()
    {
      if (!isWatched)
        return;

      // With a null channel this returns before clearing isWatched, which is why the destroy
      // handler calls it before clearing the channel.
      if (_activeChannel == null)
        return;

      update_counter = 1;
      isWatched = false;
    }

    //--------------------------------------------------------------------------
    protected override void ReallocateControls()
    {
      int cx = this.ClientSize.Width; //вся внутр. длина
      int cy = this.ClientSize.Height;

      int but_height = 20; //высота кнопки

      // The tree fills everything above a 20-pixel strip of buttons.
      int tw_height = cy - but_height;
      treeView1.SetBounds(0, 0, cx, tw_height, BoundsSpecified.All);

      int x = 0;
      // The five controls share the width equally. The last button takes what remains, so the
      // integer-division remainder goes to it: with cx = 503, but_width is 100 and button_run
      // starts at x = 400 with width 103.
      int but_width = cx / 5; //ширина кнопки
      //-----
      checkBox_update.SetBounds(x, tw_height, but_width, but_height, BoundsSpecified.All);
      x+= but_width;
      //-----
      button_save.SetBounds(x, tw_height, but_width, but_height, BoundsSpecified.All);
      x += but_width;
      button_load.SetBounds(x, tw_height, but_width, but_height, BoundsSpecified.All);
      x += but_width;
      button_from_nc.SetBounds(x, tw_height, but_width, but_height, BoundsSpecified.All);
      x += but_width;
      button_run.SetBounds(x, tw_height, cx - x, but_height, BoundsSpecified.All);
      
      this.Invalidate(); //перерисовать
    }

    //--------------------------------------------------------------------------
    //главная функция, выполняющая обмен с сервером
    protected virtual void NcDataUpdate()
    {
      // Runs on the polling thread; when the control is hidden, nothing is read and _stop_data
      // stays as it is.
      if (!IsControlVisible)
        return; //не видно.

      if (_guiSemaphore != null)
        _guiSemaphore.WaitOne(); //ждем

      //эти условия нужно проверять обязательно
      if ((!isWatched) || (!checkBox_update.Checked) || (_Server == null) || (_Server.NcFunctions == null) ||
          (_Server.ConnectState != ConnectStates.Connected))
      {
        // Clearing the data when polling is not allowed means InternalUpdateValue has no stale
        // data to show later.
        _stop_data = null;

        if (_guiSemaphore != null)
          _guiSemaphore.Release(); //выходной сигнал

        return; //и выход
      }

      // The semaphore is released before the server call, so the UI thread is not blocked during
      // the NC exchange.
      if (_guiSemaphore != null)
        _guiSemaphore.Release(); //выходной сигнал

      //читаем
      CH_STOP_DATA stop_data;
      // The result goes into a local variable first and is published to _stop_data only after the
      // semaphore is taken again.
      ErrorCodes err_code = _Server.NcFunctions.GetChannelStopData(_activeChannel.Number, out stop_data);

      if (_guiSemaphore != null)
        _guiSemaphore.WaitOne(); //ждем
      
      if (err_code == ErrorCodes.NoError)
        _stop_data = stop_data;
      else
        _stop_data = null; //ошибка чтения

      if (_guiSemaphore != null)
        _guiSemaphore.Release(); //выходной сигнал
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Внутренний таймер
    /// </summary>
    private void timer_data_update_Tick(object sender, EventArgs e)
    {
      // Redrawing happens only while watching, because BreakWatch sets the counter to 1.
      if (update_counter > 0)
        return;

      UpdateValue();

      update_counter = 0;
    }

    //------------------------------------------------------------------------
    private void button_save_Click(object sender, EventArgs e)
    {
      
    }

    //------------------------------------------------------------------------
    private void button_load_Click(object sender, EventArgs e)
    {
      
    }

    //------------------------------------------------------------------------
    private void button_from_nc_Click(object sender, EventArgs e)
    {
      
    }

    //------------------------------------------------------------------------
    private void button_run_Click(object sender, EventArgs e)
    {
      
    }

    //------------------------------------------------------------------------
    // обновить значение
    // Должна быть в основном потоке ('handle creator')
    //
    protected virtual void UpdateValue()
    {
      // Any exception from the redraw is swallowed, so a bad data set cannot stop the timer loop;
      // per the comment above, this must run on the thread that owns the control handle.
      try
      {
        InternalUpdateValue();
      }
      catch
      {
      }
    }

    //------------------------------------------------------------------------
    protected virtual void InternalUpdateValue()
    {
      //По сути проверки можно убрать, но - вдруг...
      if (_activeChannel == null)
      {
        // With no channel the tree is emptied; this is how a destroyed channel clears the display.
        treeView1.Nodes.Clear();
        return; //нечего делать
      }

      if ((!isWatched) || (!checkBox_update.Checked) || (_Server == null) || (_Server.NcFunctions == null) ||
          (_Server.ConnectState != ConnectStates.Connected))
        return;

      TreeNode spin_node = null;

      if (_guiSemaphore != null)
        _guiSemaphore.WaitOne(); //ждем

      if (_stop_data == null)
      {
        // The root node is reused if it exists, so an error replaces the root's text in place and
        // its child nodes stay as they were.
        if (treeView1.Nodes.Count <= 0)
          spin_node = treeView1.Nodes.Add("");
        else
          spin_node = treeView1.Nodes[0];

        spin_node.Text = "Error of GetChannelStopData()";
      }
      else
      {
        ShowData(_stop_data);
      }

      if (_guiSemaphore != null)
        _guiSemaphore.Release(); //выходной сигнал
    }

    //------------------------------------------------------------------------
    protected virtual void ShowData(CH_STOP_DATA stop_data)
    {
      try
      {
        InternalShowData(stop_data);
      }
      catch
      {
      }
    }

    //------------------------------------------------------------------------
    protected virtual void InternalShowData(CH_STOP_DATA stop_data)
    {
      TreeNode spin_node = null;
      String s;
      int i = 0;

      TreeNode axis_node = null;
      TreeNode spindle_node = null;
      TreeNode g_vector_node = null;
      TreeNode m_vector_node = null;
      TreeNode t_vector_node = null;

      AbstractAxis axis = null;

      // BeginUpdate stops the tree from repainting until EndUpdate in the finally block, which
      // also runs on the early return for null data.
      treeView1.BeginUpdate();
      try
      {
        //сделать рутовую ноду
        if (treeView1.Nodes.Count <= 0)
          spin_node = treeView1.Nodes.Add("");
        else
          spin_node = treeView1.Nodes[0];

        if (stop_data == null)
        {
          spin_node.Text = "EmptyData";
          return;
        }

        s = GetRootText(stop_data);
        // The root text is assigned only when it differs, which avoids resetting an unchanged
        // node.
        if (spin_node.Text != s)
          spin_node.Text = GetRootText(stop_data); //название ноды главное - ПОТОКА

        LabTreeViewUtilities.SetTreeNodeText(spin_node, "StopDT", "DT: " + stop_data.StopDataTime.ToString());

        LabTreeViewUtilities.SetTreeNodeText(spin_node, "Filepos", stop_data.GetFpString());

        s = String.Format("Mode: {0} State: {1} Kinematic: {2}",
                    stop_data.Mode.ToString(), stop_data.State.ToString(), stop_data.Kinematic.ToString());
        LabTreeViewUtilities.SetTreeNodeText(spin_node, "Kanal", s);
        // The root is highlighted green while the channel reports it is active.
        if (stop_data.IsActive)
          LabTreeViewUtilities.SetTreeNodeBackColor(spin_node, Color.Green);
        else
          LabTreeViewUtilities.SetTreeNodeBackColor(spin_node, SystemColors.Window);

        s = "Pos: ";
        // ax_nums holds 1-based axis numbers, and 0 marks an unused slot. Each position is scaled
        // by that axis's PosDiscr: with ax_nums[2] = 3, AxesList.GetAt(2) is used, and PosDiscr
        // 0.001 times stop_pos[2] = 12345 prints as "12.345".
        for (i = 0; i < 16; i++)
        {
          if ((stop_data.GetData().ax_nums != null) && (stop_data.GetData().ax_nums[i] > 0) &&
              (_Server != null) && (_Server.AxesList != null))
          {
            axis = _Server.AxesList.GetAt(stop_data.GetData().ax_nums[i] - 1);
            if (axis != null)
            {
              s += " " + (axis.PosDiscr * stop_data.GetData().stop_pos[i]).ToString("F3");
            }
          }
        }
        LabTreeViewUtilities.SetTreeNodeText(spin_node, "StopPos", s);

        //----------------------------------------------
        axis_node = LabTreeViewUtilities.SetTreeNodeText(spin_node, "Axes", "Оси");
        // Only slots with a positive axis number get an "Ax<i>" node. The text defaults to
        // GetAxInfoString(i) and is replaced by the detailed line when the axis is found in the
        // server's list.
        for (i = 0; i < 16; i++)
        {
          s = stop_data.GetAxInfoString(i);

          if (stop_data.GetData().ax_nums != null)
          {
            if (stop_data.GetData().ax_nums[i] > 0)
            {              
              if ((stop_data.GetData().ax_nums[i] > 0) && (_Server != null) && (_Server.AxesList != null))
              {
                axis = _Server.AxesList.GetAt(stop_data.GetData().ax_nums[i] - 1);
                if (axis != null)
                {
                  s = String.Format("{0}: ax. {1} idx:{2} pos_d:{3} ",
                    i + 1,
                    stop_data.GetData().ax_nums[i],
                    stop_data.GetData().prog_coord_idx[i],
                    (axis.PosDiscr * stop_data.GetData().stop_pos[i]).ToString("F3"));
                }
              }

              LabTreeViewUtilities.SetTreeNodeText(axis_node, "Ax" + i.ToString(), s);
            }
          }
        }

        //----------------------------------------------
        spindle_node = LabTreeViewUtilities.SetTreeNodeText(spin_node, "Spindles", "Шпиндели");
        // The loop bounds here and below (4, 64, 16, 4) are fixed; an array shorter than its bound
        // throws, ShowData swallows the exception, and the later groups are not updated on that
        // pass.
        for (i = 0; i < 4; i++)
        {
          if ((stop_data.GetData().ax_nums != null) && (stop_data.GetData().sp_vel_dbl != null))
          {
            s = String.Format("Sp {0} ax_num: {1}, val: {2}",
                i + 1,
                stop_data.GetData().sp_ax_nums[i],
                stop_data.GetData().sp_vel_dbl[i].ToString("G"));
            LabTreeViewUtilities.SetTreeNodeText(spindle_node, "G" + i.ToString(), s);
          }
        }

        //----------------------------------------------
        g_vector_node = LabTreeViewUtilities.SetTreeNodeText(spin_node, "G-Vector", "G-Vector");
        for (i = 0; i < 64; i++)
        {
          if (stop_data.GetData().g_vector_sint16 != null)
          {
            s = String.Format("G{0}", stop_data.GetData().g_vector_sint16[i]);
            LabTreeViewUtilities.SetTreeNodeText(g_vector_node, "G" + i.ToString(), s);
          }
        }

        //----------------------------------------------
        m_vector_node = LabTreeViewUtilities.SetTreeNodeText(spin_node, "M-Vector", "M-Vector");
        for (i = 0; i < 16; i++)
        {
          if (stop_data.GetData().m_vector_sint16 != null)
          {
            s = String.Format("M{0}", stop_data.GetData().m_vector_sint16[i]);
            LabTreeViewUtilities.SetTreeNodeText(m_vector_node, "M" + i.ToString(), s);
          }
        }

        //----------------------------------------------
        t_vector_node = LabTreeViewUtilities.SetTreeNodeText(spin_node, "T-Vector", "T-Vector");
        for (i = 0; i < 4; i++)
        {
          if (stop_data.GetData().t_vector_sint16 != null)
          {
            s = String.Format("T{0}", stop_data.GetData().t_vector_sint16[i]);
            LabTreeViewUtilities.SetTreeNodeText(t_vector_node, "T" + i.ToString(), s);
          }
        }
        //----------------------------------------------
        LabTreeViewUtilities.SetTreeNodeText(spin_node, "Versions", stop_data.Versions);


        // The root is expanded only when collapsed, so the call is skipped on redraws where it is
        // already open.
        if (!spin_node.IsExpanded)
          spin_node.Expand();
      }
      finally
      {
        treeView1.EndUpdate(); //показать ! ! !
      }
    }

    //------------------------------------------------------------------------
    protected virtual String GetRootText(CH_STOP_DATA stop_data)
    {
      if (stop_data == null)
        return "EmptyData";
      
      string s = "";
      // Builds a two-flag summary; an active channel that is not running gives "ACT+, RUN-".
      if (stop_data.IsActive) s += "ACT+"; else s += "ACT-";

      if (stop_data.IsRun) s += ", RUN+"; else s += ", RUN-";

      return s;
    }

  }
}
