namespace EvvaVo
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

	/// <summary>
	/// Единица списка сессий обновления. Шаблонный тип сессии 
	/// </summary>
	public class AbstractTypedSessionData<T>
	{
		/// <summary>
		/// Уникальный идентификатор сессии
		/// </summary>
		public Guid guid;

		/// <summary>
		/// Причина, вызвавшая сессию. Шаблонный тип
		/// </summary>
		public T reason;

		/// <summary>
		/// Последнний шаг в сессии
		/// </summary>
		public uint endState;

		/// <summary>
		/// Текущий шаг в сессии
		/// </summary>
		public uint curState;

        /// <summary>
        /// Both step counters start at 0 until UpdateSessionState sets them.
        /// </summary>
        public AbstractTypedSessionData(Guid guid, T reason)
		{
			this.guid = guid;
			this.reason = reason;
			curState = 0;			
			endState = 0;			
		}
	}

	/// <summary>
	/// Единица списка сессий обновления
	/// </summary>
    public class AbstractSessionData : AbstractTypedSessionData<SessionReasons>
	{
		public AbstractSessionData():base(Guid.Empty, SessionReasons.Unknown)
		{
		}

        public AbstractSessionData(Guid guid, SessionReasons reason) : base(guid, reason)
		{
		}
	}

	/// <summary>
	/// Класс для создания и сопровождения сессии изменения данных из потоков различных обработчиков. Шаблонный тип
	/// </summary>
	public class AbstractTypedSession<T>
	{
        /// <summary>
        /// Счетчик сессий. Если 0, то сессии нет.
        /// </summary>
		protected long sessionCounter;

        /// <summary>
        /// Список сессий
        /// </summary>
        protected List<AbstractTypedSessionData<T>> _sessionList;

        /// <summary>
        /// Синхронизирующий объект для обеспечения атомарности доступа к данным класса из различных потоков
        /// </summary>
        protected System.Threading.Mutex mutex;

        /// <summary>
        /// Уникальный идентификатор активной сессии
        /// </summary>
		protected Guid activeSessionGuid = Guid.Empty;

        /// <summary>
        /// The session list is created only in Init, so until Init runs AddSession, StartOfSession
        /// and lookups do nothing or find nothing.
        /// </summary>
        public AbstractTypedSession()
		{
			sessionCounter = 0;

			mutex = new Mutex();
        }

		/// <summary>
		/// Инициализация экземпляра
		/// </summary>
		/// <returns></returns>
        public virtual ErrorCodes Init()
		{		
			if(this.mutex == null)
			{
				this.mutex = new Mutex();
			}

			if(this._sessionList == null)
			{
                this._sessionList = new List<AbstractTypedSessionData<T>>();
			}

			if(this._sessionList == null)
			{
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Получить уникальный идентификатор активной сессии
		/// </summary>
        public Guid ActiveSessionGuid
	    {
		    get
		    {
			    return this.activeSessionGuid;	
		    }
	    }

		/// <summary>
		/// Получить причину создания активной сессии
		/// </summary>
        public virtual T ActiveSessionReason
		{
			get
			{
                return this.GetReason(this.activeSessionGuid);
			}
		}

		/// <summary>
		/// Найти сессию по ее Id
		/// </summary>
		/// <param name="guid"> Id </param>
		/// <returns> AbstractSessionData - данные найденной сессии. null - не найдена</returns>
        public virtual AbstractTypedSessionData<T> FindSessionData(Guid guid)
		{
            if(this._sessionList == null)
			{
				return null;
			}

            AbstractTypedSessionData<T> sessionData = null;

            // Searches from the end, so with duplicate Guids the newest added by StartOfSession is
            // returned.
            int i = this._sessionList.Count;
			while(i > 0)
			{
				i--;

				try
				{
					sessionData = this._sessionList[i];
				}
				catch(Exception e)
				{
					Logger.LogException(e);
					return null;
				}

				if(sessionData != null && sessionData.guid.Equals(guid)) 
				{
					return sessionData;
				}
			}

			return null;
		}


		/// <summary>
		/// Пытается получить причину и текущий статус сессии по ей Guid
		/// </summary>
		/// <param name="guid"> Id </param>
		/// <param name="reason"> Причина начала сессии </param>
		/// <returns> bool - true - успех; false - нет</returns>
        public bool TryGetValue(Guid guid, out T reason)
		{
            reason = default(T);

            if(this._sessionList == null)
			{
				return false;
			}

            AbstractTypedSessionData<T> sessionData = this.FindSessionData(guid);
            if (sessionData == null)
            {
                return false;
            }

            reason = sessionData.reason;

            return true;
        }

		/// <summary>
		/// Получить причину инициализации сессии по Guid
		/// </summary>
		/// <param name="guid"> Guid сессии </param>
		/// <returns> Причина записи </returns>
        public virtual T GetReason(Guid guid)
        {
            T reason;
            reason = default(T);

            // A missing session yields default(T), which is indistinguishable from a session whose
            // reason is default(T).
            if (this._sessionList == null || !this.TryGetValue(guid, out reason))
            {
                return default(T);
            }

            return reason;
        }

		/// <summary>
		/// Получить строку - описание причины записи
		/// </summary>
		/// <param name="guid"> Guid сессии </param>
		/// <returns> Строка - описание причины записи</returns>
        public virtual string GetStringReasonValue(Guid guid)
		{
            return GetStringReasonValue(GetReason(guid));
		}

		/// <summary>
		/// Получить строку - описание причины записи
		/// </summary>
		/// <param name="reason"> Причина </param>
		/// <returns> Строка - описание причины записи</returns>
        public virtual string GetStringReasonValue(T reason)
		{
			// Throws NullReferenceException when T is a reference type and the reason is null.
			return reason.ToString();
		}

        /// <summary>
        /// Уничтожение экземпляра
        /// </summary>
        public virtual void Destroy()
		{
			this.Reset();

			if(mutex != null)
			{
				mutex.Close();
				mutex = null;
			}
		}

		/// <summary>
		/// Добавить сессию параллельно с текущей
		/// </summary>
		/// <param name="reason"> Причина </param>
		/// <param name="guid"> Guid сессии </param>
        public virtual void AddSession(T reason, Guid guid)
		{
			if(this._sessionList == null)
				return;

			// Только если сессии нет, можно добавлять новую.
			if(this.sessionCounter <= 0)
			{
                // The first session goes through StartOfSession, so it becomes active, increments
                // the counter and raises Start.
                this.StartOfSession(reason, guid);

				return;
			}

			// Блокируем доступ из других потоков
			if(mutex != null)
			{
				mutex.WaitOne();
			}

			// Создаем новую
            AbstractTypedSessionData<T> new_session_data = new AbstractTypedSessionData<T>(guid, reason);

			// Списисок расширили.
			// Добавили в начало полного списка
			this._sessionList.Insert(0, new_session_data);
			this.sessionCounter++;

			// Освобождаем доступ из других потоков
			if(mutex != null)
			{
				mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Начало сессии
		/// </summary>
		/// <param name="reason"> Причина </param>
		/// <param name="guid"> Guid сессии </param>
        public virtual void StartOfSession(T reason, Guid guid)
		{
			// Блокируем доступ из других потоков
			if (mutex != null)
			{
				mutex.WaitOne();
			}

			// The active Guid is set before the list is touched, so it stays set even if adding
			// fails below.
			this.activeSessionGuid = guid;

			if(this._sessionList != null)
			{
				try
				{
                    AbstractTypedSessionData<T> new_session_data = new AbstractTypedSessionData<T>(guid, reason);

					// Appended at the end; the last entry is the one EndOfSession makes active and
					// GetLastSessionState reports.
					this._sessionList.Add(new_session_data);

					PcNcDebugConstants.TraceSessionInfo("StartOfSession " + reason.ToString()+ ", Guid = " +
						guid.ToString() + ", old counter = " + this.sessionCounter.ToString());

				}
				catch(Exception e)
				{
					Logger.LogException(e);

					// Освобождаем доступ из других потоков
					if(mutex != null)
					{
						mutex.ReleaseMutex();
					}

					// On failure the counter is not incremented and no event is raised.
					return;
				}
			}

			// Start is raised only on the 0 to 1 transition; nested sessions raise Update with
			// zero progress.
			this.sessionCounter++;

			try
			{
				if(this.sessionCounter == 1)
				{
					// Handlers run while the mutex is held; a handler that waits on another thread
					// using this object can deadlock.
					this.FireChangeSessionState(SessionUpdateKind.Start, reason, 0, 0);
				}
				else
				{
					this.FireChangeSessionState(SessionUpdateKind.Update, reason, 0, 0);
				}
			}
			catch(Exception e)
			{
				Logger.LogException(e);
			}

			// Освобождаем доступ из других потоков
			if (mutex != null)
			{
				mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Получить счетчик сессии
		/// </summary>
		/// <param></param>
        public virtual long GetSessionCounter()
		{
			return this.sessionCounter;
		}

		/// <summary>
		/// Конец сессии
		/// </summary>
		/// <param name="guid"> Id сессии </param>
        public virtual void EndOfSession(Guid guid)
		{
			// Блокируем доступ из других потоков
			if (mutex != null)
			{
				mutex.WaitOne();
			}

			T reason = this.GetReason(guid);
			// Decremented even when the Guid is unknown, so a repeated or wrong EndOfSession can
			// drive the counter below zero.
			this.sessionCounter--;

			// End is raised only when the counter reaches exactly 0, before the session is taken
			// out of the list, with progress 1 of 1.
			if(this.sessionCounter == 0)
			{
				try
				{
					this.FireChangeSessionState (SessionUpdateKind.End, reason, 1, 1);
				}
				catch(Exception e)
				{
					Logger.LogException(e);
				}
			}

			if(this._sessionList == null)
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}
			
				return;
			}

            AbstractTypedSessionData<T> new_session_data = this.FindSessionData(guid);
			if(new_session_data == null)
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}

				return;
			}

			string q = "EndOfSession " + new_session_data.reason.ToString()+
				", Guid = " + new_session_data.guid.ToString() +
				", new counter = " + this.sessionCounter.ToString();

			this._sessionList.Remove(new_session_data);

			// An empty list forces the counter back to 0, repairing a counter driven off by an
			// EndOfSession with an unknown Guid.
			if(this._sessionList.Count == 0)
			{
				this.sessionCounter = 0;
				this.activeSessionGuid = Guid.Empty;
			}
			else
			{
				// The newest remaining entry at the end becomes active, so ending a nested session
				// returns progress reporting to the outer one.
				new_session_data = this._sessionList[this._sessionList.Count - 1] as AbstractTypedSessionData<T>;

				if(new_session_data == null)
				{
					// Освобождаем доступ из других потоков
					if(mutex != null)
					{
						mutex.ReleaseMutex();
					}

					return;
				}

				this.activeSessionGuid = new_session_data.guid;
			}

			PcNcDebugConstants.TraceSessionInfo(q);

			// Освобождаем доступ из других потоков
			if(mutex != null)
			{
				mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Сбросить в ноль счетчик
		/// Список операций пуст
		/// </summary>
		/// <param></param>
        public virtual void Reset()
		{
			// Блокируем доступ из других потоков
			if (mutex != null)
			{
				mutex.WaitOne();
			}
			
			if(this._sessionList != null)
			{
				this._sessionList.Clear();
			}

			// Neither the active Guid is cleared nor End raised, so listeners keep the last state
			// they saw.
			this.sessionCounter = 0;

			// Освобождаем доступ из других потоков
			if (mutex != null)
			{
				mutex.ReleaseMutex();
			}
		}

        /// <summary>
        /// Вызывает событие об изменении состояния сессии
        /// </summary>
        /// <param name="updateKind"> Вид обновления </param>
        /// <param name="maxValue"> Конечный статус </param>
        /// <param name="curValue"> Текущий статус </param>
        protected virtual void FireChangeSessionState(SessionUpdateKind updateKind, T reason, uint maxValue, uint curValue)
		{
		}

        /// <summary>
		/// Идет ли сессия обмена данными сейчас
		/// </summary>
        /// <returns> bool - true - да; false - нет</returns>
        public bool IsSessionInProgress() 
		{
			if(this.sessionCounter > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Обновление состояния активной сессии для показа результатов работы сессии
		/// </summary>
		/// <param name="guid"> Guid сессии </param>
		/// <param name="endState"> Конечный статус сессии </param>
		/// <param name="curState"> Статус сессии  </param>
        public virtual void UpdateSessionState(Guid guid, uint endState, uint curState) 
		{
			if(guid.Equals(Guid.Empty))
			{
				return;
			}

			// Clamped so curState never exceeds endState: 7 of 5 is reported as 5 of 5.
			if(curState > endState) 
			{
				curState = endState;
			}

			// Блокируем доступ из других потоков
			if(mutex != null)
			{
				mutex.WaitOne();
			}

            AbstractTypedSessionData<T> sessionData = this.FindSessionData(guid);
			if(sessionData == null)
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}

				return;
			}

			// Если сессия не последняя, то уходим
			if(!sessionData.guid.Equals(this.activeSessionGuid))
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}

				return;
			}

			// Освобождаем доступ из других потоков
			if(mutex != null)
			{
				mutex.ReleaseMutex();
			}
            // The fields are written and the event raised after the mutex is released, so another
            // thread can change or end the session meanwhile.
            sessionData.endState = endState;
            sessionData.curState = curState;

            T reason = sessionData.reason;
			
			try
			{
                this.FireChangeSessionState(SessionUpdateKind.Update, reason, endState, curState);
			}
			catch(Exception e)
			{
				Logger.LogException(e);
			}
		}

		/// <summary>
		/// Получить параметры последней сессии
		/// </summary>
		/// <param name="reason"> Причина </param>
		/// <param name="maxValue"> Конечный статус </param>
		/// <param name="curValue"> Текущий статус </param>
		/// <returns> bool - true - есть; false - нет</returns>
        public virtual bool GetLastSessionState(out T reason, out uint maxValue, out uint curValue) 
		{
            reason = default(T);
			maxValue = curValue = 0;

			// Блокируем доступ из других потоков
			if(mutex != null)
			{
				mutex.WaitOne();
			}

			if(this._sessionList == null || this._sessionList.Count <= 0)
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}

				return false;
			}

            // Reports the last entry, which is the newest started session, not the one added by
            // AddSession at the front.
            AbstractTypedSessionData<T> sessionData = this._sessionList[this._sessionList.Count - 1] as AbstractTypedSessionData<T>;

            if (sessionData == null)
			{
				// Освобождаем доступ из других потоков
				if(mutex != null)
				{
					mutex.ReleaseMutex();
				}

				return false;
			}

            reason = sessionData.reason;
            maxValue = sessionData.endState;
            curValue = sessionData.curState;

			// Освобождаем доступ из других потоков
			if(mutex != null)
			{
				mutex.ReleaseMutex();
			}

			return true;
		}

    }

    /// <summary>
	/// Класс для создания и сопровождения сессии изменения данных из потоков различных обработчиков
	/// </summary>
    public class AbstractSession : AbstractTypedSession<SessionReasons>
	{
        /// <summary>
        /// Событие об измении состояния сеанса обмена данными
        /// в результате коннекта, перевода в состояние Ready, 
        /// инициализации каналов, инициализации файловой системы.
        /// </summary>
        public event ChangeSessionState NewSessionState;

        /// <summary>
        /// Вызывает событие об изменении состояния сессии
        /// </summary>
        /// <param name="updateKind"> Вид обновления </param>
        /// <param name="maxValue"> Конечный статус </param>
        /// <param name="curValue"> Текущий статус </param>
        protected override void FireChangeSessionState(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue)
        {
            // The handler runs on whichever thread started, updated or ended the session, and for
            // Start and End while the mutex is held.
            if (this.NewSessionState != null)
            {
                this.NewSessionState(this, new ChangeSessionStateEventArgs(updateKind, reason, maxValue, curValue));
            }
        }

		/// <summary>
		/// Получить строку - описание причины записи
		/// </summary>
		/// <param name="reason"> Причина </param>
		/// <returns> Строка - описание причины записи</returns>
        public override string GetStringReasonValue(SessionReasons reason)
		{
			switch(reason) 
			{
			case SessionReasons.Connect:
				return "Коннект";
			
			case SessionReasons.Receive:
				return "Получение TCP данных";
			
			case SessionReasons.InitChannels:
				return "Инициализация каналов";
			
            case SessionReasons.InitAxes:
				return "Инициализация осей";
			
            case SessionReasons.InitFileSystem:
				return "Загрузка файловой системы";
			
            case SessionReasons.CopyFileToPC:
				return "Копирование на диск";
			
            case SessionReasons.CopyFileToNC:
				return "Копирование в станок";
			
            case SessionReasons.DeleteNcFiles:
				return "Удаление файлов";

            case SessionReasons.ChanReset:
				return "Сброс канала";
			
            case SessionReasons.ChangeChanMode:
				return "Смена режима";
			
            case SessionReasons.LoadNcProgram:
				return "Загрузка программы";
			
            case SessionReasons.LoadMDI:
				return "Загрузка MDI";
			
            case SessionReasons.ReadFile:
				return "Открытие файла";
			
            case SessionReasons.SaveFile:
				return "Сохранение файла";
			
            case SessionReasons.ParseFile:
				return "Разбор файла";
			
            case SessionReasons.PrepareNcProgram:
				return "Подготовка программы";
			
            case SessionReasons.LoadMeasure:
				return "Загрузка измерения";
			
            case SessionReasons.PrepareMeasure:
				return "Подготовка измерения";
			
            case SessionReasons.SendDataToNC:
				return "Посылка данных в станок";

            case SessionReasons.SendMpToNC:
                return "Посылка машинных параметров в станок";
			
            case SessionReasons.InitControls:
				return "Инициализация приложения";

            case SessionReasons.CreatePanels:
                return "Создание панелей";
            
            case SessionReasons.LoadNcProgramToControl:
                return "Подготовка программы к показу";

			// Unknown and any reason not listed give an empty text.
			default:
				return "";
			}
		}

    }

	/// <summary>
	/// Класс для создания и сопровождения сессии изменения данных из потоков пользователя
	/// </summary>
	public class UserSession : AbstractSession
	{
		/// <summary>
		/// Получить идентификатор сессии. Старт сессии при необходимости
		/// </summary>
		/// <param name="reason"> Причина </param>
        public virtual Guid StartOfSession(SessionReasons reason)
		{
            // A new Guid per call, so every start is a distinct session that must be ended with
            // the returned Guid.
            Guid guid = Guid.NewGuid();
            this.StartOfSession(reason, guid);

			return guid;
		}
	

		/// <summary>
		/// Конец сессии
		/// </summary>
		/// <param name="guid"> Guid сессии </param>
		public new virtual void EndOfSession(Guid guid)
		{
			base.EndOfSession(guid);
		}


		/// <summary>
		/// Сбросить в ноль счетчик
		/// Список операций пуст
		/// </summary>
		/// <param></param>
		public new virtual void Reset()
		{
			base.Reset();
        }

    }
}
