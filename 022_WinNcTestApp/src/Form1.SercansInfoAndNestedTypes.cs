/*
 * Shows the live state of a SERCANS card and its drives on the form, and declares helper types
 * used by the form. UpdateSercansInfo first checks the client, the connection and the SERCOS
 * driver, and asks the driver for the card's mapped address. That address is then passed to
 * UpdateDriveInfo, UpdateMemInfo and UpdatePhaseInfo, which fill the info text, the memory dump
 * box and the phase box. Any failed check clears the display and disables the SERCANS buttons,
 * while a full pass enables them again. NamedSharedMemortyHandler wraps a named shared memory
 * region opened through Form1's Rt* functions: call Init, then ReadInt32 or WriteInt32, then
 * Destroy.
 */
using PcNcCommClient;
using EvvaVo;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinNcTestApp
{
  public partial class Form1 : BaseNcForm, IMainNcControlReceiver
  {
    /// <summary>
    /// Holds one open shared memory handle and its mapped pointer; Init releases any earlier
    /// mapping first, so one instance can be reused for another name.
    /// </summary>
    public class NamedSharedMemortyHandler
    {
      /// <summary>
      /// Windows section-object access right masks; SECTION_ALL_ACCESS ORs the standard required
      /// rights with the five section flags above it.
      /// </summary>
      public static UInt32 SECTION_QUERY = 0x0001;
      public static UInt32 SECTION_MAP_WRITE = 0x0002;
      public static UInt32 SECTION_MAP_READ = 0x0004;
      public static UInt32 SECTION_MAP_EXECUTE = 0x0008;
      public static UInt32 SECTION_EXTEND_SIZE = 0x0010;
      public static UInt32 SECTION_MAP_EXECUTE_EXPLICIT = 0x0020; // не включается в SECTION_ALL_ACCESS
      public static UInt32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
      public static UInt32 SECTION_ALL_ACCESS = STANDARD_RIGHTS_REQUIRED | SECTION_QUERY |
                                                SECTION_MAP_WRITE |
                                                SECTION_MAP_READ |
                                                SECTION_MAP_EXECUTE |
                                                SECTION_EXTEND_SIZE;
      public static UInt32 FILE_MAP_ALL_ACCESS = SECTION_ALL_ACCESS;


      /// <summary>
      /// Flags passed to RtOpenSharedMemory; the two bits do not overlap, so adding them gives the
      /// same result as OR, which is 0x03.
      /// </summary>
      public static UInt32 SHM_MAP_READ = 0x01;
      public static UInt32 SHM_MAP_WRITE = 0x02;
      public static UInt32 SHM_MAP_ALL_ACCESS = SHM_MAP_WRITE + SHM_MAP_READ;

      /// <summary>
      /// Set by Init and reset to zero by Destroy; nothing in the shown members reads it or uses it
      /// to bound offsets.
      /// </summary>
      protected UInt32 _mem_size = 0;

      protected IntPtr _file_handle = IntPtr.Zero;
      protected IntPtr _mem_ptr = IntPtr.Zero;

      public NamedSharedMemortyHandler()
      {
        _file_handle = IntPtr.Zero;
        _mem_ptr = IntPtr.Zero;
      }

      /// <summary>
      /// Returns true when either the handle or the pointer is non-zero, so a half-opened state
      /// also counts as created.
      /// </summary>
      public bool IsCreated
      {
        get
        {
          if (_file_handle == IntPtr.Zero && _mem_ptr == IntPtr.Zero)
          {
            return false;
          }

          return true;
        }
      }

      /// <summary>
      /// Raw mapped address, IntPtr.Zero when nothing is mapped; it must not be used after Destroy.
      /// </summary>
      public IntPtr Memory
      {
        get
        {
          return _mem_ptr;
        }
      }


      /// <summary>
      /// Returns true only when both the handle and the mapped pointer come back non-zero; mem_size
      /// is stored but is not passed to the open call.
      /// </summary>
      public bool Init(string name, UInt32 mem_size)
      {
        // Releases any previous mapping so that reopening does not leak the old handle.
        Destroy();

        // RtOpenSharedMemory returns the handle and writes the mapped address into _mem_ptr
        // through the ref argument.
        _file_handle = Form1.RtOpenSharedMemory(SHM_MAP_ALL_ACCESS, false, name, ref _mem_ptr);

        if ((_file_handle == IntPtr.Zero) || (_mem_ptr == IntPtr.Zero))
        {
          return false;
        }

        _mem_size = mem_size;
        return true;
      }

      /// <summary>
      /// Each release runs in its own try, so a failed unmap still lets the handle be closed. All
      /// fields end up zero, so a second call does nothing.
      /// </summary>
      public void Destroy()
      {
        try
        {
          if (_mem_ptr != IntPtr.Zero)
            Form1.RtUnmapSharedMemory(_mem_ptr);
        }
        catch
        {
        }

        _mem_ptr = IntPtr.Zero;

        try
        {
          if (_file_handle != IntPtr.Zero)
              Form1.RtCloseHandle(_file_handle);
        }
        catch
        {
        }

        _file_handle = IntPtr.Zero;

        _mem_size = 0;
      }


      /// <summary>
      /// Returns false only when no memory is mapped. The offset is a byte offset from the start of
      /// the mapping.
      /// </summary>
      public bool WriteInt32(Int32 data, UInt32 offset)
      {
        if (_mem_ptr == IntPtr.Zero)
        {
          return false;
        }

        try
        {
          Marshal.WriteInt32(_mem_ptr, (int)offset, data);
        }
        catch
        {

        }
        return true;
      }


      /// <summary>
      /// Leaves data unchanged when no memory is mapped, and then returns false.
      /// </summary>
      public bool ReadInt32(ref Int32 data, UInt32 offset)
      {
        if (_mem_ptr == IntPtr.Zero)
        {
          return false;
        }

        try
        {
          data = Marshal.ReadInt32(_mem_ptr, (int)offset);
        }
        catch
        {

        }
        return true;
      }

    }

    protected void UpdateSercansInfo()
    {
      // The method sets control text, so it does nothing until the window handle exists.
      if(!this.IsHandleCreated)
      {
        return;
      }


      // The start tick is used at the end to report how long one refresh took, in milliseconds.
      int time = Environment.TickCount;

      NcDriverSercansData sercansData = new NcDriverSercansData();
      sercansData.Reset();
      // Get_Sercans_2 asks the driver to fill in MappedAddress for the Sercos2 card; that address
      // drives all later reads.
      sercansData.Command = SercansCommands.Get_Sercans_2;
      sercansData.SercansType = InterruptHandlerType.Sercos2;


      int n = 0;
      // The || chain short-circuits left to right, so client and NcFunctions are tested for null
      // before they are dereferenced. n is the count reported by IsDriverLoaded, and a
      // MappedAddress of zero means the card is not mapped.
      if (client==null || !client.IsConnected || client.NcFunctions==null || client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError ||
          client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out n) != ErrorCodes.NoError || n <= 0 ||
          client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData) != ErrorCodes.NoError ||
          sercansData.MappedAddress == 0)
      {
        // Clears the phase and state displays so that values from an earlier pass are not left
        // showing.
        textBox_Phase.Text = "";
        label_sercos_state.Text = "----";

        EnableSercansButtons(false);

        SetSercosInfo("Нет клиента, соединения, драйвера или SERCANS-а");

        return;
      }


      UInt64 sercansAddress = sercansData.MappedAddress;

      string infoString = "";


      NcDriverDiagData driverDiagData;
      // If the diagnostic data cannot be read, the state label is left as it was and only an error
      // line is added.
      ErrorCodes err = client.NcFunctions.GetDriverDiagData(NcDriverType.SERCOS, out driverDiagData);
      if (err != ErrorCodes.NoError)
      {
        infoString += "\r\nНе удалось получить данные драйвера";
      }
      else
      {
        infoString += "SERCANS есть, прерываний " + driverDiagData.InterruptCounter.ToString();

        UInt32 syncErrCount = 0;
        if (client.Sercans_SysChan_GetSyncErrorCounter(InterruptHandlerType.Sercos2, out syncErrCount) == ErrorCodes.NoError)
        {
          infoString += ", syncerr. " + syncErrCount.ToString();
        }


        UInt32 sercansState = 0;
        string sercansStateStr = "";
        // The number is shown first, followed by a name when a case matches. For example, 2 gives
        // "2 Start", 0x521 gives "1313 Error", and an unlisted value such as 7 gives just "7".
        if (SercosUtilites.SercosGetState(client.NcFunctions, out sercansState) != ErrorCodes.NoError)
        {
          sercansStateStr = "err get state";
        }
        else
        {
          sercansStateStr = sercansState.ToString();
          switch (sercansState)
          {
            case 0: sercansStateStr += " Unk"; break;
            case 1: sercansStateStr += " Init"; break;
            case 2: sercansStateStr += " Start"; break;
            case 3: sercansStateStr += " Run thread"; break;
            case 0x521: sercansStateStr += " Error"; break;
          }
        }

        label_sercos_state.Text = sercansStateStr;
      }


      // These three run on every connected pass, even when the diagnostic read above failed. Each
      // receives the mapped card address.
      UpdateDriveInfo(sercansAddress, ref infoString);

      UpdateMemInfo(sercansAddress);

      UpdatePhaseInfo(sercansAddress);


      int time2 = Environment.TickCount;
      // Both values come from Environment.TickCount, so the difference is elapsed milliseconds for
      // this refresh.
      int dtime = time2 - time;
      infoString += "\r\n info cycle time = " + dtime.ToString() + " ms";

      SetSercosInfo(infoString);

      EnableSercansButtons(true);
    }

    /// <summary>
    /// Appends a summary of the drives to text. It scans drive indices 0 to 31, keeps drives whose
    /// read succeeds with type Sercos2 and a non-zero address, and adds flags to text for each one.
    /// </summary>
    private void UpdateDriveInfo(UInt64 sercansAddress, ref string text)
    {
      text += "\r\nDRV m.p. addr.: ";

      NcDriverDrvStdData data = new NcDriverDrvStdData();

      // minAddr ends up holding the address of the first matching drive in index order, which is
      // not necessarily the smallest address. Zero means no drive matched.
      UInt16 minAddr = 0;
      UInt16 minAddrIndex = 0;
      for (UInt16 i = 0; i < 32; i++)
      { 
        data.Reset();
        data.DriveIndex = i;
        if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref data)==ErrorCodes.NoError && data.DriveType==InterruptHandlerType.Sercos2 && data.DriveAddress!=0)
        {
          if (minAddr == 0)
          {
            minAddr = data.DriveAddress;
            minAddrIndex = i;
          }
          text += " " + data.DriveAddress.ToString();
          // Each drive adds its address followed by four +/- flags, for example " 3 +RD  -ACT  +EN
          // -EmSt ".
          if (data.CurData.IsDriveReady)
          {
            text += " +RD ";
          }
          else
          {
            text += " -RD ";
          }

          if (data.CmdData.Active)
          {
            text += " +ACT ";
          }
          else
          {
            text += " -ACT ";
          }

          if (data.CmdData.Enable)
          {
            text += " +EN ";
          }
          else
          {
            text += " -EN ";
          }

          if (data.IsEmergencyStopped)
          {
            text += " +EmSt ";
          }
          else
          {
            text += " -EmSt ";
          }
        }

      }


      // With no matching drive, text keeps only the header and the mode and position parts are
      // skipped.
      if (minAddr == 0)
        return;



      HMI_SERVICE_CHN hmiData = new HMI_SERVICE_CHN();
      // Reads S parameter 0x1A8 of the first matching drive. A first word of zero prints OM, any
      // other value prints PM, and a failed read prints xM.
      if (client.Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.S, 0, 0x1A8, 0, 0, minAddr, out hmiData) == ErrorCodes.NoError)
      {
        if (hmiData.Data.uWord[0] == 0)
        {
          text += " OM";
        }
        else
        {
          text += " PM";
        }
      }
      else
      {
        text += " xM";
      }





      // data still holds the last index read by the loop, so the first matching drive is read
      // again before its fields are printed.
      data.Reset();
      data.DriveIndex = minAddrIndex;
      if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref data) != ErrorCodes.NoError)
      {
        return;
      }
      text += "\r\n1st DRV: Addr. " + data.DriveAddress.ToString();



      SERCOS_INTERRUPT_SOURCES interruptSource = null;
      if (client.Sercans_Hmi_GetInterruptSources(InterruptHandlerType.Sercos2,out interruptSource)==ErrorCodes.NoError)
      {
        // Prints the interrupt source mask in binary, so a value of 5 appears as "101".
        text += " INT: " + Convert.ToString((int)interruptSource.Sources, 2);
      }





      text += "\r\nCycleR. 0x" + data.CycleReadAddress.ToString("X");
      text += "\r\nCycleW. 0x" + data.CycleWriteAddress.ToString("X");
      text += "\r\n";


      double curPos = data.CurData.CurPos;
      double curVel = data.CurData.CurVel;
      double cmdPos = data.CmdData.CmdPos;
      double cmdVel = data.CmdData.CmdVel;


      try
      {
        // The index is looked up in the machine parameters. If that lookup or anything up to the
        // end of the try throws, the catch prints the raw values instead.
        DriveMachParamHolder machAx = client.MachParams.DataHolder.Drives[data.DriveIndex];


        // Converts raw drive units with the axis discretization factor. For example, a CurPos of
        // 1000 with a factor of 0.001 gives 1.00000 mm.
        double curPosMM = curPos * machAx.GetPosDiscr(true);
        double curVelMMSEC = curVel * machAx.GetVelDiscr(true);

        double cmdPosMM = cmdPos * machAx.GetPosDiscr(true);
        double cmdVelMMSEC = cmdVel * machAx.GetVelDiscr(true);

        text += "cur: Pos " + data.CurData.CurPos.ToString() + " (" + curPosMM.ToString("F5") + " mm)";
        text += " Vel = " + data.CurData.CurVel.ToString();

        text += "\r\n";

        text += "cmd: Pos " + data.CmdData.CmdPos.ToString() + " (" + cmdPosMM.ToString("F5") + " mm)";
        text += ", Vel = " + data.CmdData.CmdVel.ToString();
      }
      catch
      {
        text += "curPos = " + curPos.ToString("F3");
        text += ", curVel = " + curVel.ToString("F3");

        text += "\r\n";

        text += "cmdPos = " + cmdPos.ToString("F3");
        text += ", cmdVel = " + cmdVel.ToString("F3");


      }

      client.Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.S, 0, 0x1A8, 0, 0, minAddr, out hmiData);
    }

    /// <summary>
    /// Builds a hex and character dump of 0x80 bytes of card memory, starting at
    /// _sercans_mem_shift, and puts it in textBox_SercosMemInfo.
    /// </summary>
    private void UpdateMemInfo(UInt64 sercansAddress)
    {
      string memInfoString = "";

      // The window is clamped so that it ends before _sercans_max_mem_shift. This needs that limit
      // to be above 0x80, or the unsigned subtraction below wraps.
      UInt32 dataShift = _sercans_mem_shift;
      if (dataShift >= _sercans_max_mem_shift)
      {
        dataShift = _sercans_max_mem_shift - 1;
      }


      UInt32 needRead = 0x80;

      UInt32 shiftOfEnd = dataShift + 0x80;
      if (shiftOfEnd >= _sercans_max_mem_shift)
      {
        shiftOfEnd = _sercans_max_mem_shift - 1;
      }

      // Worked example with a limit of 0x1000 and a shift of 0xFF0: shiftOfEnd becomes 0xFFF, so
      // dataShift moves back to 0xF7F and the loop still covers 0x80 bytes.
      if (dataShift + needRead > shiftOfEnd)
      {
        dataShift = shiftOfEnd - needRead; // чтобы не вылезти за пределы выделенного массива
      }

      Byte[] readData = null;

      UInt32 memAddr = dataShift;


      try
      {
        NcDriverMemMapData e = new NcDriverMemMapData();
        // The read starts at the mapped card address plus the clamped offset, with the length
        // fixed at 0x80.
        e.InitForRead(sercansAddress + dataShift, needRead);

        ErrorCodes err = client.NcFunctions.DriverMemMapRead(NcDriverType.SERCOS, ref e);
        if (err != ErrorCodes.NoError)
        {
          SetSercosInfo("Не удалось прочитать то, что находится по адресу 0x" + sercansAddress.ToString("X"));
          return;
        }
        readData = e.Data;
      }
      catch
      {
        SetSercosInfo("Вылетела птичка");
        return;
      }

      UInt32 cnt = 0;


      try
      {

        // Each line starts with the offset from the card address, not the absolute address,
        // followed by eight hex bytes.
        for (memAddr = dataShift; memAddr < shiftOfEnd; memAddr++)
        {
          // When eight bytes have been printed, the same eight bytes are appended as characters,
          // using readData[memAddr - dataShift + i - 8] to step back over them. Bytes from 30 to
          // 126 print as characters and all others as dots.
          if (cnt == 8)
          {
            memInfoString += "  ";
            for (int i = 0; i < 8; ++i)
            {
              if (readData[memAddr - dataShift + i - 8] >= 30 && readData[memAddr - dataShift + i - 8] <= 126)
              {
                memInfoString += ((char)readData[memAddr - dataShift + i - 8]).ToString();
              }
              else
              {
                memInfoString += ".";
              }
              memInfoString += " ";
            }
            cnt = 0;
            memInfoString += "\r\n";
          }
          if (cnt == 0)
          {
            memInfoString += "0x" + memAddr.ToString("X6") + ": ";
          }
          memInfoString += readData[memAddr - dataShift].ToString("X2") + " ";
          cnt++;

        }
      }
      catch
      {
        SetSercosInfo("Вылетела птичка 2");
        return;
      }

      textBox_SercosMemInfo.Text = memInfoString;
    }

    /// <summary>
    /// Reads the current communication phase through the same driver call, using the
    /// SysChan_GetPhase command. The reply must be exactly two bytes.
    /// </summary>
    private void UpdatePhaseInfo(UInt64 sercansAddress)
    {
      NcDriverSercansData iData = new NcDriverSercansData();
      iData.Reset();
      iData.MappedAddress = sercansAddress;
      iData.Command = SercansCommands.SysChan_GetPhase;
      iData.SercansType = InterruptHandlerType.Sercos2;

      if(client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref iData)!=ErrorCodes.NoError || iData.Size!=2)
      {
        // On failure the message goes to the SERCOS output, and the phase box keeps its previous
        // text.
        AddStringToSercosOutput("error of SysChan_GetPhase");
        return;
      }

      
      bool err = false;
      // The two bytes are decoded in the machine's byte order. Values 0 to 4 are shown as "Phase
      // n", and anything larger is shown as "<->".
      UInt16 phase = BitConverter.ToUInt16(iData.Data,0);
      if(phase>4)
      {
        err = true;
      }
      
      if (err)
      {
        textBox_Phase.Text = "<->";
        return;
      }

      textBox_Phase.Text = "Phase " + phase.ToString();
    }


    /// <summary>
    /// Switches every SERCANS action button together. It is called with false when any connection
    /// check fails and with true after a full refresh.
    /// </summary>
    private void EnableSercansButtons(bool enable)
    {
      button_SercosTest.Enabled = enable;
      button_sercos_off.Enabled = enable;
      button_sercos_on.Enabled = enable;
      button_set_min_interrupt.Enabled = enable;
      button_set_at_interrupt.Enabled = enable;
      button_set_max_interrupt.Enabled = enable;
      button_sercans_set_phase_0.Enabled = enable;
      button_sercans_set_phase_1.Enabled = enable;
      button_sercans_set_phase_2.Enabled = enable;
      button_sercans_set_phase_3.Enabled = enable;
      button_sercans_set_phase_4.Enabled = enable;
      button_sercans_clear_error.Enabled = enable;
      button_sercans_clear_all_errors.Enabled = enable;
      button_param_type.Enabled = enable;
      button_param_read.Enabled = enable;
      button_store_sercans_params.Enabled = enable;

      button_sercans_dr_to_OM.Enabled = enable;
      button_sercans_dr_to_PM.Enabled = enable;

      button_sercos_dr_act.Enabled = enable;
      button_sercos_dr_deact.Enabled = enable;




      button_sercos_test_0.Enabled = enable;
      button_sercos_test_1.Enabled = enable;

      button_sercos_dr_en.Enabled = enable;
      button_sercos_dr_dis.Enabled = enable;

      button_sercans_reinit_drives.Enabled = enable;
    }


    private void UpdateParamTypeButton()
    {
      // Shows the current _param_type value as the button caption.
      button_param_type.Text = this._param_type.ToString();
    }

    /// <summary>
    /// Делегат возвращает значение типа bool и не принимает аргументов.
    /// </summary>
    public delegate Boolean DlgBoolVoid();

    /// <summary>
    /// Callback shape taking a channel and a text string.
    /// </summary>
    private delegate void DlgOverInfo(AbstractChannel channel, string text);

    /// <summary>
    /// Делегат не принимает аргументов и ничего не возвращает.
    /// </summary>
    public delegate void DlgVoidVoid();

    /// <summary>
    /// Делегат не возвращает результата и принимает в качестве аргумента результат выполнения соответствующего метода.
    /// </summary>
    public delegate void DlgVoidBool(Boolean data);

    /// <summary>
    /// Определенный пользователем делегат, который принимает целочисленный результат и не возвращает его.
    /// </summary>
    public delegate void DlgVoidInt(Int32 data);

    /// <summary>
    /// Определенный пользователем делегат, который принимает канал и ничего не возвращает.
    /// </summary>
    public delegate void DlgVoidChannel(AbstractChannel channel);

    /// <summary>
    /// Порт управления Драйвером Устройства.
    /// </summary>
    public class forPort
    {


      /// <summary>
      /// Номер CAN канала Устройства.
      /// </summary>
      public static Byte chan = 0xFF;

      /// <summary>
      /// BTR0 канала Устройства.
      /// </summary>
      public static Byte bt_0 = 0x00;

      /// <summary>
      /// BTR1 канала Устройства.
      /// </summary>
      public static Byte bt_1 = 0x00;
    }

    /// <summary>
    /// Системные настройки.
    /// </summary>
    public class Settings
    {
      /// <summary>
      /// Результат выполнения операций с каналом Устройства.
      /// </summary>
      public static Int32 res = 0;


      /// <summary>
      /// Возникла ошибка при работе с Драйвером Устройства.
      /// </summary>
      public static Boolean reserror = true;

    }


    /// <summary>
    /// Класс обновления данных.
    /// </summary>
    public class NcUpdatedData
    {

      /// <summary>
      /// Время регистрации пакета данных.
      /// </summary>
      public DateTime dt_nc;

      /// <summary>
      /// Тики процессора для определения момент приема пакета данных.
      /// </summary>
      public UInt64 mks;

      /// <summary>
      /// Конструктор обновления данных.
      /// </summary>
      public NcUpdatedData()
      {
        // Records the local time at construction. mks starts at zero, and nothing in this
        // constructor sets it later.
        this.dt_nc = DateTime.Now;
        this.mks = 0;
      }

    }


    /// <summary>Класс общих констант.</summary>
    public static class Common
    {
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_1M_bt0 = 0x00;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_1M_bt1 = 0x14;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_800K_bt0 = 0x00;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_800K_bt1 = 0x16;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_500K_bt0 = 0x00;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_500K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_250K_bt0 = 0x01;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_250K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_125K_bt0 = 0x03;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_125K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_50K_bt0 = 0x09;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_50K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_20K_bt0 = 0x18;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_20K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_10K_bt0 = 0x31;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte BCI_10K_bt1 = 0x1C;

      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte CIO_BLOCK = 0x01;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte CIO_CAN11 = 0x02;
      /// <summary>
      /// Константа.
      /// </summary>
      public const Byte CIO_CAN29 = 0x04;

    }


    /// <summary>
    /// Pos is the first member, so default(RegulatorActionTypes) is Pos.
    /// </summary>
    private enum RegulatorActionTypes
    {
      Pos,
      Vel,
      Torq
    }


    /// <summary>
    /// none is the first member, so default(RegulatorsRowsTypes) is none.
    /// </summary>
    private enum RegulatorsRowsTypes
    {
      none,
      driveAx,
      driveType,
      driveMode,
      driveCmdPos,
      driveCurPos,
      driveDeltaPos,
      driveCmdVel,
      driveCurVel,
      driveDeltaVel,
      driveCmdAcc,
      driveCurAcc,
      driveIntCmdVel,
      driveIntCmdTorq,
      driveZeroShift,
      driveExtEnc,
    }


    /// <summary>
    /// Pack = 1 with sequential layout removes padding, so the native layout is 18 bytes: id (4),
    /// data (8, inline), len (1), flags (1) and ts (4).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct canmsg_t
    {
      [MarshalAs(UnmanagedType.I4)]
      public Int32 id;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
      public Byte[] data;

      [MarshalAs(UnmanagedType.U1)]
      public Byte len;

      [MarshalAs(UnmanagedType.U1)]
      public Byte flags;

      [MarshalAs(UnmanagedType.I4)]
      public Int32 ts;
    }
  }
}
