using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FBComponents;
using FBViewer;

namespace FBEditor.Library
{
    /// <summary>
    /// Настройки пользовательской библиотеки: имя, описание, версия, производитель (применяются по
    /// OK) и привязка входов/выходов схемы к контактам блока (применяется сразу)
    /// </summary>
    public class CreateUserLibraryForm : Form
    {
        private UserBlockHandler userBlockHandler;
        private TextBox textBoxName;
        private TextBox textBoxDescription;
        private NumericUpDown numericVersion;
        private TextBox textBoxProducer;
        private Dictionary<IOType, ListBox> listsBound = new Dictionary<IOType, ListBox>();
        private Dictionary<IOType, ListBox> listsFree = new Dictionary<IOType, ListBox>();

        public CreateUserLibraryForm(UserBlockHandler userBlockHandler)
        {
            this.userBlockHandler = userBlockHandler;
            Text = "Пользовательская библиотека";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 520);

            textBoxName = addField("Имя:", 12);
            textBoxDescription = addField("Описание:", 40);
            textBoxProducer = addField("Производитель:", 68);
            Controls.Add(new Label { Text = "Версия:", Location = new Point(12, 99), AutoSize = true });
            numericVersion = new NumericUpDown { Location = new Point(110, 96), Width = 80, DecimalPlaces = 1, Increment = 0.1M, Maximum = 1000 };
            Controls.Add(numericVersion);
            // The input group spans 128 to 294 and the output group 300 to 466, which leaves room
            // for the buttons at 484.
            addInOutGroup(IOType.Input, "Входы блока (привязанные IN / свободные IN)", 128);
            addInOutGroup(IOType.Output, "Выходы блока (привязанные OUT / свободные OUT)", 300);

            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(392, 484), Width = 75 };
            Button buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(473, 484), Width = 75 };
            // This applies only the text fields and the version. Input and output bindings changed
            // with the arrow buttons are already in the handler, so Cancel does not undo them.
            buttonOk.Click += (s, e) =>
            {
                userBlockHandler.NameBlock = textBoxName.Text;
                userBlockHandler.DescriptionBlock = textBoxDescription.Text;
                userBlockHandler.VersionBlock = (double)numericVersion.Value;
                userBlockHandler.ProducerBlock = textBoxProducer.Text;
            };
            Controls.AddRange(new Control[] { buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Заполняет форму из обработчика; false - у документа нет пользовательской библиотеки
        /// </summary>
        public bool Init()
        {
            // The constructor accepts a null handler. This is the only place that checks for it,
            // so call Init and show the form only when it returns true.
            if (userBlockHandler == null)
            {
                MessageBox.Show("Документ не является пользовательской библиотекой", "Библиотека", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            textBoxName.Text = userBlockHandler.NameBlock;
            textBoxDescription.Text = userBlockHandler.DescriptionBlock;
            // The stored version must lie between 0 and 1000, the control's range, or setting
            // Value throws.
            numericVersion.Value = (decimal)userBlockHandler.VersionBlock;
            textBoxProducer.Text = userBlockHandler.ProducerBlock;
            // The lists are filled only here, not in the constructor.
            updateLists(IOType.Input);
            updateLists(IOType.Output);
            return true;
        }

        TextBox addField(string label, int top)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            TextBox textBox = new TextBox { Location = new Point(110, top), Width = 438 };
            Controls.Add(textBox);
            return textBox;
        }

        void addInOutGroup(IOType ioType, string text, int top)
        {
            GroupBox group = new GroupBox { Text = text, Location = new Point(12, top), Size = new Size(536, 166) };
            // The bound list is on the left, from 8 to 228. The buttons sit at 236 to 300, and the
            // free list starts at 308.
            ListBox listBound = new ListBox { Location = new Point(8, 20), Size = new Size(220, 134) };
            ListBox listFree = new ListBox { Location = new Point(308, 20), Size = new Size(220, 134) };
            listsBound[ioType] = listBound;
            listsFree[ioType] = listFree;
            group.Controls.AddRange(new Control[] {
                listBound, listFree,
                newButton("<", 20, () => { if (listFree.SelectedItem != null) userBlockHandler.AddInOutBlock(ioType, ((InOutBlock)listFree.SelectedItem).ID); }),
                newButton(">", 50, () => { if (listBound.SelectedItem != null) userBlockHandler.RemoveInOutBlock(ioType, ((InOutBlock)listBound.SelectedItem).ID); }),
                newButton("Вверх", 90, () => { if (listBound.SelectedItem != null) userBlockHandler.MoveInOutBlock(ioType, ((InOutBlock)listBound.SelectedItem).ID, true); }),
                newButton("Вниз", 120, () => { if (listBound.SelectedItem != null) userBlockHandler.MoveInOutBlock(ioType, ((InOutBlock)listBound.SelectedItem).ID, false); }),
            });
            Controls.Add(group);

            // This local function captures ioType, so each group's buttons refresh only their own
            // pair of lists.
            Button newButton(string buttonText, int buttonTop, Action action)
            {
                Button button = new Button { Text = buttonText, Location = new Point(236, buttonTop), Width = 64 };
                button.Click += (s, e) =>
                {
                    action();
                    // The lists are refreshed after every click, even when nothing was selected,
                    // so they always show the handler's current state.
                    updateLists(ioType);
                };
                return button;
            }
        }

        void updateLists(IOType ioType)
        {
            fillList(listsBound[ioType], userBlockHandler.GetListInOutBlocks(ioType));
            fillList(listsFree[ioType], userBlockHandler.GetListFreeInOutBlocks(ioType));
        }

        static void fillList(ListBox listBox, List<InOutBlock> blocks)
        {
            listBox.Items.Clear();
            // Items are the blocks themselves, shown by Name. The button handlers cast
            // SelectedItem back to InOutBlock.
            listBox.DisplayMember = "Name";
            foreach (InOutBlock block in blocks)
                listBox.Items.Add(block);
        }
    }
}
