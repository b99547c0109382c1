/*
 * Static helpers for the terminal's Windows Forms screens. They cover axis referencing icons, a
 * feed header, redraw suspension through the Win32 WM_SETREDRAW message, cross-thread invocation,
 * copying panel button state, and text, font and colour measurements. Two methods use reflection
 * on PropertyGrid's private members, to swap a service provider and to size its description area.
 * Apart from the redraw message constant, the methods share no state and work only on their
 * arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;

using EvvaVo;


namespace PcNcTerminalCommon
{
    public static class TerminalUtilities
    {
        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Win32 SendMessage with wParam marshalled as bool; here it is used only for WM_SETREDRAW.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, Int32 wMsg, bool wParam, Int32 lParam);

        #region Axis

        /// <summary>
        /// For Machine Axes TabPanel
        /// </summary>
        /// <param name="server"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static Tuple<ErrorCodes, Icons> GetAxisIconAndData(AbstractServer server, AbstractAxis axis)
        {
            // The error branch covers a null server, a server that is not connected, a missing
            // drive table, a null axis, or a DriveIndex outside the table. Only a valid drive
            // entry supplies the Referred flag.
            ErrorCodes ErrorCode = ErrorCodes.NoError;

            // DriveOperData.drives can be null when axis is local speenddle for example
            bool axisReferred = false;
            if (server == null || server.ConnectState != ConnectStates.Connected || server.DriveOperData.drives == null ||
                axis == null || server.DriveOperData.drives.Length <= axis.DriveIndex || axis.DriveIndex < 0)
            {
                ErrorCode = ErrorCodes.GenericError;
            }
            else
            {
                axisReferred = server.DriveOperData.drives[axis.DriveIndex].Referred;
                ErrorCode = ErrorCodes.NoError;
            }

            Icons icon;
            if (ErrorCode != ErrorCodes.NoError)
            {
                // Spindles always get None, connected or not. Other axes get None on error, and
                // otherwise Axis_SpindleZeroHomed or Axis_SpindleZeroNotHomed.
                icon = (axis != null && axis.IsSpindle) ? Icons.None : Icons.None;
            }
            else
            {
                // Example: a connected non-spindle axis whose drive reports Referred gets
                // Axis_SpindleZeroHomed; an unreferred one gets Axis_SpindleZeroNotHomed.
                icon = axis.IsSpindle ? Icons.None : (axisReferred ? Icons.Axis_SpindleZeroHomed : Icons.Axis_SpindleZeroNotHomed);
            }

            return new Tuple<ErrorCodes, Icons>(ErrorCode, icon);
        }

        #endregion Axis

        #region Feedrate

        /// <summary>
        /// The two headers differ only in the suffix that marks actual values.
        /// </summary>
        public static string GetFeedrateHeader(bool showActualValues)
        {
            if (!showActualValues)
                return "Подача | Обороты";
            return "Подача | Обороты (акт)";
        }

        #endregion Feedrate

        /// <summary>
        /// While redraw is off, the control does not repaint. Each call must be matched by
        /// ResumeDrawing on the same handle.
        /// </summary>
        public static void SuspendDrawing(IntPtr handle)
        {
            SendMessage(handle, TerminalUtilities.WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(IntPtr handle)
        {
            SendMessage(handle, TerminalUtilities.WM_SETREDRAW, true, 0);
        }

        /// <summary>
        /// From another thread, the delegate is queued with BeginInvoke and this method returns
        /// before it runs. If the control has no handle yet, the call is silently dropped. On the
        /// UI thread the delegate runs at once.
        /// </summary>
        public static void SafeInvoke(Control c, DlgVoid d)
        {
            if (c.InvokeRequired == true)
            {
                if (c.IsHandleCreated == false)
                    return;
                c.BeginInvoke(d);
            }
            else
                d();
        }

        /// <summary>
        /// Works like the DlgVoid overload and passes value on to the delegate.
        /// </summary>
        public static void SafeInvoke(Control c, DlgBool d, Boolean value)
        {
            if (c.InvokeRequired == true)
            {
                if (c.IsHandleCreated == false)
                    return;
                c.BeginInvoke(d, value);
            }
            else
                d(value);
        }

        /// <summary>
        /// destPanel must have at least as many buttons as sourcePanel. Each property is assigned
        /// only when it differs, so unchanged properties get no setter call.
        /// </summary>
        public static void CopyPanels(IPCNCPanel sourcePanel, ref IPCNCPanel destPanel)
        {
            for (int i = 0; i < sourcePanel.Buttons.Length; i++)
            {
                IPCNCButton sourceBtn = sourcePanel.Buttons[i];
                IPCNCButton destBtn = destPanel.Buttons[i];
                if (destBtn.ButtonImage != sourceBtn.ButtonImage) destBtn.ButtonImage = sourceBtn.ButtonImage;
                if (destBtn.ButtonText != sourceBtn.ButtonText) destBtn.ButtonText = sourceBtn.ButtonText;
                if (destBtn.ButtonType != sourceBtn.ButtonType) destBtn.ButtonType = sourceBtn.ButtonType;
                if (destBtn.Checked != sourceBtn.Checked) destBtn.Checked = sourceBtn.Checked;
                if (destBtn.ButtonEnabled != sourceBtn.ButtonEnabled) destBtn.ButtonEnabled = sourceBtn.ButtonEnabled;
                if (destBtn.Tag != sourceBtn.Tag) destBtn.Tag = sourceBtn.Tag;
                if (destBtn.MultiClick != sourceBtn.MultiClick) destBtn.MultiClick = sourceBtn.MultiClick;
            }
        }

        /// <summary>
        /// Covers the eleven built-in integer and floating-point type codes. Nullable&lt;T&gt; is
        /// unwrapped and tested again, so int? counts as numeric. Char and bool do not, and an enum
        /// reports its underlying integer type code.
        /// </summary>
        public static bool IsNumericType(Type type)
        {
            if (type == null)
            {
                return false;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                case TypeCode.Object:
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        return IsNumericType(Nullable.GetUnderlyingType(type));
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Finds the grid's internal PropertyGridView child by full type name. It then sets that
        /// child's private serviceProvider field to a PcNcServiceProvider built on the grid, so
        /// services the view requests come from that provider. This relies on those private
        /// framework names.
        /// </summary>
        public static void ReplacePropertyGridErrorMessageBox(PropertyGrid propertyGrid)
        {
            foreach (Control c in propertyGrid.Controls)
            {
                if (String.Compare(c.GetType().FullName, "System.Windows.Forms.PropertyGridInternal.PropertyGridView", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    c.GetType().GetField("serviceProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, new PcNcServiceProvider(propertyGrid));
                }
            }
        }

        /// <summary>
        /// Measures one line of sample text in a copy of the font and multiplies it: a 16 px line
        /// with numLines 3 gives 48.
        /// </summary>
        public static int GetTextHeightForNumberLines(Font font, int numLines)
        {
            using (Font fnt = new Font(font, font.Style))
            {
                Size size = TextRenderer.MeasureText("Test Text", fnt);
                return size.Height * numLines;
            }
        }

        /// <summary>
        /// Keeps the end of the text behind a leading ellipsis, and every fit test reserves the
        /// width of one "W" as margin. Trace: if "…DEF" fits but "…CDEF" does not, the loop builds
        /// "…F", "…EF" and "…DEF", then returns "…DEF". If no tail fits, the bare ellipsis comes
        /// back; any exception returns the text unchanged.
        /// </summary>
        public static string GetOptimizedStringWithEllipsis(Control c, string text)
        {
            const string ellipsis = "…";
            using (Graphics g = c.CreateGraphics())
            using (Font ft = new Font(c.Font, c.Font.Style))
                try
                {
                    var textSize = g.MeasureString(text, ft);
                    var width = g.MeasureString("W", ft).ToSize().Width;
                    if (textSize.ToSize().Width + width <= c.Width) //Добавляем очко, чтоб всегда результат срабатывал меньше
                    {
                        return text;
                    }

                    var result = ellipsis;
                    for (int i = 0; i < text.Length; i++)
                    {
                        var newResult = ellipsis + text.Substring(text.Length - 1 - i, i + 1);
                        textSize = g.MeasureString(newResult, ft);
                        if (textSize.ToSize().Width + width >= c.Width)
                        {
                            return result;
                        }
                        result = newResult;
                    }
                    return result;
                }
                catch
                {
                    return text;
                }
        }

        public static void SetPropertyGridDescriptionAreaProperties(PropertyGrid propertyGrid, int lines, Color foreColor, Color backColor)
        {
            try
            {
                // Child controls met before DocComment get both colours. The loop stops at
                // DocComment, so controls after it keep their own. The private userSized flag on
                // DocComment's base class is set before Lines, then help is shown. Any failure is
                // logged and swallowed.
                PropertyInfo propInfo = propertyGrid.GetType().GetProperty("Controls");
                foreach (object ctrl in (Control.ControlCollection)propInfo.GetValue(propertyGrid, null))
                {
                    Type type = ctrl.GetType();
                    if ("DocComment" == type.Name)
                    {
                        // Change Lines for DocComment
                        type.BaseType.GetField("userSized", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ctrl, true);
                        propInfo = type.GetProperty("Lines");
                        propInfo.SetValue(ctrl, lines, null);
                        propertyGrid.HelpVisible = true;
                        break;
                    }
                    else
                    {
                        propInfo = type.GetProperty("ForeColor");
                        if (propInfo != null)
                            propInfo.SetValue(ctrl, foreColor, null);
                        propInfo = type.GetProperty("BackColor");
                        if (propInfo != null)
                            propInfo.SetValue(ctrl, backColor, null);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);

            }
        }

        /// <summary>
        /// Accepts digits, control characters such as backspace, and '.' or ',' any number of
        /// times. A '-' is accepted only when s has none yet, wherever the caret is.
        /// </summary>
        public static bool IsAllowedNextCharForNumericString(char c, string s)
        {
            // Allow only numbers and '-' and '.'(decimal)
            if ((Char.IsDigit(c)) || (Char.IsControl(c)) || (c == '.') || (c == ',') || (c == '-' && s.IndexOf(c) == -1))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Rows, selection and column headers each get their own fore and back colour pair from the
        /// settings.
        /// </summary>
        public static void SetDataGridViewInterfaceSettings(DataGridView dataGridView, InterfaceSettings interfaceSettings)
        {
            dataGridView.Font = interfaceSettings.LogFont;
            dataGridView.ForeColor = interfaceSettings.ControlForeColor;
            dataGridView.DefaultCellStyle.BackColor = interfaceSettings.ControlBackColor;
            dataGridView.BackgroundColor = interfaceSettings.ControlBackColor;

            dataGridView.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;
            dataGridView.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;

            dataGridView.ColumnHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;
        }

        /// <summary>
        /// The font is left alone when the text fits the width minus padding and margin. Otherwise
        /// it shrinks by fStep up to numIterations times: with the defaults, a 10 pt font tries
        /// 9.5, 9.03, 8.57, 8.15 and 7.74 pt and keeps the first that fits, or 7.74 pt if none
        /// does.
        /// </summary>
        public static void RecalculateFontForLabelText(Label label, string strText, float fStep = 0.95f, int numIterations = 5)
        {
            using (Graphics g = label.CreateGraphics())
            {
                SizeF sizef = g.MeasureString(strText, label.Font);

                int usableWidth = label.Width - label.Padding.Horizontal - label.Margin.Horizontal;

                if (sizef.Width <= usableWidth)
                {
                    return;
                }
                
                Font newFont = label.Font;

                // иначе уменьшить постепенно пока не влезет
                for (int i = 0; i < numIterations; i++)
                {
                    newFont = new Font(newFont.Name, newFont.Size * fStep, newFont.Style, newFont.Unit);
                    sizef = g.MeasureString(strText, newFont);
                    if (sizef.Width <= usableWidth)
                    {
                        label.Font = newFont;
                        return;
                    }
                }

                // Если не влезло, установим шрифт наименьший размер
                label.Font = newFont;
            }
        }

        /// <summary>
        /// Blends each channel linearly: alpha 0 gives backColor, 1 gives foreColor, and the result
        /// is opaque. Example: back (0,0,0), fore (200,100,50) and alpha 0.25 give (50,25,12), the
        /// cast truncating 12.5. An alpha outside 0–1 can push a channel outside 0–255, which
        /// Color.FromArgb rejects.
        /// </summary>
        public static Color GetAlphaBlendedColorMix(Color backColor, Color foreColor, float alpha)
        {
            int r = (int)(alpha * foreColor.R + (1 - alpha) * backColor.R);
            int g = (int)(alpha * foreColor.G + (1 - alpha) * backColor.G);
            int b = (int)(alpha * foreColor.B + (1 - alpha) * backColor.B);
            return Color.FromArgb(r, g, b);
        }
    }
}
