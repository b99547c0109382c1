using System.Collections.Generic;
using System.Windows.Forms;
using FBComponents;

namespace FBEditor
{
    /// <summary>
    /// Видимость контактов пользовательского блока; подключённые контакты скрыть нельзя
    /// </summary>
    public class ChangeUserBlockContactsControl : UserControl
    {
        private CheckedListBox listContacts;
        private List<ContactUserBlock> contacts = new List<ContactUserBlock>();

        public ChangeUserBlockContactsControl(UserBlockGraphSimple userBlockGraph)
        {
            listContacts = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (ContactUserBlock contact in userBlockGraph.Model.Inputs)
                addContact(contact, "Вход ");
            foreach (ContactUserBlock contact in userBlockGraph.Model.Outputs)
                addContact(contact, "Выход ");
            Controls.Add(listContacts);
        }

        void addContact(ContactUserBlock contact, string kind)
        {
            contacts.Add(contact);
            // Connected contacts start checked even if they are currently hidden.
            listContacts.Items.Add(kind + contact.Name + (contact.IsConnect ? " (подключён)" : ""), contact.IsShow || contact.IsConnect);
        }

        /// <summary>
        /// Применить отметки к контактам блока
        /// </summary>
        public void SetShowContacts()
        {
            for (int i = 0; i < contacts.Count; i++)
                contacts[i].IsShow = listContacts.GetItemChecked(i) || contacts[i].IsConnect;
        }
    }
}
