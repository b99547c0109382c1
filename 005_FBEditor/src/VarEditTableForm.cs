/*
 * Implements a dialog for editing the PLC variable table shown in a VarTableControl. It supports
 * filtering, search, loading, saving and merging files, and live value polling. Callers pass a
 * VariableStore through SetVariableStore, and can also pass a server through InitServer and a
 * block model through InitModel. The table edits the store and writes back only through
 * ApplyChanges, which the OK button, the Save button or the save prompt on close call. While live
 * update is checked and the dialog is visible, a 100 ms timer reads bit and analog variables from
 * the "MZ" memory area into the table, which stays read-only meanwhile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FBComponents;
using FBViewer;
using EvvaVo;

namespace FBEditor
{
    public class VarEditTableForm : Form
    {
        private AbstractServer server;
        /// <summary>
        /// Set only when InitServer gets a non-null server, so the tick handler checks server
        /// before using it.
        /// </summary>
        IPlcMemoryWrapper plcMemoryWrapper;
        private Timer timerUpdate;
        /// <summary>
        /// Kept so Save can reload the table from the same store and the bound-blocks view can look
        /// up bindings by variable Id.
        /// </summary>
        private VariableStore globalVariableStore;
        private ModelStorageHandler plcModel;

        private IContainer components = null;
        private Button btnRemoveVar;
        private Button btnAddVar;
        private GroupBox groupBoxParamVis;
        private Button btnAddFromModel;
        private Button btnAddFromConfig;
        private Button buttonOk;
        private Button buttonCancel;
        private GroupBox groupBoxCategory;
        private CheckBox checkBoxVarFromConfig;
        private CheckBox checkBoxUserVar;
        private GroupBox groupBoxType;
        private CheckBox checkBoxAnalog;
        private CheckBox checkBoxDigital;
        private CheckBox checkBoxBit;
        private Button btnLoadFromFile;
        private Button btnSaveToFile;
        private Button btnMerge;
        private CheckBox checkBoxDebug;
        private CheckBox checkBoxCNCVar;
        private Button btnSave;
        private VarTableControl varTableControl;
        private TextBox textBoxSearch;
        private Button btSearch;
        private Button btnClear;
        private Button btnViewBindBlocks;

        public VarEditTableForm()
        {
            InitializeComponent();
            
            // Clears the Esc mapping that InitializeComponent set to buttonCancel; that button
            // still carries DialogResult.Cancel when clicked.
            CancelButton = null;
            // Overrides the designer's disabled state, and the Click handler is attached below
            // rather than in InitializeComponent.
            btnMerge.Enabled = true;
            

            timerUpdate = new Timer();
            timerUpdate.Interval = 100;
            timerUpdate.Tick += timerUpdate_Tick;
            // Polling runs only while the dialog is shown and live update is checked.
            VisibleChanged += (s, e) => timerUpdate.Enabled = Visible && checkBoxDebug.Checked;

            varTableControl.Changed += varTableControl_Changed;
            btnMerge.Click += btnMerge_Click;
        }

        void varTableControl_Changed(object sender, EventArgs e)
        {
            // The Save button is enabled exactly when the table reports unapplied edits, and
            // btnSave_Click turns it off again.
            btnSave.Enabled = varTableControl.WasChange;
        }
        
        public void SetVariableStore(VariableStore variableStore)
        {
            globalVariableStore = variableStore;
            // The table edits this store, and nothing reaches it until ApplyChanges runs.
            varTableControl.InititalizeStoreForEdit(variableStore);
        }

        public void InitServer(AbstractServer server)
        {
            this.server = server;
            if (this.server != null)
            {
                // A new wrapper is created on each call with a non-null server; a null server
                // leaves any earlier wrapper in place, but polling stops at the null check.
                plcMemoryWrapper = new CommonPlcMemoryWrapper();
                plcMemoryWrapper.Init(this.server);
            }
        }

        public void InitModel(ModelStorageHandler plcModel)
        {
            this.plcModel = plcModel;
        }

        /// <summary>
        /// Reads only the rows currently shown: a Bit row becomes "0" or "1" and an Analog row
        /// becomes 0 to 255 from one byte, while other types keep their value.
        /// </summary>
        void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (server == null)
            {
                return;
            }
            try
            {
                foreach (var ioVar in varTableControl.GetShowingListVar())
                {
                    switch (ioVar.TypeValue)
                    {
                        case FBComponents.TypeValue.Bit:
                            bool valueBit = false;
                            plcMemoryWrapper.GetBit("MZ",ioVar.Address, ioVar.BitIndex, ref valueBit);
                            ioVar.Value = Convert.ToInt32(valueBit).ToString();
                            break;
                        case FBComponents.TypeValue.Analog:
                            byte valueByte = 0;
                            plcMemoryWrapper.GetByte("MZ",ioVar.Address, ref valueByte);
                            ioVar.Value = Convert.ToInt32(valueByte).ToString();
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                timerUpdate.Enabled = false;
                MessageBox.Show("Ошибка при обновлении данных: " + exc.Message);
            }

            // Runs even after a caught failure, so any values read before the exception still
            // reach the grid.
            varTableControl.UpdateValuesInShowingVars();
        }

        private void btnAddVar_Click(object sender, EventArgs e)
        {
            varTableControl.AddNewIo();
            // Marked by hand so the close prompt and Save button see the change.
            varTableControl.WasChange = true;
        }

        private void btnRemoveVar_Click(object sender, EventArgs e)
        {
            varTableControl.RemoveSelectedVars();
            varTableControl.WasChange = true;
        }

        private void btnAddFromConfig_Click(object sender, EventArgs e)
        {
            // Unlike add and remove, this does not set WasChange here.
            varTableControl.AddVarsFromConfigFile();
        }

        /// <summary>
        /// Shared by all six filter checkboxes: it copies every flag to the table and rebuilds it,
        /// so the order of toggling does not matter.
        /// </summary>
        void ShowSettingsChanged(object sender, EventArgs e)
        {
            varTableControl.showDigital = checkBoxDigital.Checked;
            varTableControl.showAnalog = checkBoxAnalog.Checked;
            varTableControl.showBit = checkBoxBit.Checked;

            varTableControl.showHardware = checkBoxVarFromConfig.Checked;
            varTableControl.showUsers = checkBoxUserVar.Checked;
            varTableControl.showCNCVars = checkBoxCNCVar.Checked;

            varTableControl.UpdateTable();
        }

        void buttonOk_Click(object sender, EventArgs e)
        {
            // Applies before hiding; Hide does not raise FormClosing, so the save prompt is
            // skipped on this path.
            varTableControl.ApplyChanges();
            DialogResult = DialogResult.OK;
            Hide();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
          
        }

        void btnLoadFromFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PLC variables |*.io";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Differs from the merge button only by passing true as the second argument.
                varTableControl.OpenPlcVariablesFromFile(openFileDialog.FileName,true);
            }
        }

        void btnSaveToFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "PLC variables |*.io";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                varTableControl.SavePlcVariablesToFile(saveFileDialog.FileName);   
            }
        }

        void btnMerge_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PLC variables |*.io";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                varTableControl.OpenPlcVariablesFromFile(openFileDialog.FileName,false);
            }
        }


        /// <summary>
        /// Yes applies the edits and closes, No closes without applying, and Cancel keeps the
        /// dialog open; closes with no unapplied edits pass straight through.
        /// </summary>
        void VarTableForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
            {
                if (varTableControl.WasChange)
                {
                    DialogResult result = MessageBox.Show("Сохранить сделанные изменения?", "Сохранить изменения?",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.Yes)
                    {
                        varTableControl.ApplyChanges();
                       
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void checkBoxDebug_CheckedChanged(object sender, EventArgs e)
        {

            // The VisibleChanged handler also checks this box, so re-showing the dialog resumes
            // polling only if it is still checked.
            timerUpdate.Enabled = checkBoxDebug.Checked;
            // Edits are locked while live values are written into the same rows.
            varTableControl.ReadOnly = checkBoxDebug.Checked;
        }

        private void btnAddFromModel_Click(object sender, EventArgs e)
        {
            
            // InitModel must have been called with a non-null model first, because plcModel is
            // used without a check.
            varTableControl.AddVarsFromListBlocks(plcModel.GetListFbBlocks());
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            varTableControl.ApplyChanges();
            // Reloads the table from the just-updated store, so later edits start from the applied
            // state and WasChange is expected to reset.
            varTableControl.InititalizeStoreForEdit(globalVariableStore);
            btnSave.Enabled = false;
        }

        private void btSearch_Click(object sender, EventArgs e)
        {
            varTableControl.SearchByText(textBoxSearch.Text);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            textBoxSearch.Clear();
            // Only the text and the grid selection are cleared; the search is not run again.
            varTableControl.dataGridVarTable.ClearSelection();
        }

        private void textBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The handler ignores its arguments, so Enter runs the same search as the button.
                btSearch_Click(null, null);
            }
        }

        private void btnViewBindBlocks_Click(object sender, EventArgs e)
        {
            var selectedVars = varTableControl.GetSelectedIo();
            // Exactly one selected row is required; the zero and many cases get separate warnings.
            if (selectedVars.Count == 1)
            {
                if (globalVariableStore.Bind_VarToBlocks.ContainsKey(selectedVars[0].Id))
                {
                    List<InOutBlock> inOutBlocks = globalVariableStore.Bind_VarToBlocks[selectedVars[0].Id];
                    string message = "";
                    foreach (var inOutBlock in inOutBlocks)
                    {
                        // Each bound block adds one CRLF-ended line, so an empty bound list gives
                        // an empty message box.
                        message += inOutBlock.GetShortInfo() + "\r\n";
                    }
                    MessageBox.Show(message);
                }
                else
                {
                    MessageBox.Show("У выбранной переменной отсутствуют привязанные блоки в программе", "Отсутствуют блоки", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else if(selectedVars.Count==0)
            {
                MessageBox.Show("Выберите переменную для просмотра информации!","Выберите переменную",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
            else if(selectedVars.Count > 1)
            {
                MessageBox.Show("Выберите только одну переменную для просмотра информации!", "Выберите переменную", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer was created in the constructor, not through components, so it is disposed
            // separately here.
            if (disposing && timerUpdate != null)
            {
                timerUpdate.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Sets CancelButton to buttonCancel and disables btnMerge; the constructor changes both
        /// after this call.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRemoveVar = new Button();
            this.btnAddVar = new Button();
            this.groupBoxParamVis = new GroupBox();
            this.groupBoxCategory = new GroupBox();
            this.checkBoxCNCVar = new CheckBox();
            this.checkBoxVarFromConfig = new CheckBox();
            this.checkBoxUserVar = new CheckBox();
            this.groupBoxType = new GroupBox();
            this.checkBoxAnalog = new CheckBox();
            this.checkBoxDigital = new CheckBox();
            this.checkBoxBit = new CheckBox();
            this.btnAddFromModel = new Button();
            this.btnAddFromConfig = new Button();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.btnLoadFromFile = new Button();
            this.btnSaveToFile = new Button();
            this.btnMerge = new Button();
            this.checkBoxDebug = new CheckBox();
            this.btnSave = new Button();
            this.textBoxSearch = new TextBox();
            this.btSearch = new Button();
            this.btnClear = new Button();
            this.btnViewBindBlocks = new Button();
            this.varTableControl = new VarTableControl();
            this.groupBoxParamVis.SuspendLayout();
            this.groupBoxCategory.SuspendLayout();
            this.groupBoxType.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRemoveVar
            // 
            this.btnRemoveVar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnRemoveVar.Location = new Point(819, 340);
            this.btnRemoveVar.Name = "btnRemoveVar";
            this.btnRemoveVar.Size = new Size(66, 31);
            this.btnRemoveVar.TabIndex = 1;
            this.btnRemoveVar.Text = "Удалить";
            this.btnRemoveVar.UseVisualStyleBackColor = true;
            this.btnRemoveVar.Click += new EventHandler(this.btnRemoveVar_Click);
            // 
            // btnAddVar
            // 
            this.btnAddVar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddVar.Location = new Point(713, 340);
            this.btnAddVar.Name = "btnAddVar";
            this.btnAddVar.Size = new Size(106, 31);
            this.btnAddVar.TabIndex = 1;
            this.btnAddVar.Text = "Добавить";
            this.btnAddVar.UseVisualStyleBackColor = true;
            this.btnAddVar.Click += new EventHandler(this.btnAddVar_Click);
            // 
            // groupBoxParamVis
            // 
            this.groupBoxParamVis.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.groupBoxParamVis.Controls.Add(this.groupBoxCategory);
            this.groupBoxParamVis.Controls.Add(this.groupBoxType);
            this.groupBoxParamVis.Location = new Point(713, 118);
            this.groupBoxParamVis.Name = "groupBoxParamVis";
            this.groupBoxParamVis.Size = new Size(172, 214);
            this.groupBoxParamVis.TabIndex = 2;
            this.groupBoxParamVis.TabStop = false;
            this.groupBoxParamVis.Text = "Фильтр";
            // 
            // groupBoxCategory
            // 
            this.groupBoxCategory.Controls.Add(this.checkBoxCNCVar);
            this.groupBoxCategory.Controls.Add(this.checkBoxVarFromConfig);
            this.groupBoxCategory.Controls.Add(this.checkBoxUserVar);
            this.groupBoxCategory.Location = new Point(9, 20);
            this.groupBoxCategory.Name = "groupBoxCategory";
            this.groupBoxCategory.Size = new Size(157, 92);
            this.groupBoxCategory.TabIndex = 0;
            this.groupBoxCategory.TabStop = false;
            this.groupBoxCategory.Text = "Категория";
            // 
            // checkBoxCNCVar
            // 
            this.checkBoxCNCVar.AutoSize = true;
            this.checkBoxCNCVar.Checked = true;
            this.checkBoxCNCVar.CheckState = CheckState.Checked;
            this.checkBoxCNCVar.Location = new Point(5, 66);
            this.checkBoxCNCVar.Name = "checkBoxCNCVar";
            this.checkBoxCNCVar.Size = new Size(117, 17);
            this.checkBoxCNCVar.TabIndex = 2;
            this.checkBoxCNCVar.Text = "ЧПУ переменные";
            this.checkBoxCNCVar.UseVisualStyleBackColor = true;
            this.checkBoxCNCVar.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // checkBoxVarFromConfig
            // 
            this.checkBoxVarFromConfig.AutoSize = true;
            this.checkBoxVarFromConfig.Checked = true;
            this.checkBoxVarFromConfig.CheckState = CheckState.Checked;
            this.checkBoxVarFromConfig.Location = new Point(5, 43);
            this.checkBoxVarFromConfig.Name = "checkBoxVarFromConfig";
            this.checkBoxVarFromConfig.Size = new Size(88, 17);
            this.checkBoxVarFromConfig.TabIndex = 1;
            this.checkBoxVarFromConfig.Text = "Аппаратные";
            this.checkBoxVarFromConfig.UseVisualStyleBackColor = true;
            this.checkBoxVarFromConfig.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // checkBoxUserVar
            // 
            this.checkBoxUserVar.AutoSize = true;
            this.checkBoxUserVar.Checked = true;
            this.checkBoxUserVar.CheckState = CheckState.Checked;
            this.checkBoxUserVar.Location = new Point(5, 20);
            this.checkBoxUserVar.Name = "checkBoxUserVar";
            this.checkBoxUserVar.Size = new Size(123, 17);
            this.checkBoxUserVar.TabIndex = 0;
            this.checkBoxUserVar.Text = "Пользовательские";
            this.checkBoxUserVar.UseVisualStyleBackColor = true;
            this.checkBoxUserVar.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // groupBoxType
            // 
            this.groupBoxType.Controls.Add(this.checkBoxAnalog);
            this.groupBoxType.Controls.Add(this.checkBoxDigital);
            this.groupBoxType.Controls.Add(this.checkBoxBit);
            this.groupBoxType.Location = new Point(9, 118);
            this.groupBoxType.Name = "groupBoxType";
            this.groupBoxType.Size = new Size(157, 86);
            this.groupBoxType.TabIndex = 0;
            this.groupBoxType.TabStop = false;
            this.groupBoxType.Text = "Типы";
            // 
            // checkBoxAnalog
            // 
            this.checkBoxAnalog.Checked = true;
            this.checkBoxAnalog.CheckState = CheckState.Checked;
            this.checkBoxAnalog.Location = new Point(5, 62);
            this.checkBoxAnalog.Name = "checkBoxAnalog";
            this.checkBoxAnalog.Size = new Size(92, 18);
            this.checkBoxAnalog.TabIndex = 1;
            this.checkBoxAnalog.Text = "Аналоговые";
            this.checkBoxAnalog.UseVisualStyleBackColor = true;
            this.checkBoxAnalog.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // checkBoxDigital
            // 
            this.checkBoxDigital.AutoSize = true;
            this.checkBoxDigital.Checked = true;
            this.checkBoxDigital.CheckState = CheckState.Checked;
            this.checkBoxDigital.Location = new Point(5, 41);
            this.checkBoxDigital.Name = "checkBoxDigital";
            this.checkBoxDigital.Size = new Size(80, 17);
            this.checkBoxDigital.TabIndex = 1;
            this.checkBoxDigital.Text = "Цифровые";
            this.checkBoxDigital.UseVisualStyleBackColor = true;
            this.checkBoxDigital.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // checkBoxBit
            // 
            this.checkBoxBit.AutoSize = true;
            this.checkBoxBit.Checked = true;
            this.checkBoxBit.CheckState = CheckState.Checked;
            this.checkBoxBit.Location = new Point(5, 20);
            this.checkBoxBit.Name = "checkBoxBit";
            this.checkBoxBit.Size = new Size(70, 17);
            this.checkBoxBit.TabIndex = 0;
            this.checkBoxBit.Text = "Битовые";
            this.checkBoxBit.UseVisualStyleBackColor = true;
            this.checkBoxBit.CheckedChanged += new EventHandler(this.ShowSettingsChanged);
            // 
            // btnAddFromModel
            // 
            this.btnAddFromModel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddFromModel.Location = new Point(713, 377);
            this.btnAddFromModel.Name = "btnAddFromModel";
            this.btnAddFromModel.Size = new Size(172, 23);
            this.btnAddFromModel.TabIndex = 3;
            this.btnAddFromModel.Text = "Добавить из модели";
            this.btnAddFromModel.UseVisualStyleBackColor = true;
            this.btnAddFromModel.Click += new EventHandler(this.btnAddFromModel_Click);
            // 
            // btnAddFromConfig
            // 
            this.btnAddFromConfig.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddFromConfig.Location = new Point(713, 402);
            this.btnAddFromConfig.Name = "btnAddFromConfig";
            this.btnAddFromConfig.Size = new Size(172, 23);
            this.btnAddFromConfig.TabIndex = 4;
            this.btnAddFromConfig.Text = "Добавить из конфигурации";
            this.btnAddFromConfig.UseVisualStyleBackColor = true;
            this.btnAddFromConfig.Click += new EventHandler(this.btnAddFromConfig_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(713, 550);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(100, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "Ок";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(819, 550);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(66, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // btnLoadFromFile
            // 
            this.btnLoadFromFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnLoadFromFile.Location = new Point(713, 82);
            this.btnLoadFromFile.Name = "btnLoadFromFile";
            this.btnLoadFromFile.Size = new Size(172, 23);
            this.btnLoadFromFile.TabIndex = 6;
            this.btnLoadFromFile.Text = "Загрузить из файла";
            this.btnLoadFromFile.UseVisualStyleBackColor = true;
            this.btnLoadFromFile.Click += new EventHandler(this.btnLoadFromFile_Click);
            // 
            // btnSaveToFile
            // 
            this.btnSaveToFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSaveToFile.Location = new Point(713, 57);
            this.btnSaveToFile.Name = "btnSaveToFile";
            this.btnSaveToFile.Size = new Size(172, 23);
            this.btnSaveToFile.TabIndex = 7;
            this.btnSaveToFile.Text = "Сохранить в файл";
            this.btnSaveToFile.UseVisualStyleBackColor = true;
            this.btnSaveToFile.Click += new EventHandler(this.btnSaveToFile_Click);
            // 
            // btnMerge
            // 
            this.btnMerge.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMerge.Enabled = false;
            this.btnMerge.Location = new Point(713, 428);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new Size(172, 23);
            this.btnMerge.TabIndex = 8;
            this.btnMerge.Text = "Добавить из файла";
            this.btnMerge.UseVisualStyleBackColor = true;
            // 
            // checkBoxDebug
            // 
            this.checkBoxDebug.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.checkBoxDebug.AutoSize = true;
            this.checkBoxDebug.Location = new Point(711, 512);
            this.checkBoxDebug.Name = "checkBoxDebug";
            this.checkBoxDebug.Size = new Size(128, 17);
            this.checkBoxDebug.TabIndex = 9;
            this.checkBoxDebug.Text = "Обновление данных";
            this.checkBoxDebug.UseVisualStyleBackColor = true;
            this.checkBoxDebug.CheckedChanged += new EventHandler(this.checkBoxDebug_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSave.Location = new Point(713, 19);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(172, 23);
            this.btnSave.TabIndex = 10;
            this.btnSave.Text = "Сохранить";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.Location = new Point(12, 20);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new Size(574, 20);
            this.textBoxSearch.TabIndex = 12;
            this.textBoxSearch.KeyDown += new KeyEventHandler(this.textBoxSearch_KeyDown);
            // 
            // btSearch
            // 
            this.btSearch.Location = new Point(592, 19);
            this.btSearch.Name = "btSearch";
            this.btSearch.Size = new Size(52, 23);
            this.btSearch.TabIndex = 13;
            this.btSearch.Text = "Найти";
            this.btSearch.UseVisualStyleBackColor = true;
            this.btSearch.Click += new EventHandler(this.btSearch_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new Point(645, 19);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(63, 23);
            this.btnClear.TabIndex = 14;
            this.btnClear.Text = "Очистить";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnViewBindBlocks
            // 
            this.btnViewBindBlocks.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnViewBindBlocks.Location = new Point(713, 480);
            this.btnViewBindBlocks.Name = "btnViewBindBlocks";
            this.btnViewBindBlocks.Size = new Size(172, 19);
            this.btnViewBindBlocks.TabIndex = 15;
            this.btnViewBindBlocks.Text = "Привязанные блоки";
            this.btnViewBindBlocks.UseVisualStyleBackColor = true;
            this.btnViewBindBlocks.Click += new EventHandler(this.btnViewBindBlocks_Click);
            // 
            // varTableControl
            // 
            this.varTableControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.varTableControl.Location = new Point(12, 57);
            this.varTableControl.Margin = new Padding(4, 5, 4, 5);
            this.varTableControl.Name = "varTableControl";
            this.varTableControl.Size = new Size(695, 516);
            this.varTableControl.TabIndex = 11;
            this.varTableControl.WasChange = false;
            // 
            // VarEditTableForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(897, 585);
            this.Controls.Add(this.btnViewBindBlocks);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btSearch);
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.checkBoxDebug);
            this.Controls.Add(this.btnMerge);
            this.Controls.Add(this.btnSaveToFile);
            this.Controls.Add(this.btnLoadFromFile);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.btnAddFromConfig);
            this.Controls.Add(this.btnAddFromModel);
            this.Controls.Add(this.groupBoxParamVis);
            this.Controls.Add(this.btnAddVar);
            this.Controls.Add(this.btnRemoveVar);
            this.Controls.Add(this.varTableControl);
            this.Name = "VarEditTableForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Управление переменными ПЛК";
            this.FormClosing += new FormClosingEventHandler(this.VarTableForm_FormClosing);
            this.groupBoxParamVis.ResumeLayout(false);
            this.groupBoxCategory.ResumeLayout(false);
            this.groupBoxCategory.PerformLayout();
            this.groupBoxType.ResumeLayout(false);
            this.groupBoxType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
