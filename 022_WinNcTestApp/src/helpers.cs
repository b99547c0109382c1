using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Net.Sockets;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;

using EvvaVo;
using DravoTra;
using System.Text;
using System.Runtime.InteropServices;

namespace WinNcTestApp
{
    ///////////////////////////////////////////////////////////////////////////////
    // LabBaseDrvIoHelper
    public class LabBaseDrvIoHelper
    {
        /// <summary>
        /// Holds the driver's service helper. The handles below are opened in Load and released in
        /// reverse order by Unload.
        /// </summary>
        protected LabIoServiceHelper _sc = new LabIoServiceHelper();

        /// <summary>
        /// Set to true only at the very end of a successful Load. Every driver request checks it
        /// and returns ERR_INTERNAL while it is false.
        /// </summary>
        protected bool _isLoaded = false;

        protected IntPtr _scm = IntPtr.Zero;
        protected IntPtr _service = IntPtr.Zero;
        /// <summary>
        /// Handle to the driver device. When CreateFile fails it can be -1 rather than zero, so
        /// both values must be treated as "not open".
        /// </summary>
        protected IntPtr _file = IntPtr.Zero;

        /// <summary>
        /// Optional output callback for progress text. When it is null, the messages are dropped.
        /// </summary>
        protected DlgString _dlg_print;

        protected const uint STANDARD_CTL_TEST = 100;
        protected const uint STANDARD_CTL_GET_DIAG_DATA = 101;
        protected const uint STANDARD_CTL_READ_PORT = 102;
        protected const uint STANDARD_CTL_WRITE_PORT = 103;
        protected const uint STANDARD_CTL_FIND_PCI_DEVICE = 104;
        protected const uint STANDARD_CTL_GET_TIME_MKS = 113;

        protected uint GetIoCtrlCode(uint index)
        {
            // Builds the control code for a driver request: device type 0x8000, function 0x800 +
            // index, buffered method 0 and any-access 0. Function numbers from 0x800 up are the
            // range left for custom codes. Example: index 101 gives function 0x865, and (0x8000 <<
            // 16) | (0x865 << 2) = 0x80002194.
            return GetIoCtrlCode(0x00008000, 0x0800 + index, 0x00000000, 0x00000000);
        }

        protected uint GetIoCtrlCode(uint DeviceType, uint Function, uint Method, uint Access)
        {
            // Packs the fields the way the Windows CTL_CODE macro does: device type in bits 16 to
            // 31, access in bits 14 and 15, function in bits 2 to 13 and method in bits 0 and 1.
            // Each argument has to fit its field, because a value that is too wide spills into the
            // neighbouring bits.
            return (((DeviceType) << 16) | ((Access) << 14) | ((Function) << 2) | (Method));
        }

        public DlgString printFkt
        {
            get
            {
                return _dlg_print;
            }
            set
            {
                _dlg_print = value;
            }
        }

        public void AddStringToOutput(string text)
        {
            if (_dlg_print != null)
            {
                _dlg_print(text);
            }
        }

        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }

