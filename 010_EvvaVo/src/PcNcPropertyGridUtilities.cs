using EvvaVo;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace EvvaVo
{
    public sealed class PcNcPropertyGridUtilities
    {
        /// <summary>
        /// Получить ширину первой колонки PropertyGrid (Либо префикса, если используется сортировка по категориям)
        /// </summary>
        /// <param name="pg">PropertyGrid</param>
        public static int GetFirstColWidth(PropertyGrid pg)
        {
            // Reads the label column width through the grid's non-public "gridView" field using
            // reflection. Any failure, including a missing field or member, is caught and reported
            // as 0, the same result as a null grid.
            if (pg == null) return 0;
            try
            {
                object obj = pg.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pg);
                return (int)obj.GetType().InvokeMember("GetLabelWidth", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, obj, new object[] { });
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Установить ширину первой колонки PropertyGrid (Либо префикса, если используется сортировка по категориям)
        /// </summary>
        /// <param name="pg">PropertyGrid</param>
        /// <param name="col_width">Ширина колонки</param>
        public static bool SetFirstColWidth(PropertyGrid pg, int col_width)
        {
            if (pg == null) return false;
            try
            {
                object obj = pg.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pg);
                // The splitter is moved through a non-public member, so the binding flags include
                // NonPublic. A failed lookup throws, is caught and gives false.
                obj.GetType().InvokeMember("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, obj, new object[] { col_width });
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
