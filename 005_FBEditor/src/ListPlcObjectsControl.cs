using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FBComponents;

namespace FBEditor
{
    /// <summary>
    /// Список объектов модели активного документа (идентификатор, тип, описание). Выбор строк
    /// пользователем извещает OnSelectPlcObjects; выбор из кода (SelectRowByPlcObjectID) не извещает.
    /// </summary>
    public class ListPlcObjectsControl : UserControl
    {
        private ListView listView;
        /// <summary>
        /// Set while SelectRowByPlcObjectID changes rows, so mirroring a selection into the list
        /// does not echo back through OnSelectPlcObjects.
        /// </summary>
        private bool selectingByCode;

        /// <summary>
        /// Выбор сделан пользователем в списке (пока выделение переносится в схему)
        /// </summary>
        public bool UserClickToList { get; set; }

        public event EventHandler OnSelectPlcObjects;

        public ListPlcObjectsControl()
        {
            listView = new ListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.Columns.Add("ID", 50);
            listView.Columns.Add("Тип", 80);
            listView.Columns.Add("Объект", 300);
            listView.SelectedIndexChanged += listView_SelectedIndexChanged;
            Controls.Add(listView);
        }

        /// <summary>
        /// Идентификаторы объектов выбранных строк
        /// </summary>
        public List<int> ListIndexesSelectedRows
        {
            // Returns object IDs from Tag, not row positions. The list is empty when no row is
            // selected.
            get
            {
                List<int> result = new List<int>();
                foreach (ListViewItem item in listView.SelectedItems)
                    result.Add((int)item.Tag);
                return result;
            }
        }

        public void UpdateInfo(List<SoftPLCObjectGraph> listPlcObjects)
        {
            // Redraw is held until every row is added. The list is rebuilt from scratch, so any
            // earlier selection is lost.
            listView.BeginUpdate();
            listView.Items.Clear();
            foreach (SoftPLCObjectGraph plcObject in listPlcObjects)
            {
                SoftPLCObject model = plcObject.ModelPlcObject;
                ListViewItem item = new ListViewItem(new string[] { model.ID.ToString(), model.TypeObjectPLC.ToString(), model.GetShortInfo() });
                // Selection by ID and ListIndexesSelectedRows both read this Tag, so every Tag
                // must be an int.
                item.Tag = model.ID;
                listView.Items.Add(item);
            }
            listView.EndUpdate();
        }

        public void SelectRowByPlcObjectID(List<int> listIDs)
        {
            selectingByCode = true;
            foreach (ListViewItem item in listView.Items)
                item.Selected = listIDs.Contains((int)item.Tag);
            selectingByCode = false;
        }

        public void Clear()
        {
            listView.Items.Clear();
        }

        void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged fires once per changed row, so one user multi-selection may
            // raise the event several times.
            if (!selectingByCode && OnSelectPlcObjects != null)
                OnSelectPlcObjects(this, EventArgs.Empty);
        }
    }
}
