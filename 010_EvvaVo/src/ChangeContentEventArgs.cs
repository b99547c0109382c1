using System;
namespace EvvaVo
{
	/// <summary>
	/// Изменение содержимого списка AbstractTypedList: объект добавлен (added) или удалён.
	/// </summary>
	public class ChangeContentEventArgs<T> : EventArgs
	{
		public T obj;
		public bool added;
		public ChangeContentEventArgs(T obj, bool added)
		{
			this.obj = obj;
			this.added = added;
		}
	}
}
