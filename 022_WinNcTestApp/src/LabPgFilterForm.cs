using System;
using System.Windows.Forms;
using System.ComponentModel;

using EvvaVo;
using DravoTra;


namespace WinNcTestApp
{
    /// <summary>
    /// Форма настройки фильтра сигналов
    /// </summary>
    public class LabPgFilterForm : LabPgForm
    {
        /// <summary>
        /// Настройки фильтра сигналов по осям
        /// </summary>
        protected FilterSettings _Filter = null;

        #region Меню формы

        /// <summary>
        /// Пункт контекстного меню "Off all axes" 
        /// </summary>
        protected ToolStripMenuItem tsmi_AllAxesOff;
        /// <summary>
        /// Первичная инициализация формы
        /// </summary>
        protected override void InternalInitialize()
        {
            // The base class must run first because it creates contextMenuStrip, which the new
            // item is added to.
            base.InternalInitialize();
            // -----
            this.tsmi_AllAxesOff = new System.Windows.Forms.ToolStripMenuItem();
            // Name is only an identifier string; the item is matched by reference in
            // Strip_ItemClicked, not by this name.
            this.tsmi_AllAxesOff.Name = "this.tsmi_AllAxesOff";
            this.tsmi_AllAxesOff.Text = "Off all axes";
            // 
            this.contextMenuStrip.Items.Add(tsmi_AllAxesOff);
            // -----
            this.Text = "Настройка фильтра сигналов";
        }
        #endregion
        /// <summary>
        ///  Настройки фильтра сигналов по осям
        /// </summary>
        public FilterSettings Filter
        {
            get { return _Filter; }
            set
            {
                _Filter = value;
                // Every assignment rebinds the grid, including null, which leaves the grid empty.
                PG.SelectedObject = _Filter;
                // Раскрытие дерева настроек
                PG.ExpandAllGridItems();
            }
        }

        #region Обработчики меню

        /// <summary>
        /// Обработчик открытия контекстного меню
        /// </summary>
        /// <param name="e"></param>
        protected override void Strip_Opening(CancelEventArgs e)
        {
        }
        /// <summary>
        /// Обработчик выбора пункта меню
        /// </summary>
        /// <param name="e"></param>
        protected override void Strip_ItemClicked(ToolStripItemClickedEventArgs e)
        {
            // With no filter assigned, no axis list or an empty one, any item click does nothing,
            // which also keeps the loop below from touching a null list.
            if ((_Filter == null) || (_Filter.Axes == null) || (_Filter.Axes.Count <= 0))
                return;
            // -----
            int iAxis = 0;

            if (e.ClickedItem == tsmi_AllAxesOff)
            {
                for (iAxis = 0; iAxis < _Filter.Axes.Count; iAxis++)
                {
                    _Filter.Axes[iAxis].Enabled = false;
                }
                // -----
                PG.SelectedObject = _Filter;
                // Раскрытие дерева настроек
                PG.ExpandAllGridItems();
            }
        }
        #endregion
    }
}
