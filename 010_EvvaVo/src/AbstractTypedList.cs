namespace EvvaVo
{
	using System;
	using System.Collections;

	/// <summary>
	/// Абстрактный класс шаблонного типа - список объектов
	/// </summary>
	public class AbstractTypedList<T> : IEnumerable
	{
		/// <summary>
		/// Массив объектов
		/// </summary>
		protected ArrayList _list;

        /// <summary>
        /// Обработчик события изменения содержимого списка
        /// </summary>
        public event EventHandler<ChangeContentEventArgs<T>> ContentChanged;
        
        public AbstractTypedList()
		{
			_list = new ArrayList();
		}

		/// <summary>
		/// Получить перечислитель объектов из списка
		/// </summary>
		/// <returns>Перечислитель</returns>
		public IEnumerator GetEnumerator()
		{
			if(_list == null)
			{
				return null;
			}

			return _list.GetEnumerator(); 
		}

		/// <summary>
		/// Сортировка списка.
		/// </summary>
		/// <param name="comparer"> Компаратор </param>
		public virtual void Sort (IComparer comparer)
		{
			_list.Sort(comparer);
		}

		/// <summary>
		/// Есть ли заданный объект в списке
		/// </summary>
		/// <param name="obj"> Объект </param>
		/// <returns> Результат </returns>
		public virtual bool Contains(T obj)
		{
			// ArrayList.Contains compares with Equals, so for a reference type an item that is
			// equal but a different instance also counts.
			if(_list == null || _list.Count <= 0)
			{
				return false;
			}
			
			return _list.Contains(obj);
		}
		
		/// <summary>
		/// Добавить заданный объект в список
		/// </summary>
		/// <param name="obj"> Объект </param>
		/// <returns>Код ошибки</returns>
		public virtual ErrorCodes Add(T obj) 
		{
			if(_list == null)
			{
				return ErrorCodes.GenericError;
			}

			try 
			{
				_list.Add(obj);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
			
			// The item is already in the list when InternalAdd runs, so an exception thrown by an
			// override escapes to the caller and ContentChanged is not raised.
			InternalAdd(obj);

            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, new ChangeContentEventArgs<T>(obj, true));
            }

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Дополнительное действие при добавлении объекта в список. Переопределяется в потомках
		/// </summary>
		/// <param name="obj"></param>
		protected virtual void InternalAdd(T obj) 
		{
		}

		/// <summary>
		/// Удалить заданный объект из списка
		/// </summary>
		/// <param name="obj"> Объект </param>
		/// <returns>Код ошибки</returns>
		public virtual ErrorCodes Remove (T obj)
		{
			if(_list == null)
			{
				return ErrorCodes.GenericError;
			}

			try 
			{
				// InternalRemove and the ContentChanged handlers run while the item is still in
				// the list; if either throws, the item stays and GenericError is returned.
				InternalRemove(obj);

                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, new ChangeContentEventArgs<T>(obj, false));
                }

				// ArrayList.Remove takes out only the first equal item and does nothing when there
				// is none, yet the event has already fired in both cases.
				_list.Remove (obj);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Дополнительное действие при удалении объекта из списка. Переопределяется в потомках
		/// </summary>
		/// <param name="obj"></param>
		protected virtual void InternalRemove(T obj) 
		{
		}

		/// <summary>
		/// Получить число объектов в списке
		/// </summary>
		/// <returns>Количество</returns>
		public virtual int GetCount ()
		{ 
			if(_list == null)
			{
				return 0;
			}

			return _list.Count; 
		}

		public int Count
		{
			get
			{
				return GetCount();
			}
		}

		/// <summary>
		/// Получить объект типа T, расположенный в списке по заданному индексу
		/// </summary>
		/// <param name="index">Индекс</param>
		/// <param name="obj"> Объект типа T </param>
		/// <returns>Код ошибки</returns>
		public virtual ErrorCodes GetAt(int index, ref T obj) 
		{
			if(_list == null)
			{
				return ErrorCodes.GenericError;
			}

			try
			{
				if(index < 0 || index >= _list.Count)
				{
					return ErrorCodes.GenericError;
				}

				obj = (T)_list[index];

				return ErrorCodes.NoError;
			}
			catch(Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
		}
		/// <summary>
		/// Индексатор для моделирования интерфейса ссылочного типа
		/// </summary>
		public T this[int index] 
		{
			get
			{
				// Unlike GetAt, there is no range check here: a bad index throws
				// ArgumentOutOfRangeException.
				return (T)_list[index];
			}
		}

        /// <summary>
        /// Полностью очистить список.
        /// </summary>
        public virtual void Clear()
		{
			DestroyData();
		}

        /// <summary>
        /// Полностью очистить список с вызовом ассоциированных действий для каждого элемента.
        /// </summary>
        public virtual void DestroyData() 
		{
			if(_list == null)
			{
				return;
			}

			int count = _list.Count;
			
			// Walks from the last item to the first, so with items A, B, C the handlers see C,
			// then B, then A.
			while(count > 0)
			{
				count--;

				try
				{
					// Guards against a handler that shrinks the list during the walk; the loop
					// then stops early but the list is still cleared below.
					if(count >= _list.Count) 
					{
						break;
					}

					T item = (T)_list[count];

					// Null entries are skipped, so no event is raised for them.
					if(item == null)
					{
						continue;
					}

                    try
                    {
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, new ChangeContentEventArgs<T>(item, false));
                        }

                        this.InternalRemove(item);
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}

			// Every entry is dropped even when a handler or InternalRemove threw for some of them.
			_list.Clear();
		}

		/// <summary>
		/// c# array
		/// </summary>
		public Array Array
		{
			get
			{
				if(_list != null)
				{
					// Returns an object[] snapshot; later changes to the list do not show in it.
					return _list.ToArray();
				}

				return null;
			}
		}

	}
}
