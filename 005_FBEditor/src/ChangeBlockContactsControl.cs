using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FBComponents;

namespace FBEditor
{
    /// <summary>
    /// Правка набора контактов блока: добавить, удалить, переставить. Блок не меняется, пока
    /// вызывающий не применит GetRemoveContactsID, GetNewContacts и GetSequenceContacts.
    /// </summary>
    public class ChangeBlockContactsControl : UserControl
    {
        private ListBox listBoxContacts;
        private Block block;
        private IOType contactType;
        private List<Contact> sequence;
        private List<Contact> newContacts = new List<Contact>();
        private List<int> removeIDs = new List<int>();

        public bool BlockChange { get; private set; }

        public ChangeBlockContactsControl(BlockGraph blockGraph, IOType contactType)
        {
            block = blockGraph.Model;
            this.contactType = contactType;
            // The list is copied, so removing or reordering here leaves the block's own list
            // unchanged until the caller applies the result.
            sequence = new List<Contact>(contactType == IOType.Input ? block.Inputs : block.Outputs);

            listBoxContacts = new ListBox { Dock = DockStyle.Fill };
            FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 100, FlowDirection = FlowDirection.TopDown };
            panelButtons.Controls.Add(newButton("Добавить", buttonAdd_Click));
            panelButtons.Controls.Add(newButton("Удалить", buttonRemove_Click));
            panelButtons.Controls.Add(newButton("Вверх", (s, e) => move(-1)));
            panelButtons.Controls.Add(newButton("Вниз", (s, e) => move(1)));
            Controls.Add(listBoxContacts);
            Controls.Add(panelButtons);
            updateList(0);
        }

        /// <summary>
        /// Идентификаторы удаляемых контактов по убыванию: удаление контакта сдвигает
        /// идентификаторы следующих, а меньшие не трогает
        /// </summary>
        public List<int> GetRemoveContactsID()
        {
            List<int> result = new List<int>(removeIDs);
            // Example: IDs 1, 4 and 2 come out as 4, 2, 1.
            result.Sort((a, b) => b.CompareTo(a));
            return result;
        }

        public List<Contact> GetNewContacts()
        {
            return newContacts;
        }

        /// <summary>
        /// Контакты в новом порядке
        /// </summary>
        public List<Contact> GetSequenceContacts()
        {
            return sequence;
        }

        static Button newButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, Width = 90 };
            button.Click += click;
            return button;
        }

        void buttonAdd_Click(object sender, EventArgs e)
        {
            Contact sample = sequence.Count > 0 ? sequence[0] : null;
            Contact contact = new Contact(block, contactType);
            // The name is the letter at the current count: with three contacts, the new one is D.
            contact.Name = ((char)('A' + sequence.Count)).ToString();
            // Type and length are copied from the first contact. When the list is empty, the
            // constructor's defaults stay.
            if (sample != null)
            {
                contact.TypeValue = sample.TypeValue;
                contact.Length = sample.Length;
            }
            newContacts.Add(contact);
            sequence.Add(contact);
            BlockChange = true;
            updateList(sequence.Count - 1);
        }

        void buttonRemove_Click(object sender, EventArgs e)
        {
            int index = listBoxContacts.SelectedIndex;
            if (index < 0)
                return;
            Contact contact = sequence[index];
            // A contact added in this session is not in the block yet, so removing it only cancels
            // the add. Only contacts that already exist are queued for removal by ID.
            if (!newContacts.Remove(contact))
                removeIDs.Add(contact.ContactID);
            sequence.RemoveAt(index);
            BlockChange = true;
            // The selection stays at the same position, or moves to the new last item. Once the
            // list is empty the index is -1 and nothing is selected.
            updateList(Math.Min(index, sequence.Count - 1));
        }

        void move(int step)
        {
            int index = listBoxContacts.SelectedIndex;
            // Nothing happens without a selection, or when the step would leave the list bounds.
            if (index < 0 || index + step < 0 || index + step >= sequence.Count)
                return;
            Contact contact = sequence[index];
            sequence.RemoveAt(index);
            sequence.Insert(index + step, contact);
            BlockChange = true;
            updateList(index + step);
        }

        void updateList(int selectedIndex)
        {
            // The list is rebuilt in full, so list indexes always match sequence indexes.
            listBoxContacts.Items.Clear();
            foreach (Contact contact in sequence)
                listBoxContacts.Items.Add(contact.Name + " (" + contact.TypeValue.ToString() + ")");
            if (selectedIndex >= 0 && selectedIndex < sequence.Count)
                listBoxContacts.SelectedIndex = selectedIndex;
        }
    }
}
