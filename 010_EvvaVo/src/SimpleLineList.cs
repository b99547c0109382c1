namespace EvvaVo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

	/// <summary>
	///  Простой список строк
	/// </summary>
	public class SimpleLineList : IEnumerable
	{
		/// <summary>
		/// Список строк
		/// </summary>
		protected List<string> _lineList;

		public SimpleLineList()
		{
			_lineList = new List<string>();
		}

		public virtual void DestroyData() 
		{
			if(_lineList == null)
			{
				return;
			}

			_lineList.Clear();
        }

        /// <summary>
		/// Получить перечислитель объектов из коллекции
		/// </summary>
		/// <returns>Перечислитель</returns>
		public IEnumerator GetEnumerator()
		{
			// Returns null for a null list, so a foreach over this object then throws.
			if(_lineList == null)
			{
				return null;
			}

			return _lineList.GetEnumerator(); 
		}

		/// <summary>
		/// Добавить строку в конец списка
		/// </summary>
		/// <param name="line"> Строка </param>
		/// <returns>Код ошибки</returns>
		public bool AddLine(string line) 
		{
			if(_lineList == null)
			{
				return false;
			}

			try 
			{
				_lineList.Add(line);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Получить число строк в списке
		/// </summary>
		/// <returns>Количество</returns>
		public int GetCount ()
		{ 
			if(_lineList == null)
			{
				return 0;
			}

			return _lineList.Count; 
		}
    
		public int Count
		{
			get
			{
				return GetCount();
			}
		}

		/// <summary>
		/// Получить строку по заданному индексу
		/// </summary>
		/// <param name="index">Индекс</param>
		/// <returns>Строка или null</returns>
		public string GetAt(int index) 
		{
			if(_lineList == null || index < 0 || index >= _lineList.Count)
			{
				return null;
			}

			try
			{
				return _lineList[index];
			}
			catch(Exception e)
			{
				Logger.LogException(e);
				return null;
			}
		}

		/// <summary>
		/// Заменить строку с заданным индексом в списке
		/// </summary>
		/// <param name="index"> Индекс </param>
		/// <param name="text"> Текст заменяющий строку </param>
		/// <returns>Код ошибки</returns>
		public virtual bool SetLineValue(int index, string text)
		{
            try
            {
                int count = Count;
                // Count is read before the null check, but GetCount already yields 0 for a null
                // list, so no exception arises here.
                if (_lineList == null || index < 0 || index >= count)
                {
                    return false;
                }

                _lineList[index] = text;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

			return true;
		}

		/// <summary>
		/// Удалить строку с заданным индексом в списке
		/// </summary>
		/// <param name="index"> Индекс </param>
		/// <returns>Код ошибки</returns>
		public bool DeleteLine(int index)
		{
            int count = Count;
			if(_lineList == null || index < 0 || index >= count)
			{
				return false;
			}

			try 
			{
                _lineList.RemoveAt(index);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Вставить строку в список перед строкой с заданным индексом
		/// </summary>
		/// <param name="index_before"> Индекс строки, перед которой надо вставлять строку </param>
		/// <param name="line"> Строка, котороую нужно вставить </param>
		/// <returns>Код ошибки</returns>
		public virtual bool InsertLine(int index_before, string line) 
		{
            // A negative index fails, while a large one appends below instead of failing.
            if (_lineList == null || index_before < 0)
            {
                return false;
            }

            try
            {
                // Any index past the end appends, so with 3 lines, index 10 adds the line as the
                // fourth.
                if (index_before >= _lineList.Count)
                {
                    _lineList.Add(line);
                }
                else
                {
                    _lineList.Insert(index_before, line);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
		}

        /// <summary>
        /// Полностью очистить список строк.
        /// </summary>
        public virtual void Clear()
		{
			if(_lineList == null)
			{
				return;
			}

            _lineList.Clear();
        }

		/// <summary>
		/// Строковый список
		/// </summary>
		public List<string> Data
		{
			get
			{
				// Returns the live list, so changes made through it bypass the checks of this
				// class.
				return _lineList;
			}
			set
			{
				// The setter may store null; every method then treats the list as empty and
				// AddLine, InsertLine, SetLineValue and DeleteLine return false.
				_lineList = value;
			}
		}

	}
}
