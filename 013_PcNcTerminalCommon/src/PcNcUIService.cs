/*
 * Implements IUIService for a PropertyGrid so that a rejected property value is reported through
 * PCNCMessageBox. Only ShowDialog does real work; the other members return false, null or Cancel,
 * or do nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Globalization;
using PcNcCommClient;
using NativeOpPanel;
using PcNcUserManager;
using GraphPlotter;


namespace PcNcTerminalCommon
{
    class PcNcUIService : IUIService
    {
        PropertyGrid propertyGrid;
		internal PcNcUIService(PropertyGrid grid)
		{
			propertyGrid = grid;
		}
		public bool CanShowComponentEditor(object component)
		{
			return false;
		}
		public IWin32Window GetDialogOwnerWindow()
		{
			return null;
		}
		
	    public void SetUIDirty()
	    {
	    }
		
	    public bool ShowComponentEditor(object component, IWin32Window parent)
	    {
			return false;
	    }
		
	    public DialogResult ShowDialog(Form form)
	    {
            // A selected grid item with a property descriptor must exist when this runs.
            Type t = propertyGrid.SelectedGridItem.PropertyDescriptor.PropertyType;
            // Reads the error text by reflection from the form's private instance field named
            // details, so the form must declare such a TextBox field.
            TextBox control = form.GetType().GetField("details", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form) as TextBox;
            string str = control.Text.Split(' ')[0];
            string text = control.Text;

            // For numeric property types the given text is replaced by a fixed message that begins
            // with the selected property's label.
            if (PcNcTerminalCommon.TerminalUtilities.IsNumericType(t))
                text = propertyGrid.SelectedGridItem.Label + " - значение не может быть применено, т.к. либо не является числом либо число выходит за пределы диапазона допустимых значений.";

            // Joins the message, a blank line made of two newlines, and the continue-or-cancel
            // prompt; the user's OK or Cancel choice becomes the return value.
            return PCNCMessageBox.Show
			 (   String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{1}{2}",
			                   text,
			                   Environment.NewLine, 
			                   "Нажмите \"ОК\" для продолжения редактирования или \"Отмена\" для возврата к предыдущему значению."),
			     MessageBoxButtons.OKCancel, 
			     MessageBoxIcon.Exclamation
			 );
	    }
		
	    public void ShowError(Exception ex, string message)
	    {
	    }
		
	    public void ShowError(Exception ex)
	    {
	    }
		
	    public void ShowError(string message)
	    {
	    }
		
	    public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
	    {
	        return DialogResult.Cancel;
	    }
		
	    public void ShowMessage(string message, string caption)
	    {
	    }
		
        public void ShowMessage(string message)
		{
		}

		public bool ShowToolWindow(Guid toolWindow)
	    {
	        return false;
	    }
		
	    public IDictionary Styles
	    {
	        get {
	            return null;
	        }
	    }
    }
}
