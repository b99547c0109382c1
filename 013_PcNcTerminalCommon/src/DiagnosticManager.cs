/*
 * Tracks the state of the diagnostic subsystem and feeds its sensor samples into a
 * PlotterDataStorage. On each active channel change, the ChangeXdata subscription moves to the
 * current server and the current state is read. Start and Stop check the cached state before
 * sending a command; the cache itself changes only when the server reports a state, which raises
 * ChangedDiagnosticState. Point messages are unpacked section by section into the storage.
 */
using System;
using System.Runtime.InteropServices;
using EvvaVo;
using GraphPlotter;

namespace PcNcTerminalCommon
{
    public class DiagnosticManager : Singleton<DiagnosticManager>
    {
        /// <summary>
        /// Holds the enum default 0 until GetExDiagState or a State message sets it, and Stop
        /// treats 0 as not running.
        /// </summary>
        private ExDiagStates diagnosticState;
        private PlotterDataStorage dataStorage;
        /// <summary>
        /// Captures the server it subscribed to, so unsubscribing hits that server even after
        /// ScreenManager.Server has changed.
        /// </summary>
        private Action unsubscribeXdata;

        public event EventHandler ChangedDiagnosticState;

        // Вызвать событие изменения состояния
        protected void OnChangeDiagnosticState()
        {
            if (ChangedDiagnosticState != null)
                ChangedDiagnosticState(this, new EventArgs());
        }

        public ExDiagStates DiagnosticState
        {
            get
            {
                return diagnosticState;
            }
        }

        public PlotterDataStorage DataStorage
        {
            get { return dataStorage; }
            set { dataStorage = value; }
        }

        /// <summary>
        /// No server subscription exists until the first active-channel change, so no data arrives
        /// before then.
        /// </summary>
        public DiagnosticManager()
        {
            dataStorage = new PlotterDataStorage();
            Singleton<ScreenManager>.Instance.ActiveChannelChanged += Instance_ActiveChannelChanged;
        }

        /// <summary>
        /// The handler is attached to ScreenManager.Server, but the state is read through
        /// ActiveChannel.Server.
        /// </summary>
        private void Instance_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            if (unsubscribeXdata != null)
            {
                unsubscribeXdata();
                unsubscribeXdata = null;
            }
            if(Singleton<ScreenManager>.Instance.Server != null)
            {
                var server = Singleton<ScreenManager>.Instance.Server;
                server.ChangeXdata += ServerChangeXdata;
                unsubscribeXdata = () => server.ChangeXdata -= ServerChangeXdata;
                ExDiagUtilites.GetExDiagState(Singleton<ScreenManager>.Instance.ActiveChannel.Server, ref diagnosticState);
            }
            else
            {
                PCNCMessageBox.Show("Подписка на события сбора данных из диагностики не подключена!");
            }
        }

        /// <summary>
        /// Refuses while the state is Run or Started. It does not change the cached state; that
        /// happens when the server reports its new state.
        /// </summary>
        public void Start()
        {
            if (diagnosticState == ExDiagStates.Run ||
                diagnosticState == ExDiagStates.Started)
            {
                PCNCMessageBox.Show("Ошибка запуска системы диагностики: система уже запущена!");
                return;
            }
            ExDiagUtilites.SendSimpleCommand(Singleton<ScreenManager>.Instance.Server, ExDiagCommands.Start);
        }

        /// <summary>
        /// Refuses while the state is Closed or still the default 0.
        /// </summary>
        public void Stop()
        {
            if (diagnosticState == ExDiagStates.Closed ||
                diagnosticState == 0)
            {
                PCNCMessageBox.Show("Ошибка остановки системы диагностики: система не запущена!");
                return;
            }
            ExDiagUtilites.SendSimpleCommand(Singleton<ScreenManager>.Instance.Server, ExDiagCommands.Exit);
        }

        /// <summary>
        /// Only messages with data ID 130 are handled; others are ignored. A buffer must be
        /// non-null and at least as long as the marshalled header, for example a header of 8 bytes
        /// rejects a 6-byte message.
        /// </summary>
        private void ServerChangeXdata(object sender, ChangeXdataEventArgs args)
        {
            if (args.data_ID == 130)
            {
                if (args.data == null)
                {
                    PCNCMessageBox.Show("Пришли некорректные данные от модуля взаимодействия с подсистемой диагностики - пустой буфер данных.");
                    return;
                }

                ExDiagDataHeader_t extDiagCurDataHeader = new ExDiagDataHeader_t();
                int headerLenght = Marshal.SizeOf(extDiagCurDataHeader);

                if (args.data_len < headerLenght)
                {
                    PCNCMessageBox.Show("Пришли некорректные данные от модуля взаимодействия с подсистемой диагностики - малая длина.");
                    return;
                }

                try
                {
                    extDiagCurDataHeader = ExDiagUtilites.BytesToExDiagDataHeader(args.data);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    PCNCMessageBox.Show("Не удалось обработать данные от модуля взаимодействия с подсистемой диагностики");
                    return;
                }

                try
                {
                    switch (extDiagCurDataHeader.data_kind)
                    {
                        case ExDiagDataKind.Unknown:
                            PCNCMessageBox.Show("Пришли пустые данные от подсистемы диагностики");
                            break;
                        case ExDiagDataKind.State:
                            try
                            {
                                diagnosticState = (ExDiagStates)extDiagCurDataHeader.header_data;
                                OnChangeDiagnosticState();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogException(ex);
                                PCNCMessageBox.Show("Ошибка при приёме нового состояния подсистемы диагностики ");
                            }
                            break;
                        case ExDiagDataKind.Points:
                            // For Points, header_data is the number of sections. headerLenght is
                            // passed by ref on every read, so any change the helper makes carries
                            // into the next one. With 2 sections of 3 values each, AddPoint is
                            // called 6 times with j running 0 to 2 twice.
                            for (uint i = 0; i < extDiagCurDataHeader.header_data; i++)
                            {
                                // считать одно сечение
                                ushort[] data = ExDiagUtilites.BytesToSensorDataArray(args.data, ref headerLenght);

                                // Отправить на график
                                for (int j = 0; j < data.Length; j++)
                                    dataStorage.AddPoint(j, data[j]);
                            }
                            break;
                        default:
                            // Unknown kinds throw here, and the catch below logs the exception and
                            // shows its message.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    PCNCMessageBox.Show("Не удалось обработать данные от модуля взаимодействия с подсистемой диагностики: " + ex.Message);
                    return;
                }
            }
        }
    }
}
