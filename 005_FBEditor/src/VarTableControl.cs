/*
 * Shows a variable store in a grid for viewing or editing; edits go to the working store in
 * localVariableStore, and ApplyChanges copies its list into the store given at initialization. One
 * of the two Initialize methods must run before any other member, since almost all of them read
 * localVariableStore. Each grid row keeps its IoVar in Tag, and cell edits are written back into
 * that object. Variables can come from a PLC configuration file, from I/O blocks or from an XML
 * file, and the show flags decide which of them UpdateTable lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FBViewer;

namespace FBEditor
{
    public partial class VarTableControl : UserControl
    {
        /// <summary>
        /// Working store the grid reads and edits: a deep clone of the given store in edit mode,
        /// the given store itself in view mode.
        /// </summary>
        VariableStore localVariableStore;
        /// <summary>
        /// Store passed at initialization; in this class it is written only by ApplyChanges and by
        /// SavePlcVariablesToFile.
        /// </summary>
        VariableStore globalVariableStore;
        bool wasChange;
        //Показывать следующие типы переменных
        public bool showDigital = true;
        /// <summary>
        /// These flags are read only by needShowIoVar, so a change shows up at the next
        /// UpdateTable.
        /// </summary>
        public bool showAnalog = true;
        public bool showBit = true;
        public bool showHardware = true;
        public bool showUsers = true;
        public bool showCNCVars = true;

        /// <summary>
        /// Collects each variable taken out by RemoveSelectedVars so that ApplyChanges can unbind
        /// the blocks still tied to it.
        /// </summary>
        List<IoVar> removedVars = new List<IoVar>();

        public VarTableControl()
        {
            InitializeComponent();
        }

        public event EventHandler Changed;

        public bool WasChange
        {
            get => wasChange;
            // Every assignment raises Changed, even when the value is unchanged or set back to
            // false by ApplyChanges.
            set
            {
                wasChange = value;
                //Событие
                if (Changed != null)
                    Changed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Инициализация датагридвью переменных для РЕДАКТИРОВАНИЯ
        /// </summary>
        /// <param name="variableStore"> Хранилище локальных переменных.</param>
        public void InititalizeStoreForEdit(VariableStore variableStore)
        {
            // The original is kept for ApplyChanges, and edits go to a deep clone, so nothing
            // reaches the original store before ApplyChanges runs.
            globalVariableStore = variableStore;
            localVariableStore = (VariableStore)FBComponents.FBComponentsCommon.DeepClone(variableStore);

            UpdateTable();
        }

        /// <summary>
        /// Инициализация датагридвью переменных просмоттра
        /// </summary>
        /// <param name="variableStore"> Хранилище локальных переменных.</param>
        public void InititalizeStoreForView(VariableStore variableStore)
        {
            globalVariableStore = variableStore;
            // Both fields refer to one store, so there is no separate working copy in view mode.
            localVariableStore = variableStore;

            UpdateTable();
        }

        public void AddNewIo()
        {
            // The store creates the default variable, and the row is added whatever the show flags
            // say.
            IoVar ioVar = localVariableStore.AddNewDefaultVar();
            int row = AddRowByIoVar(ioVar);

            //Выделить последнюю строку
            dataGridVarTable.ClearSelection();
            // Rows.Add returned the index of the appended row, so this selects the new variable
            // alone.
            dataGridVarTable.Rows[row].Selected = true;

            //Добавить ioVar
            dataGridVarTable.Rows[row].Tag = ioVar;
        }

        public void AddNewIo(IoVar newIoVar, bool checkExist)
        {
            // The variable and its row are added only when the store's AddVar returns true;
            // otherwise a message box names the variable.
            if (localVariableStore.AddVar(newIoVar, false, true))
            {
                int row = AddRowByIoVar(newIoVar);

                //Выделить последнюю строку
                dataGridVarTable.ClearSelection();
                dataGridVarTable.Rows[row].Selected = true;

                //Добавить ioVar
                dataGridVarTable.Rows[row].Tag = newIoVar;
            }
            else
                MessageBox.Show("Ошибка добавления переменной: " + newIoVar.GetInfo() +
                                ". Полностью идентичная переменная уже имеется.");
        }

        /// <summary>
        /// Builds Hardware variables from the PLC configuration file: for each device and each of
        /// its slots, input variables first, then output variables, all added to the working store.
        /// </summary>
        public void AddVarsFromConfigFile()
        {
            //Открыть конфигурацию ПЛК из файла
            SoftPlcDeviceConfirurator.SoftPlcConfig softPlcConfig = new SoftPlcDeviceConfirurator.SoftPlcConfig();
            softPlcConfig.LoadFromFile();

            //Цикл по списку ПЛК
            for (int plcIndex = 0; plcIndex < softPlcConfig.DeviceCount; plcIndex++)
            {
                SoftPlcDeviceConfirurator.SoftPlcDevice device = (SoftPlcDeviceConfirurator.SoftPlcDevice)softPlcConfig.GetDeviceAt(plcIndex);

                // The device's child count is used as the number of slots read with GetSlotAt.
                int deviceCount = device.GetChildCount();

                //Цикл по ММ рамы
                for (int deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
                {
                    SoftPlcDeviceConfirurator.SoftPlcSlot slot = (SoftPlcDeviceConfirurator.SoftPlcSlot)device.GetSlotAt(deviceIndex);

                    //Создать входы
                    int offsetBitIndex = 0;
                    int inOutIndex = 0;
                    // Runs until the bit offset reaches the slot's input length; for example an
                    // analog slot with 64 input bits gives two variables, at byte offsets +0 and
                    // +4, both with bit 0.
                    while (offsetBitIndex < slot.InpLengthBits) // входы
                    {
                        IoVar ioVar = new IoVar();
                        ioVar.VarConfig = VarKind.Hardware;
                        ioVar.Name = device.Description + "_" + slot.Description + "_I" + inOutIndex.ToString();
                        ioVar.ReadOnly = true;
                        ioVar.Description = "Вход №" + inOutIndex.ToString() + " устройства №" + plcIndex.ToString();
                        ioVar.Kind = FBComponents.IoKind.CommonPlcMemory;
                        // Bit offsets map to byte address plus bit, e.g. offsetBitIndex 13 gives
                        // InpCplcmOffset + the slot's InpOffset + 1 and bit 5.
                        ioVar.Address = Convert.ToInt32(device.InpCplcmOffset) + Convert.ToInt32(slot.InpOffset) + offsetBitIndex / 8;   //Вычисление адреса
                        // This is offsetBitIndex modulo 8.
                        ioVar.BitIndex = offsetBitIndex - offsetBitIndex / 8 * 8;                         //Вычисление индекса бита

                        if (slot.SlotType == EvvaVo.SoftPlcSlotType.DigitalInput
                            || slot.SlotType == EvvaVo.SoftPlcSlotType.DigitalIO)
                        {
                            ioVar.TypeValue = FBComponents.TypeValue.Bit;
                            // A bit slot advances by one bit per variable, while the Analog
                            // branch below advances by the 32 bits of an analog value.
                            offsetBitIndex += 1;
                        }
                        else if (slot.SlotType == EvvaVo.SoftPlcSlotType.AnalogInput
                               || slot.SlotType == EvvaVo.SoftPlcSlotType.AnalogIO)
                        {
                            ioVar.TypeValue = FBComponents.TypeValue.Analog;
                            offsetBitIndex += 32;
                        }
                        else
                        {
                            // Other slot types (SSI, drive) give no variables, and the loop ends.
                            break;
                        }

                        // The result of AddVar is not checked here, so a rejected variable is
                        // passed over without a message.
                        localVariableStore.AddVar(ioVar, true, true);

                        // inOutIndex numbers the variables within one slot and appears in both
                        // name and description.
                        inOutIndex += 1;
                    }

                    // Outputs are numbered and offset again from zero within the same slot.
                    inOutIndex = 0;
                    offsetBitIndex = 0;
                    // Same scheme as the inputs, but from OutCplcmOffset and OutOffset, with
                    // writable variables and names ending in _O.
                    while (offsetBitIndex < slot.OutLengthBits) //выходы
                    {
                        IoVar ioVar = new IoVar();
                        ioVar.VarConfig = VarKind.Hardware;
                        ioVar.Name = device.Description + "_" + slot.Description + "_O" + inOutIndex.ToString();
                        ioVar.ReadOnly = false;
                        ioVar.Description = "Выход №" + inOutIndex.ToString() + " устройства №" + plcIndex.ToString();
                        ioVar.Kind = FBComponents.IoKind.CommonPlcMemory;
                        ioVar.Address = Convert.ToInt32(device.OutCplcmOffset) + Convert.ToInt32(slot.OutOffset) + offsetBitIndex / 8;   //Вычисление адреса
                        ioVar.BitIndex = offsetBitIndex - offsetBitIndex / 8 * 8;                      //Вычисление индекса бита

                        if (slot.SlotType == EvvaVo.SoftPlcSlotType.DigitalOutput
                            || slot.SlotType == EvvaVo.SoftPlcSlotType.DigitalIO)
                        {
                            ioVar.TypeValue = FBComponents.TypeValue.Bit;
                            offsetBitIndex += 1;
                        }
                        else if (slot.SlotType == EvvaVo.SoftPlcSlotType.AnalogOutput
                            || slot.SlotType == EvvaVo.SoftPlcSlotType.AnalogIO)
                        {
                            ioVar.TypeValue = FBComponents.TypeValue.Analog;
                            offsetBitIndex += 32;
                        }
                        else
                        {
                            break;
                        }

                        localVariableStore.AddVar(ioVar, true, true);

                        inOutIndex += 1;
                    }
                }
            }
            // The grid is rebuilt once after every slot has been read, then the change is flagged.
            UpdateTable();
            WasChange = true;
        }

        public void AddVarFromIoBlock(FBComponents.InOutBlock inOutBlock)
        {
            localVariableStore.AddVarFromIoBlock(inOutBlock);

            UpdateTable();
            WasChange = true;
        }

        public void AddVarsFromListBlocks(List<FBComponents.BlockGraph> listPlcBlocks)
        {
            // Only blocks whose Model is an InOutBlock add variables; other blocks are skipped.
            foreach (FBComponents.BlockGraph block in listPlcBlocks)
            {
                if (block.Model is FBComponents.InOutBlock)
                {
                    localVariableStore.AddVarFromIoBlock(block.Model as FBComponents.InOutBlock);
                }
            }

            UpdateTable();
            WasChange = true;
        }

        public List<IoVar> GetListIOVars()
        {
            // Returns the working store's own list, so changes made to it by a caller reach the
            // working copy directly.
            return localVariableStore.ListVariables;
        }
                
        public void RemoveSelectedVars()
        {
            // For each selected row the tagged variable is remembered in removedVars, then removed
            // from the working list and from the grid.
            foreach (DataGridViewRow selRow in dataGridVarTable.SelectedRows)
            {
                IoVar ioVar = selRow.Tag as IoVar;
                removedVars.Add(ioVar);

                localVariableStore.ListVariables.Remove(ioVar);

                dataGridVarTable.Rows.Remove(selRow);
            }
        }

        public void UpdateTable()
        {
            // The whole grid is rebuilt, so any selection and any edit not yet ended are lost.
            dataGridVarTable.Rows.Clear();

            if (localVariableStore != null
             && localVariableStore.ListVariables != null)
            {
                foreach (IoVar ioVar in GetShowingListVar())
                {
                    int row = AddRowByIoVar(ioVar);
                    // The Tag is what later edits, removal and selection use to find the variable.
                    dataGridVarTable.Rows[row].Tag = ioVar;
                }
            }
            else
            {
                // With no store or no list the grid stays empty and only a message is shown.
                MessageBox.Show("Ошибка инициализации переменных! Ссылка на список переменных не содержит значений (Null)");
            }
        }

        public int AddRowByIoVar(IoVar ioVar)
        {
            // Cell order must match the column order set in InitializeComponent: ID, read-only,
            // name, description, type, byte address, bit, value. The type is shown as the enum
            // description and the bit as text, so both must match items of their combo columns.
            return dataGridVarTable.Rows.Add(new object[] {
                                                            ioVar.Id.ToString(),
                                                            ioVar.ReadOnly,
                                                            ioVar.Name,
                                                            ioVar.Description,
                                                            EvvaVo.EnumUtilities.GetDescription(ioVar.TypeValue),
                                                            ioVar.Address.ToString(),
                                                            ioVar.BitIndex.ToString(),
                                                            ioVar.Value
            });
        }

        public void UpdateValuesInShowingVars()
        {
            for (int i = 0; i < dataGridVarTable.Rows.Count; i++)
            {
                // Each row is matched by the ID in hidden column 0, and only the value column 7 is
                // refreshed; rows whose ID is not found keep their old value.
                int ioVarId = Convert.ToInt32(dataGridVarTable.Rows[i].Cells[0].Value);

                IoVar ioVar = localVariableStore.GetIoVarByID(ioVarId);

                if (ioVar != null)
                    dataGridVarTable.Rows[i].Cells[7].Value = ioVar.Value;
            }
        }

        /// <summary>
        /// Получить List видимых переменных
        /// </summary>
        /// <returns></returns>
        public List<IoVar> GetShowingListVar()
        {
            // Keeps the store's order, leaving out the variables needShowIoVar rejects.
            List<IoVar> showingList = new List<IoVar>();
            foreach (IoVar ioVar in localVariableStore.ListVariables)
            {
                if (needShowIoVar(ioVar))
                    showingList.Add(ioVar);
            }

            return showingList;
        }

        /// <summary>
        /// Проверка переменной по критериям видимости
        /// </summary>
        /// <param name="ioVar">Проверяемая переменная</param>
        /// <returns>true = нужно показывать</returns>
        public bool needShowIoVar(IoVar ioVar)
        {
            if (ioVar != null)
            {
                bool show = true;

                //по типам значений переменных
                if (show)
                {
                    // Types with no case here, such as an undefined type, keep show true.
                    switch (ioVar.TypeValue)
                    {
                        case FBComponents.TypeValue.Analog://Аналоговый
                            show = showAnalog;
                            break;
                        case FBComponents.TypeValue.Digital://Цифровой
                            show = showDigital;
                            break;
                        case FBComponents.TypeValue.Bit://Битовый
                            show = showBit;
                            break;
                    }
                }

                //по конфигурации переменных
                if (show)
                {
                    // Checked only when the type filter passed, so a variable must pass both
                    // filters; a kind with no case here leaves the result as it is.
                    switch (ioVar.VarConfig)
                    {
                        case VarKind.Hardware://Оборудование
                            show = showHardware;
                            break;
                        case VarKind.User://Пользовательские
                            show = showUsers;
                            break;
                        case VarKind.CNC_Var://ЧПУ
                            show = showCNCVars;
                            break;
                    }
                }

                return show;
            }
            else
            {
                // A null variable gives a message box and is treated as hidden.
                MessageBox.Show("Ошибка добавления переменной! Объект переменной пустой (Null)");
                return false;
            }
        }

        /// <summary>
        /// Принять измения в переменных
        /// </summary>
        public void ApplyChanges()
        {
            // Without a change flagged since the last apply, the global store is left as it is.
            if (WasChange)
            {
                // The global list is emptied and refilled in order with the working list's
                // objects, so in edit mode it then holds the cloned variables.
                globalVariableStore.ListVariables.Clear();
                for (int i = 0; i < localVariableStore.ListVariables.Count; i++)
                    globalVariableStore.ListVariables.Add(localVariableStore.ListVariables[i]);

                //Обновить переменные на блоках или отменить привязки, если они пропали.
                foreach (IoVar ioVar in globalVariableStore.ListVariables)
                    globalVariableStore.UpdateBlocksByVar(ioVar);
                
                foreach (IoVar ioVar in removedVars)
                    globalVariableStore.UnbindAllBlocksByVar(ioVar);

                // Setting the flag back to false raises Changed too.
                WasChange = false;
            }
        }

        public void SavePlcVariablesToFile(string fileName)
        {
            // Edits are applied first, so the file reflects the grid and not the earlier state of
            // the global store.
            ApplyChanges();

            try
            {
                //создание пустой xml файла
                XmlTextWriter xmlWriter = new XmlTextWriter(fileName, Encoding.UTF8);
                // An XML file holding only the empty root element is written and loaded again, so
                // the global store can add its nodes to that document; any exception here ends in
                // a message box.
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("SoftPlcVariables");
                xmlWriter.WriteEndElement();
                xmlWriter.Close();

                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);

                globalVariableStore.GetXmlNode(doc, doc);

                doc.Save(fileName);
            }
            catch (Exception e)
            {
                MessageBox.Show("Ошибка сохранения: " + e.Message);
            }
        }

        public void OpenPlcVariablesFromFile(string fileName, bool removeExistVars)
        {
            // The change is flagged before any variable is read, so a failing load still leaves
            // the flag set.
            WasChange = true;

            // All rows are selected and removed through RemoveSelectedVars, which also queues
            // their block unbinding; variables hidden by the show flags have no row and stay in
            // the store.
            if (removeExistVars)//Если удалять текущие переменные
            {
                dataGridVarTable.SelectAll();
                RemoveSelectedVars();
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNode mainNode = null;
            XmlNode variables = null;

            // The XPath finds the first SoftPlcVariables element anywhere in the document, the
            // root that SavePlcVariablesToFile writes.
            mainNode = doc.DocumentElement.SelectSingleNode("//SoftPlcVariables");

            for (int i = 0; i < mainNode.ChildNodes.Count; i++)
            {
                // Only Variables children are read, and inside them only PlcVar elements.
                switch (mainNode.ChildNodes[i].Name)
                {
                    case "Variables":
                        variables = mainNode.ChildNodes[i];

                        for (int j = 0; j < variables.ChildNodes.Count; j++)
                        {
                            if (variables.ChildNodes[j].Name.Equals("PlcVar"))
                            {
                                XmlNode plcItem = variables.ChildNodes[j];

                                //создаем новую переменную по Xml
                                IoVar newVar = new IoVar();
                                newVar.Create(plcItem);
                                // Each variable goes through AddNewIo, so one the store rejects is
                                // reported and skipped while loading continues.
                                AddNewIo(newVar, !removeExistVars);
                            }
                        }
                        break;
                }
            }
        }

        public List<IoVar> GetSelectedIo()
        {
            List<IoVar> listIo = new List<IoVar>();

            // Returns the Tag objects of the selected rows, in the order of SelectedRows.
            foreach (DataGridViewRow selRow in dataGridVarTable.SelectedRows)
            {
                IoVar ioVar = GetIoVarFromRow(selRow);
                listIo.Add(ioVar);
            }
            return listIo;
        }

        public bool ReadOnly
        {
            // Only a setter exists; read-only mode grays every row and sets column 7 in bold, and
            // column 7 stays gray in both modes.
            set
            {
                dataGridVarTable.ReadOnly = value;
                if (value == true)//если ReadOnly
                {
                    dataGridVarTable.RowsDefaultCellStyle.BackColor = Color.FromArgb(236, 236, 236);

                    dataGridVarTable.Columns[7].DefaultCellStyle.Font = new Font(dataGridVarTable.DefaultCellStyle.Font, FontStyle.Bold);
                    dataGridVarTable.Columns[7].DefaultCellStyle.BackColor = Color.FromArgb(236, 236, 236);
                }
                else//если !ReadOnly
                {
                    dataGridVarTable.RowsDefaultCellStyle.BackColor = Color.White;

                    dataGridVarTable.Columns[7].DefaultCellStyle.Font = dataGridVarTable.DefaultCellStyle.Font;
                    dataGridVarTable.Columns[7].DefaultCellStyle.BackColor = Color.FromArgb(236, 236, 236);
                }
            }
        }

        private void dataGridVarTable_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The change is flagged before the row is copied into its variable, even when a row
            // has no Tag.
            WasChange = true;
            IoVar ioVar = (IoVar)dataGridVarTable.Rows[e.RowIndex].Tag;

            if (ioVar != null)
                SetDataFromRowToIoVar(ref ioVar, dataGridVarTable.Rows[e.RowIndex]);
        }

        private IoVar GetIoVarFromRow(DataGridViewRow dataGridViewRow)
        {
            return (IoVar)dataGridViewRow.Tag;
        }

        private bool SetDataFromRowToIoVar(ref IoVar ioVar, DataGridViewRow dataGridViewRow)
        {
            // Cells are read by index, 1 to 6, so the indices must follow the column order; the
            // value in column 7 is never written back.
            ioVar.ReadOnly = Convert.ToBoolean(dataGridViewRow.Cells[1].Value);
            ioVar.Name = Convert.ToString(dataGridViewRow.Cells[2].Value);
            if (dataGridViewRow.Cells[3].Value != null)
                ioVar.Description = dataGridViewRow.Cells[3].Value.ToString();
            else
                ioVar.Description = "";
            // The combo text is turned back into the enum by its description, so it must match the
            // descriptions AddRowByIoVar shows.
            ioVar.TypeValue = EditorCommon.GetEnumValueFromDescription<FBComponents.TypeValue>(Convert.ToString(dataGridViewRow.Cells[4].Value));
            // Convert.ToInt32 gives 0 for a null cell and throws FormatException for text that is
            // not a number.
            ioVar.Address = Convert.ToInt32(dataGridViewRow.Cells[5].Value);
            ioVar.BitIndex = Convert.ToInt32(dataGridViewRow.Cells[6].Value);

            return true;
        }

        public void SearchByText(string text)
        {
            // Every row is first deselected, then selected if any cell, including the hidden ID
            // and the checkbox as True or False, contains the text; the match is case-sensitive,
            // and empty text selects each row with a non-null cell.
            for (int i = 0; i < dataGridVarTable.RowCount; i++)
            {
                dataGridVarTable.Rows[i].Selected = false;

                for (int j = 0; j < dataGridVarTable.ColumnCount; j++)
                {
                    if (dataGridVarTable.Rows[i].Cells[j].Value != null
                        && dataGridVarTable.Rows[i].Cells[j].Value.ToString().Contains(text))
                    {
                        dataGridVarTable.Rows[i].Selected = true;
                        break;
                    }
                }
            }
        }
    }
}