        /// <summary>
        /// Installs, starts and opens the kernel driver through the service control manager. Any
        /// step that fails calls Unload, so a failed attempt leaves no handles or service behind.
        /// Calling it again after success does nothing and returns true.
        /// </summary>
        public virtual bool Load()
        {
            if (_isLoaded)
            {
                return true;
            }

            // Clears out any handles or service left from an earlier attempt that did not finish,
            // before new ones are opened.
            Unload();

            try
            {
                // Открываем менеджер сервисов:
                _scm = LabIoServiceHelper.OpenSCManager(null, null, LabIoServiceHelper.SC_MANAGER_ALL_ACCESS);
                if (_scm != IntPtr.Zero)
                {
                    AddStringToOutput("SCManager создан !");
                }
                else
                {
                    AddStringToOutput("SCManager НЕ создан !");
                    Unload();
                    return false;
                }

                // Получаем путь до драйвера
                string driv_file = "";
                string driv_name = "";

                if (!LabIoServiceHelper.GetFullDrvFileName(out driv_file))
                {
                    AddStringToOutput("НЕ получено имя файла драйвера !");
                    Unload();
                    return false;
                }
                AddStringToOutput("Имя драйвера " + driv_file);

                // Проверяем разрядность драйвера:
                driv_name = LabIoServiceHelper.GetShortDrvFileName();

                // The bitness check only writes to the log. If GetBinaryType fails, or the type is
                // unexpected, loading still goes on.
                LabIoServiceHelper.BINARY_TYPES bt = LabIoServiceHelper.BINARY_TYPES.SCS_32BIT_BINARY;
                if (LabIoServiceHelper.GetBinaryType(driv_file, ref bt))
                {
                    switch (bt)
                    {
                        case LabIoServiceHelper.BINARY_TYPES.SCS_32BIT_BINARY:
                            AddStringToOutput("Разрядность 32");
                            break;
                        case LabIoServiceHelper.BINARY_TYPES.SCS_64BIT_BINARY:
                            AddStringToOutput("Разрядность 64");
                            break;
                        default:
                            AddStringToOutput("Разрядность XXX");
                            break;
                    }
                }

                // Создаём сервис драйвера:
                _service = LabIoServiceHelper.CreateService(_scm, driv_name, driv_name, LabIoServiceHelper.SERVICE_ALL_ACCESS,
                                                             LabIoServiceHelper.SERVICE_KERNEL_DRIVER,
                                                             LabIoServiceHelper.SERVICE_DEMAND_START,
                                                             LabIoServiceHelper.SERVICE_ERROR_NORMAL,
                                                             driv_file, null, 0, null, null, null);

                if (_service != IntPtr.Zero)
                {
                    AddStringToOutput("Сервис создан !");
                }
                else
                {
                    // Creating the service fails when it already exists, for example after a
                    // previous run that did not unload. Opening the existing service by name lets
                    // loading continue in that case.
                    AddStringToOutput("Сервис НЕ создан, пробуем открыть !");

                    _service = LabIoServiceHelper.OpenService(_scm, driv_name, LabIoServiceHelper.SERVICE_ALL_ACCESS);
                    if (_service != IntPtr.Zero)
                    {
                        AddStringToOutput("Сервис открыт !");
                    }
                    else
                    {
                        AddStringToOutput("Сервис НЕ открыт !");
                        Unload();
                        return false;
                    }
                }

                // Запускаем сервис драйвера:
                if (LabIoServiceHelper.StartService(_service, 0, null) == 0)
                {
                    // Read the error code straight away, before any other API call can overwrite
                    // it.
                    int le = LabIoServiceHelper.GetLastError();

                    AddStringToOutput("Сервис НЕ запущен ! Ошибка " + le.ToString());
                    Unload();
                    return false;
                }
                AddStringToOutput("Сервис запущен !");

                // Подключаемся к драйверу:
                string lpFileName = LabIoServiceHelper.GetDeviceName();
                // Opens the device with OpenExisting, so this works only once the started driver
                // has created its device object.
                _file = (IntPtr)LabIoServiceHelper.CreateFile(
                    lpFileName,
                      LabIoServiceHelper.EFileAccess.ReadControl |
                                              LabIoServiceHelper.EFileAccess.Synchronize |

                                              LabIoServiceHelper.EFileAccess.FILE_READ_DATA |
                                              LabIoServiceHelper.EFileAccess.FILE_WRITE_DATA |
                                              LabIoServiceHelper.EFileAccess.FILE_APPEND_DATA |

                                              LabIoServiceHelper.EFileAccess.FILE_READ_EA |
                                              LabIoServiceHelper.EFileAccess.FILE_WRITE_EA |

                                              LabIoServiceHelper.EFileAccess.FILE_READ_ATTRIBUTES |
                                              LabIoServiceHelper.EFileAccess.FILE_WRITE_ATTRIBUTES,

                    LabIoServiceHelper.EFileShare.Read | LabIoServiceHelper.EFileShare.Write,
                    IntPtr.Zero,
                    LabIoServiceHelper.ECreationDisposition.OpenExisting,
                    LabIoServiceHelper.EFileAttributes.Normal,
                    IntPtr.Zero);
                // CreateFile - это К32, OpenFile - это 16 битный вызов, который транслирует в CreateFile,
                // файл не может деректорией быть, только указать FILE_FLAG_BACKUP_SEMANTICS
                if ((int)_file == -1)
                {
                    // CreateFile signals failure with INVALID_HANDLE_VALUE, which is -1, not with
                    // zero.
                    AddStringToOutput("Драйвер НЕ загружен !");
                    Unload();
                    return false;
                }
            }
            catch
            {
                // Any exception thrown by the interop calls is reported as a failed load, with
                // full cleanup.
                AddStringToOutput("Драйвер НЕ загружен ! Исключение ! ");
                Unload();
                return false;
            }

            AddStringToOutput("Драйвер загружен !");
            _isLoaded = true;

            return true;
        }

