/*
 * Shows the server's machine parameters in a property grid, tracks whether the operator has
 * unsaved edits, and writes those edits back. Link binds the control to a server: it subscribes to
 * parameter updates and session state changes, points the grid at the data holder and clears the
 * modified flag. Update and session events can arrive off the UI thread, so grid refreshes and
 * enable changes are posted through BeginInvoke. Write applies the changes and keeps the modified
 * flag set when applying fails.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
  public class MachParamControl : BasePropControl
  {
					
    #region Поля и свойства
    public MachParamData _MachParamData;
    #endregion // Поля и свойства

    #region Конструкторы
		public MachParamControl()
    {
    }
    #endregion // Конструкторы

    #region Методы

    /// <summary>
    /// Flags pending edits and redraws the grid so it shows values changed outside it;
    /// OnModifiedChanged lets listeners react to the new flag.
    /// </summary>
    public void InvalidateParams()
    {
			IsModified = true;
			propertyGrid1.Refresh();
      OnModifiedChanged();
      
    }

    /// <summary>
    /// Needs a linked server, because Server.MachParams is dereferenced without a null check.
    /// </summary>
    public void ResetParams()
    {
      Server.MachParams.Update();
      IsModified = false;					
			propertyGrid1.Refresh();
      OnModifiedChanged();      
    }

    /// <summary>
    /// With a null server, only the OnUpdate subscription of the previously bound data is removed;
    /// _MachParamData keeps its reference.
    /// </summary>
    public void Link(AbstractServer server)
    {
      Server = server;
      if (Server != null)
      {
        _MachParamData = Server.MachParams;
        if (_MachParamData != null)
        {
          _MachParamData.OnUpdate += _MachParamData_OnUpdate;
        }
      }
      else if (_MachParamData != null)
      {
        _MachParamData.OnUpdate -= _MachParamData_OnUpdate;
      }

      if (_MachParamData != null)
      {
        propertyGrid1.SelectedObject = _MachParamData.DataHolder;
      }

      if (Server != null)
      {
        Server.Session.NewSessionState += Session_NewSessionState;
      }
      propertyGrid1.Refresh();
      IsModified = false;
      OnModifiedChanged();
    }

    private void SetEnabled(bool enabled)
    {
      Enabled = enabled;
    }

    private void SafeSetEnabled(bool enabled)
    {
      if (InvokeRequired)
      {
        // Without a window handle there is nothing to post to, so the enable change is dropped.
        if (!IsHandleCreated)
        {
          return;
        }
        DlgBool invoker = SetEnabled;
        BeginInvoke(invoker, enabled);
      }
      else
      {
        SetEnabled(enabled);
      }
    }

    private void Session_NewSessionState(object sender, ChangeSessionStateEventArgs args)
    {
      // Any other update kind leaves Enabled unchanged.
      switch (args.updateKind)
      {
        case SessionUpdateKind.End:
          SafeSetEnabled(false);
          break;
        case SessionUpdateKind.Start:
          SafeSetEnabled(true);
          break;
      }
    }

    private void _MachParamData_OnUpdate(object sender, EventArgs e)
    {
      UpdateValues();
    }

    public void UpdateValues()
    {
      if (_MachParamData != null)
      {
        DlgVoid invoker = () => propertyGrid1.Refresh();
        if (InvokeRequired)
        {
          // Posting asynchronously means the thread raising OnUpdate does not wait for the grid to
          // redraw.
          BeginInvoke(invoker);
        }
        else
        {
          invoker();
        }
      }
    }
            
    public void Write()
    {
			if (_MachParamData != null)
      {
        Trace.WriteLine(string.Format("Начинаем запись машпараметров"));

        ErrorCodes error = _MachParamData.ApplyChanges();

        Trace.WriteLine(string.Format("Закончили запись машпараметров с результатом {0}", error.ToString()));

        if (error != ErrorCodes.NoError)
        {
          // A version mismatch gets its own message; every other error code shares the generic
          // one.
          if (error == ErrorCodes.VersionError)
          {
            PCNCMessageBox.Show("Ошибка записи маш. параметров в ядро. Не совпадает версия.");
          }
          else
          {
            PCNCMessageBox.Show("Ошибка сохранения маш. параметров.");
          }
          return; // Если ошибка сохранения, то выходим не сбросив флаг модифицированности. 
                  // Т.к. оператор может нажата кнопку снова.
        }        
      }

      // Also reached when no data is bound, so Write then only clears the flag.
      IsModified = false;
			OnModifiedChanged();
		}
    #endregion // Методы
  }
}
