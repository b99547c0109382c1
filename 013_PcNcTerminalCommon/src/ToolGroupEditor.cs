using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Редактор группы инструмента в PropertyGrid: выпадающий список групп с их описаниями
	/// </summary>
	public class ToolGroupEditor : UITypeEditor
	{
		/// <summary>
		/// The DropDown style makes PropertyGrid show an arrow button that calls EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null :
				(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// Without the editor service, such as outside a PropertyGrid, the value is returned
			// unchanged.
			if (service == null)
				return value;

			EnumTypeConverter converter = new EnumTypeConverter(typeof(ToolGroupType));
			ListBox list = new ListBox();
			list.BorderStyle = BorderStyle.None;
			foreach (ToolGroupType group in Enum.GetValues(typeof(ToolGroupType)))
			{
				list.Items.Add(converter.ConvertTo(context, null, group, typeof(string)));
				// A value that is not a ToolGroupType leaves no row selected.
				if (value is ToolGroupType && group == (ToolGroupType)value)
					list.SelectedIndex = list.Items.Count - 1;
			}
			// DropDownControl blocks until the drop-down closes. A click closes it with the
			// clicked row selected.
			list.Click += (s, e) => service.CloseDropDown();
			service.DropDownControl(list);

			// Closing with no row selected keeps the old value.
			if (list.SelectedIndex < 0)
				return value;
			// The list was filled in Enum.GetValues order, so the row index maps back to the same
			// member.
			return Enum.GetValues(typeof(ToolGroupType)).GetValue(list.SelectedIndex);
		}
	}
}