        /// <summary>
        /// Closes the device, stops and deletes the driver service, then closes the service
        /// manager. It is safe to call when nothing is loaded. Each stage has its own try block, so
        /// a failure in one stage does not skip the next. It always returns true and clears
        /// _isLoaded.
        /// </summary>
        public virtual bool Unload()
        {
            try
            {
                // The device handle must be closed before the service is stopped. An open handle
                // to the device can keep the driver from stopping.
                if (_file != IntPtr.Zero && (int)_file != -1)
                {
                    LabIoServiceHelper.CloseHandle(_file);
                    _file = IntPtr.Zero;
                    AddStringToOutput("Драйвер выгружен !");
                }
            }
            catch
            {
            }

            try
            {
                if (_service != IntPtr.Zero)
                {
                    LabIoServiceHelper.SERVICE_STATUS lpss = new LabIoServiceHelper.SERVICE_STATUS();

                    bool stop_serv = false;

                    // Читаем статус сервиса:
                    if (LabIoServiceHelper.QueryServiceStatus(_service, ref lpss) &&
                        lpss.dwCurrentState == LabIoServiceHelper.SERVICE_STATE.SERVICE_STOPPED)
                    {
                        AddStringToOutput("Сервис остановлен !");
                    }
                    else
                    {
                        // If the status query fails, or the service is in any state other than
                        // stopped, a stop request is sent anyway.
                        stop_serv = true;
                    }

                    // Останавливаем сервис:
                    if (stop_serv)
                    {
                        if (LabIoServiceHelper.ControlService(_service, LabIoServiceHelper.SERVICE_CONTROL.STOP, ref lpss))
                        {
                            // Читаем статус сервиса:
                            if (lpss.dwCurrentState == LabIoServiceHelper.SERVICE_STATE.SERVICE_STOPPED)
                            {
                                AddStringToOutput("Сервис остановлен !");
                            }
                            else
                            {
                                AddStringToOutput("Сервис НЕ остановлен !");
                            }
                        }
                        else
                        {
                            AddStringToOutput("Ошибка при остановке сервиса !");
                        }
                    }

                    // Удаляем сервис:
                    LabIoServiceHelper.DeleteService(_service);
                    LabIoServiceHelper.CloseServiceHandle(_service);
                    _service = IntPtr.Zero;
                    AddStringToOutput("Сервис удалён !");
                }
            }
            catch
            {
            }

            try
            {
                if (_scm != IntPtr.Zero)
                {
                    LabIoServiceHelper.CloseServiceHandle(_scm);
                    _scm = IntPtr.Zero;
                    AddStringToOutput("SCManager удалён !");
                }
            }
            catch
            {
            }

            _isLoaded = false;

            return true;
        }

