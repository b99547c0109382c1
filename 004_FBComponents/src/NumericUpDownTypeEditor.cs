/*
 * Offers a drop-down NumericUpDown for editing a numeric property in a property grid, with its
 * limits, step and decimal places taken from the property's MinMaxAttribute. GetEditStyle shows
 * the drop-down button only for writable properties. EditValue builds the control, shows it
 * through the editor service, notifies the component of the change and converts the chosen decimal
 * back to the property's own type.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FBComponents
{
    /// <summary>
    /// Класс реализует возможность редактировать свойство, используя для этого NumericUpDown.
    /// </summary>
    public class NumericUpDownTypeEditor : UITypeEditor
    {
        #region Реализация методов базового класса.

        /// <summary>
        /// Метод для определения, отображать ли кнопку при редактировании свойства.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context or an instance, the base editor's style is used.
            if (context == null || context.Instance == null)
            {
                return base.GetEditStyle(context);
            }

            if (!context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// Метод реализует редактирование свойства, используя NumericUpDown.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try
            {
                if (context == null || context.Instance == null || provider == null)
                {
                    return value;
                }

                IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (svc == null)
                {
                    return value;
                }

                // A property without MinMaxAttribute gets no control and keeps its value.
                MinMaxAttribute minMaxAttribute = (MinMaxAttribute)context.PropertyDescriptor.Attributes[typeof(MinMaxAttribute)];

                if (minMaxAttribute != null)
                {
                    NumericUpDown numericUpDown = new NumericUpDown();

                    numericUpDown.Size = new Size(60, 120);

                    numericUpDown.Minimum = minMaxAttribute.Min;
                    numericUpDown.Maximum = minMaxAttribute.Max;
                    numericUpDown.Increment = minMaxAttribute.Increment;
                    numericUpDown.DecimalPlaces = minMaxAttribute.DecimalPlaces;
                    // The current value is clamped first because NumericUpDown rejects a Value
                    // outside Minimum to Maximum; for example, 150 with Max 100 starts at 100.
                    numericUpDown.Value = minMaxAttribute.PutInRange(value);

                    // DropDownControl blocks until the drop-down closes, so the Value read
                    // afterwards is the user's choice.
                    svc.DropDownControl(numericUpDown);

                    context.OnComponentChanged();

                    // Convert.ChangeType turns the decimal into the property's type, such as int
                    // or ushort; a failure there is logged and the old value is returned.
                    return Convert.ChangeType(numericUpDown.Value, context.PropertyDescriptor.PropertyType);
                }
            }
            catch (Exception err)
            {
                Logger.LogException(err);
            }

            return value;
        }

        #endregion
    }
}
