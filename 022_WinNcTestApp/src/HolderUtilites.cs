/*
 * Climbs a grid item's parent chain and returns the first value whose runtime type is exactly T,
 * else null.
 */
using System;
using System.Windows.Forms;

namespace WinNcTestApp
{
	public sealed class HolderUtilites
	{
		public static T GetHolderType<T>(GridItem item)
		{
			if (item == null)
				return (T)(Object)null;

			if (item.Value != null && typeof(T).Equals(item.Value.GetType()))
				return (T)(Object)item.Value;

			return GetHolderType<T>(item.Parent);
		}
	}
}