        /// <summary>
        /// Sends a serialized NcDriverDiagData to the driver and reads the reply back into the same
        /// object. The input and output buffers are the same size. The reply is parsed only when
        /// the driver returns exactly that many bytes. A shorter reply still returns NoErrors, with
        /// the data left as it was written.
        /// </summary>
        public ErrorCodes GetDriverDiagData(out NcDriverDiagData data)
        {
            // data stays null if the driver is not loaded. After that point it holds a new object,
            // even when an error is returned.
            data = null;

            if (!_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;
            int startIndex = 0;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                data = new NcDriverDiagData();

                buf_size = data.GetSizeInBytes();
                buf = new byte[buf_size];
                retVal = data.WriteToBuffer(buf, ref startIndex);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                // Separate native input and output buffers of buf_size bytes each. The input
                // buffer is freed right after the call. The output buffer is freed after it has
                // been parsed.
                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_GET_DIAG_DATA),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                // If an exception is thrown between the allocation and these frees, the catch
                // block returns without freeing the native buffers.
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);
                    startIndex = 0;
                    retVal = data.ReadFromBuffer(buf, ref startIndex);
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                // Any exception, including one thrown by serialization, comes back as
                // ERR_INTERNAL.
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same exchange as GetDriverDiagData, but with the test control code. The driver's reply
        /// is parsed into a new NcDriverDiagData.
        /// </summary>
        public ErrorCodes Test(out NcDriverDiagData data)
        {
            data = null;

            if (!_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;
            int startIndex = 0;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                data = new NcDriverDiagData();

                buf_size = data.GetSizeInBytes();
                buf = new byte[buf_size];
                retVal = data.WriteToBuffer(buf, ref startIndex);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_TEST),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);
                    startIndex = 0;
                    retVal = data.ReadFromBuffer(buf, ref startIndex);
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends the caller's port request to the driver and parses the reply back into the same
        /// object. data must not be null, and the driver must be loaded. If the driver returns a
        /// byte count other than the full size, the object keeps its request values and NoErrors is
        /// returned.
        /// </summary>
        public ErrorCodes ReadPort(ref NcDriverPortData data)
        {
            if (data == null || !_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;
            int startIndex = 0;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                buf_size = data.GetSizeInBytes();
                buf = new byte[buf_size];
                retVal = data.WriteToBuffer(buf, ref startIndex);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_READ_PORT),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);
                    startIndex = 0;
                    retVal = data.ReadFromBuffer(buf, ref startIndex);
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends a port write described by data and reads the driver's echoed reply back into the
        /// same object. Preconditions and short-reply handling are the same as for ReadPort.
        /// </summary>
        public ErrorCodes WritePort(ref NcDriverPortData data)
        {
            if (data == null || !_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;
            int startIndex = 0;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                buf_size = data.GetSizeInBytes();
                buf = new byte[buf_size];
                retVal = data.WriteToBuffer(buf, ref startIndex);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_WRITE_PORT),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);
                    startIndex = 0;
                    retVal = data.ReadFromBuffer(buf, ref startIndex);
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends a PCI search request and reads the result back into data. Preconditions and
        /// short-reply handling are the same as for ReadPort.
        /// </summary>
        public ErrorCodes FindPci(ref NcDriverPciData data)
        {
            if (data == null || !_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;
            int startIndex = 0;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                buf_size = data.GetSizeInBytes();
                buf = new byte[buf_size];
                retVal = data.WriteToBuffer(buf, ref startIndex);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_FIND_PCI_DEVICE),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);
                    startIndex = 0;
                    retVal = data.ReadFromBuffer(buf, ref startIndex);
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the driver's time value into time_mks. The buffer is a 4-byte structure size
        /// followed by an 8-byte value, 12 bytes in all. time_mks is left unchanged if the driver
        /// returns fewer than 12 bytes.
        /// </summary>
        public ErrorCodes GetOsTimeMks(ref ulong time_mks)
        {
            if (!_isLoaded)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Формируем буфер для передачи запроса в драйвер

            int buf_size = 0;
            byte[] buf = null;

            uint bytesReturned = 0;

            IntPtr inBuffer = IntPtr.Zero;
            IntPtr outBuffer = IntPtr.Zero;

            try
            {
                buf_size = 4 + 8;
                buf = new byte[buf_size];

                // The driver expects the total structure size, here 12, in the first 4 bytes, in
                // host little-endian order.
                Array.Copy(BitConverter.GetBytes((uint)buf_size), buf, 4); // Первые 4 байта - размер структуры

                inBuffer = Marshal.AllocHGlobal(buf_size);
                if (inBuffer == IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }

                outBuffer = Marshal.AllocHGlobal(buf_size);
                if (outBuffer == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(inBuffer);
                    return ErrorCodes.GenericError;
                }

                // Передаём в драйвер запрос
                Marshal.Copy(buf, 0, inBuffer, buf_size);
                bool bRes = LabIoServiceHelper.DeviceIoControl(_file, GetIoCtrlCode(STANDARD_CTL_GET_TIME_MKS),
                    inBuffer, (uint)buf_size,
                    outBuffer, (uint)buf_size,
                    ref bytesReturned, IntPtr.Zero);
                Marshal.FreeHGlobal(inBuffer);

                if (!bRes)
                {
                    Marshal.FreeHGlobal(outBuffer);
                    return ErrorCodes.GenericError;
                }

                // Разбираем данные
                if (bRes && (int)bytesReturned == buf_size)
                {
                    Marshal.Copy(outBuffer, buf, 0, buf_size);

                    try
                    {
                        // The value starts at offset 4, right after the size field.
                        time_mks = BitConverter.ToUInt64(buf, 4); // Первые 4 байта - размер структуры
                    }
                    catch
                    {
                        retVal = ErrorCodes.GenericError;
                    }
                }

                Marshal.FreeHGlobal(outBuffer);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    // LabDrvIoHelper
    public class LabDrvIoHelper : LabBaseDrvIoHelper
    {
        /// <summary>
        /// Reads a 32-bit value from the port at address. value changes only on success.
        /// </summary>
        public ErrorCodes ReadPort(ulong address, ref uint value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData read_port_data = new NcDriverPortData();
            read_port_data.Address = address;
            read_port_data.Dword = 0;

            // Calls the base overload that takes the whole NcDriverPortData; that overload
            // serializes the request and performs the exchange.
            retVal = ReadPort(ref read_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            value = read_port_data.Dword;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 16-bit variant. Only the Word field is set and read back.
        /// </summary>
        public ErrorCodes ReadPort(ulong address, ref UInt16 value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData read_port_data = new NcDriverPortData();
            read_port_data.Address = address;
            read_port_data.Word = 0;

            retVal = ReadPort(ref read_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            value = read_port_data.Word;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 8-bit variant. Only the Byte field is set and read back.
        /// </summary>
        public ErrorCodes ReadPort(ulong address, ref byte value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData read_port_data = new NcDriverPortData();
            read_port_data.Address = address;
            read_port_data.Byte = 0;

            retVal = ReadPort(ref read_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            value = read_port_data.Byte;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes a 32-bit value to the port at address, through the base request exchange.
        /// </summary>
        public ErrorCodes WritePort(ulong address, uint value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData write_port_data = new NcDriverPortData();
            write_port_data.Address = address;
            write_port_data.Dword = value;

            retVal = WritePort(ref write_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        public ErrorCodes WritePort(ulong address, UInt16 value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData write_port_data = new NcDriverPortData();
            write_port_data.Address = address;
            write_port_data.Word = value;

            retVal = WritePort(ref write_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        public ErrorCodes WritePort(ulong address, byte value)
        {
            ErrorCodes retVal = ErrorCodes.NoError;

            NcDriverPortData write_port_data = new NcDriverPortData();
            write_port_data.Address = address;
            write_port_data.Byte = value;

            retVal = WritePort(ref write_port_data);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    // Функции тестового клиента
    ///////////////////////////////////////////////////////////////////////////////
    public sealed class LabAdminUtilities
    {
        /// <summary>
        /// Returns true only when the current process token is in the built-in Administrators role.
        /// Without elevation, that role is filtered out under UAC. Any failure reads as false.
        /// </summary>
        public static bool IsRunAsAdmin
        {
            get
            {
                bool value = false;
                try
                {
                    WindowsIdentity id = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(id);
                    value = principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (Exception)
                {
                    value = false;
                }
                return value;
            }
        }

        /// <summary>
        /// When the process is not elevated, starts a new copy of this executable with the "runas"
        /// verb, which shows the UAC prompt, and then asks this instance to exit. Returns false if
        /// the user declines the prompt or the start fails. When already elevated, it does nothing
        /// and returns true.
        /// </summary>
        public static bool RunAsAdmin()
        {
            try
            {
                if (!IsRunAsAdmin)
                {
                    //restart and run as admin
                    ProcessStartInfo processInfo = new ProcessStartInfo();
                    // The "runas" verb only works through the shell, so UseShellExecute has to be
                    // true.
                    processInfo.UseShellExecute = true;
                    processInfo.WorkingDirectory = Environment.CurrentDirectory;
                    processInfo.FileName = Application.ExecutablePath;
                    processInfo.Verb = "runas";
                    try
                    {
                        Process.Start(processInfo);
                    }
                    catch
                    {
                        return false;
                    }

                    // Application.Exit closes the forms once the message loop runs. The caller
                    // should stop its own work once true is returned here.
                    Application.Exit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public sealed class GuiUtilites
    {
        /// <summary>
        /// Disposes the object and nulls the caller's reference, so a second call does nothing.
        /// </summary>
        public static void DisposeGuiObject(ref Pen pen)
        {
            if (pen == null)
            {
                return;
            }
            pen.Dispose();
            pen = null;
        }

        public static void DisposeGuiObject(ref Font font)
        {
            if (font == null)
            {
                return;
            }
            font.Dispose();
            font = null;
        }

        public static void DisposeGuiObject(ref SolidBrush brush)
        {
            if (brush == null)
            {
                return;
            }
            brush.Dispose();
            brush = null;
        }
    }

    public sealed class LabSocketUtilites
    {
        /// <summary>
        /// Receives until data is full, the peer closes the connection (Receive returns 0), or a
        /// socket error occurs. Returns the bytes received so far. Null or empty arguments return
        /// 0. Any exception gives 0, even after some bytes arrived.
        /// </summary>
        public static int DirectReceiveEx(Socket socket, byte[] data)
        {
            if (data == null || data.Length == 0 || socket == null)
            {
                return 0;
            }

            int recd = 0;
            try
            {
                int rc = 0;

                int dataByteCount = data.Length;
                int offset = 0;
                SocketError errorCode = SocketError.Success;

                rc = dataByteCount;

                do
                {
                    // Stop once the buffer is full. Calling Receive with a count of zero would
                    // return 0 without reading anything.
                    if (dataByteCount - offset < 1)
                    {
                        return recd;
                    }

                    rc = socket.Receive(data, offset, dataByteCount - offset, SocketFlags.None, out errorCode);
                    if (errorCode != SocketError.Success)
                    {
                        return recd;
                    }
                    recd += rc;
                    offset += rc;
                }
                while (rc > 0);

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                recd = 0;
            }

            return recd;
        }
    }

    ///////////////////////////////////////////////////////
    //Класс контрола DataGridView с вертикальным скроллом
    public class CustomDataGridView : DataGridView
    {
        public CustomDataGridView()
        {
            // Forces the vertical scroll bar to show.
            VerticalScrollBar.Visible = true;
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    // Утилиты измерения
    ///////////////////////////////////////////////////////////////////////////////
    public class MeasUtilites
    {
        /// <summary>
        /// Clears earlier measurement data and then turns recording on. Erasing comes first, so a
        /// new run does not mix with old points. Requires a connected server with NcFunctions.
        /// </summary>
        public static ErrorCodes BeginMeasure(AbstractServer server)
        {
            if (server == null ||
                server.NcFunctions == null ||
                server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.BadArgs;
            }

            server.NcFunctions.SetMeasControl(DiagMeasureControl.Clear);
            server.NcFunctions.SetMeasControl(DiagMeasureControl.Start);

            return ErrorCodes.NoError;
        }

        public static ErrorCodes EndMeasure(AbstractServer server)
        {
            if (server == null ||
                server.NcFunctions == null ||
                server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.BadArgs;
            }

            // Only turns recording off. The collected data stays in the controller until the next
            // BeginMeasure.
            server.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);

            return ErrorCodes.NoError;
        }

        public delegate void DlgMeasUtilites(MeasViewHelper mvh, string value);

        /// <summary>
        /// Turns recording off before showing the results, so the data no longer changes while it
        /// is read. The dialog work runs on the parent control's UI thread. When marshalling is
        /// needed, this returns before the dialog has been shown.
        /// </summary>
        public static ErrorCodes ShowMeasure(MeasViewHelper mvh, string title)
        {
            if (mvh == null ||
                mvh.Server == null ||
                mvh.Server.NcFunctions == null ||
                mvh.Server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.BadArgs;
            }

            mvh.Server.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);

            if (mvh.Parent != null && mvh.Parent.InvokeRequired)
            {
                DlgMeasUtilites dlgMeas = new DlgMeasUtilites(ShowDialogThreadProc);
                // BeginInvoke does not wait, so errors from the display step are not reported back
                // to the caller.
                mvh.Parent.BeginInvoke(dlgMeas, new object[] { mvh, title });
            }
            else
            {
                ShowDialogThreadProc(mvh, title);
            }

            return ErrorCodes.NoError;
        }

        protected static void ShowDialogThreadProc(MeasViewHelper mvh, string title)
        {
            // Checks the connection again, because it can drop between the queued call and the
            // moment it runs.
            if (mvh == null ||
                mvh.Server == null ||
                mvh.Server.NcFunctions == null ||
                mvh.Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            try
            {
                // The return code and any exception from ShowMeasure are ignored here.
                mvh.ShowMeasure(title);
            }
            catch
            {
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    // Отображатель измерения
    ///////////////////////////////////////////////////////////////////////////////
    public class MeasViewHelper
    {
        protected AbstractServer _server;
        protected Control _parent;

        protected List<UInt32> _axIndList;
        protected List<SignalType> _signTypesList;

        protected KgNcMeasure _ncMeasure;
        protected MeasViewForm _form;

        /// <summary>
        /// The axis and signal lists start empty. While both are empty, ShowMeasure turns the
        /// measurement filter off and every point is shown.
        /// </summary>
        public MeasViewHelper(AbstractServer server, Control parent)
        {
            _server = server;
            _parent = parent;

            _axIndList = new List<uint>();
            _signTypesList = new List<SignalType>();

            _ncMeasure = new KgNcMeasure();
            _form = new MeasViewForm(_server);
        }

        public AbstractServer Server
        {
            get
            {
                return _server;
            }
        }

        public Control Parent
        {
            get
            {
                return _parent;
            }
        }

        public List<UInt32> AxIndList
        {
            get
            {
                return _axIndList;
            }
        }

        public void AddAxIndex(uint axIndex)
        {
            _axIndList.Add(axIndex);
        }

        public List<SignalType> SignTypesList
        {
            get
            {
                return _signTypesList;
            }
        }

        public void AddSignalType(SignalType type)
        {
            _signTypesList.Add(type);
        }

        public KgNcMeasure NcMeasure
        {
            get
            {
                return _ncMeasure;
            }
        }

        public MeasViewForm Form
        {
            get
            {
                return _form;
            }
        }

        /// <summary>
        /// Reads the measurement from the controller, applies the axis and signal-type filters, and
        /// queues the modal dialog on the parent's thread. A partial read shows a warning but still
        /// displays the data. Any other read error stops here.
        /// </summary>
        public ErrorCodes ShowMeasure(string title)
        {
            if (_server == null ||
                _server.NcFunctions == null ||
                _server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.TransferError;
            }

            if (_form == null)
            {
                return ErrorCodes.BadArgs;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            // Получаем данные измерения из ядра
            retVal = _ncMeasure.Init(_server);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }
            retVal = _ncMeasure.ReadMeasure(null);
            if (retVal != ErrorCodes.NoError)
            {
                if (retVal == ErrorCodes.OperationResultIncomplete)
                {
                    MessageBox.Show("Не удалось прочитать часть данных измерения; результаты могут быть недостоверны",
                        "Чтение данных из ядра",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show("Не удалось прочитать данные измерения",
                        "Чтение данных из ядра",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return retVal;
                }
            }

            // Фильтруем загруженные точки измерения
            _form.Text = title;
            _form.MeasureFilter.Clear();
            _form.MeasureFilter.Enabled = false;
            // The filter turns on when at least one axis or one signal type is given. Both kinds
            // can be added.
            if (_axIndList != null && _axIndList.Count > 0)
            {
                foreach (var axIndex in _axIndList)
                {
                    _form.MeasureFilter.AddAx((int)axIndex);
                }

                _form.MeasureFilter.Enabled = true;
            }
            if (_signTypesList != null && _signTypesList.Count > 0)
            {
                foreach (var type in _signTypesList)
                {
                    _form.MeasureFilter.AddSignalType(type);
                }

                _form.MeasureFilter.Enabled = true;
            }

            // Отображаем данные
            _form.PointsList = _ncMeasure.PointsList;
            try
            {
                // Queued with BeginInvoke, so ShowDialog runs on the UI thread and this method
                // returns without waiting for the dialog. _parent must not be null and must
                // already have a window handle. Otherwise BeginInvoke throws, and ERR_DLG is
                // returned.
                DlgVoid showMeasure = new DlgVoid(ShowMeasure);
                _parent.BeginInvoke(showMeasure);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // Вызывать только через Invoke контрола _parent
        protected void ShowMeasure()
        {
            _form.ShowDialog(_parent);
        }
    }
}
