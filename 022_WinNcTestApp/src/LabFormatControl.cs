/*
 * Lets the user choose a display format for numbers and formats values with it. A decimal or hex
 * integer format uses one spinner for the digit count. A Double format uses two spinners, one for
 * integer digits and one for fraction digits, with a separator label between them. Every property
 * setter and spinner change calls UpdateFormat. UpdateFormat rebuilds the layout and the three
 * format strings, then raises FormatChanged so owners can reformat their values. The Convert
 * methods apply the current format strings with the control's own NumberFormatInfo and fall back
 * to a default format if formatting throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabFormatControl : UserControl
	{
		public enum DataType : int
		{
			Integer = 0,
			HexInteger = 1,
			Double = 2
		};
		/// <summary>
		/// The default is Integer (0), so only the integer-digit spinner is visible until
		/// FormattedDataType is set.
		/// </summary>
		protected LabFormatControl.DataType _dataType;
		protected bool _use_0x;
		protected ushort _integer_min;
		protected ushort _integer_max = 100;
		protected ushort _fraction_min;
		protected ushort _fraction_max = 10;
		/// <summary>
		/// The digit count taken from the integer spinner. It sets the zero padding in all three
		/// format strings.
		/// </summary>
		protected ushort _integer_num = 4;

		protected System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.NumericUpDown numericUpDown_fraction;
		protected System.Windows.Forms.Label label_separator;
		protected System.Windows.Forms.NumericUpDown numericUpDown_integer;
		protected System.Windows.Forms.Label label_prefix;

		public event EventHandler<EventArgs> FormatChanged;

		// строка формата для вещественного представления числа
		protected string _dbl_format = "";
		// строка формата для целого десятичного представления числа
		protected string _dec_format = "";
		// строка формата для целого шестнадцатеричного представления числа
		protected string _hex_format = "";

		// информация о культуре
		private System.Globalization.NumberFormatInfo _nfi = new System.Globalization.NumberFormatInfo();

		public LabFormatControl()
		{
			InitializeComponent();

			// разделитель и размер целой части
			_nfi.NumberDecimalSeparator = ",";
			// This starting fraction count is copied into the fraction spinner below. From then on
			// the fraction spinner's handler keeps it in step with the spinner.
			_nfi.NumberDecimalDigits = 3;
			int[] iarr = { _integer_num };
			_nfi.NumberGroupSizes = iarr;

			// установить значения для контролов
			label_separator.Text = _nfi.NumberDecimalSeparator;
			// Minimum and Maximum are set before Value so the value lies inside the range. A
			// change of Value raises ValueChanged, and its handler rebuilds the format strings.
			numericUpDown_integer.Minimum = (decimal)_integer_min;
			numericUpDown_integer.Maximum = (decimal)_integer_max;
			numericUpDown_integer.Value = (decimal)_integer_num;
			numericUpDown_fraction.Minimum = (decimal)_fraction_min;
			numericUpDown_fraction.Maximum = (decimal)_fraction_max;
			numericUpDown_fraction.Value = (decimal)_nfi.NumberDecimalDigits;

			ReallocateControls();
		}

		protected virtual void InitializeComponent()
		{
			this.numericUpDown_fraction = new System.Windows.Forms.NumericUpDown();
			this.label_separator = new System.Windows.Forms.Label();
			this.numericUpDown_integer = new System.Windows.Forms.NumericUpDown();
			this.label_prefix = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_fraction)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_integer)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDown_fraction
			// 
			this.numericUpDown_fraction.Location = new System.Drawing.Point(322, 3);
			this.numericUpDown_fraction.Name = "numericUpDown_fraction";
			this.numericUpDown_fraction.Size = new System.Drawing.Size(40, 20);
			this.numericUpDown_fraction.TabIndex = 0;
			this.numericUpDown_fraction.ValueChanged += new System.EventHandler(this.numericUpDown_fraction_ValueChanged);
			// 
			// label_separator
			// 
			this.label_separator.Location = new System.Drawing.Point(281, 7);
			this.label_separator.Name = "label_separator";
			this.label_separator.Size = new System.Drawing.Size(35, 16);
			this.label_separator.TabIndex = 1;
			this.label_separator.Text = ",";
			this.label_separator.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// numericUpDown_integer
			// 
			this.numericUpDown_integer.Location = new System.Drawing.Point(201, 3);
			this.numericUpDown_integer.Name = "numericUpDown_integer";
			this.numericUpDown_integer.Size = new System.Drawing.Size(40, 20);
			this.numericUpDown_integer.TabIndex = 2;
			this.numericUpDown_integer.ValueChanged += new System.EventHandler(this.numericUpDown_integer_ValueChanged);
			// 
			// label_prefix
			// 
			this.label_prefix.Location = new System.Drawing.Point(146, 5);
			this.label_prefix.Name = "label_prefix";
			this.label_prefix.Size = new System.Drawing.Size(35, 16);
			this.label_prefix.TabIndex = 3;
			this.label_prefix.Text = "0x";
			this.label_prefix.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// LabFormatControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label_prefix);
			this.Controls.Add(this.numericUpDown_integer);
			this.Controls.Add(this.label_separator);
			this.Controls.Add(this.numericUpDown_fraction);
			this.Name = "LabFormatControl";
			this.Size = new System.Drawing.Size(365, 32);
			this.Resize += new System.EventHandler(this.LabFormatControl_Resize);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_fraction)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_integer)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public bool Use0x
		{
			get { return _use_0x; }
			set
			{
				// The value is silently ignored unless the data type is HexInteger, so set
				// FormattedDataType first.
				if (_dataType != LabFormatControl.DataType.HexInteger)
					return;
				_use_0x = value;
				UpdateFormat();
			}
		}

		public ushort IntMin
		{
			get { return _integer_min; }
			set { _integer_min = value; numericUpDown_integer.Minimum = (decimal)value; UpdateFormat(); }
		}

		public ushort IntMax
		{
			get { return _integer_max; }
			set { _integer_max = value; numericUpDown_integer.Maximum = (decimal)value; UpdateFormat(); }
		}

		public ushort IntValue
		{
			// Reads the spinner itself, not _integer_num. The two agree because the ValueChanged
			// handler copies the spinner value into _integer_num.
			get { return (ushort)numericUpDown_integer.Value; }
			set { numericUpDown_integer.Value = (decimal)value; UpdateFormat(); }
		}

		public ushort FractMin
		{
			get { return _fraction_min; }
			set { _fraction_min = value; numericUpDown_fraction.Minimum = (decimal)value; UpdateFormat(); }
		}

		public ushort FractMax
		{
			get { return _fraction_max; }
			set { _fraction_max = value; numericUpDown_fraction.Maximum = (decimal)value; UpdateFormat(); }
		}

		public ushort FractValue
		{
			get { return (ushort)numericUpDown_fraction.Value; }
			set { numericUpDown_fraction.Value = (decimal)value; UpdateFormat(); }
		}

		public string DecSeparator
		{
			get { return _nfi.NumberDecimalSeparator; }
			set { _nfi.NumberDecimalSeparator = value; UpdateFormat(); }
		}

		public LabFormatControl.DataType FormattedDataType
		{
			get { return _dataType; }
			set
			{
				_dataType = value;
				// When switching away from hex, the prefix flag is cleared so the converters stop
				// adding "0x".
				if (_dataType != LabFormatControl.DataType.HexInteger)
				{
					_use_0x = false;
				}
				UpdateFormat();
			}
		}

		private void LabFormatControl_Resize(object sender, EventArgs e)
		{
			ReallocateControls();
		}

		// обновление формата
		protected void UpdateFormat()
		{
			try
			{
				// Off the UI thread, the rebuild is posted and done later, so the format strings
				// may still be old when this call returns.
				if (InvokeRequired)
				{
					// можно безопасно обращаться к контролам
					DlgVoid d = new DlgVoid(InternalUpdateFormat);
					BeginInvoke(d);
				}
				else
				{
					InternalUpdateFormat();
				}
			}
			catch { }
		} // UpdateFormat

		// собственно обновление формата
		protected void InternalUpdateFormat()
		{
			ReallocateControls();

			int[] iarr = { _integer_num };
			_nfi.NumberGroupSizes = iarr;

			// для целого представления - .NET не позволяет применить F для вывода целых чисел
			_dbl_format = "F";
			// Builds a custom pattern. With 4 integer digits and 3 fraction digits the pattern is
			// "0000.000", so 3.14159 prints as "0003,142" with the "," separator.
			if (_integer_num > 0)
			{
				_dbl_format = new string('0', _integer_num) + ".";
				if (_nfi.NumberDecimalDigits > 0)
				{
					_dbl_format = _dbl_format + new string('0', _nfi.NumberDecimalDigits);
				}
			}
			else
			{
				// With no integer digits, a standard "F" pattern is used instead, for example
				// "F3".
				_dbl_format = _dbl_format + _nfi.NumberDecimalDigits.ToString();
			}

			// для целого десятичного представления числа и целого шестнадцатеричного представления числа
			_dec_format = "D" + _integer_num.ToString();
			_hex_format = "X" + _integer_num.ToString();

			try
			{
				// Exceptions thrown by subscribers are swallowed, so a failing handler cannot stop
				// the format update.
				if (FormatChanged != null)
				{
					FormatChanged(this, new EventArgs());
				}
			}
			catch { }
		} // InternalUpdateFormat

		// расположение контролов
		protected virtual void ReallocateControls()
		{
			// размер рабочей области
			int W = ClientSize.Width;
			int H = ClientSize.Height;

			int ssw = 10;
			// For the Double layout, W = 365 gives w2 = 177, so the separator sits at x = 177 and
			// is 10 wide. The fraction spinner starts at 187 and is 178 wide.
			int w2 = (W - ssw) / 2;

			// начальные координаты
			int x = 0;

			switch (_dataType)
			{
				case LabFormatControl.DataType.Integer:
					label_prefix.SetBounds(0, 0, 0, 0);
					numericUpDown_integer.SetBounds(0, 0, W, H);
					label_separator.SetBounds(0, 0, 0, 0);
					numericUpDown_fraction.SetBounds(0, 0, 0, 0);
					break;
				case LabFormatControl.DataType.HexInteger:
					// The "0x" label is a square H wide, and the integer spinner fills the rest of
					// the width.
					if (_use_0x)
					{
						label_prefix.SetBounds(0, 0, H, H);
						numericUpDown_integer.SetBounds(H, 0, W - H, H);
					label_separator.SetBounds(0, 0, 0, 0);
					numericUpDown_fraction.SetBounds(0, 0, 0, 0);
					}
					else
					{
						label_prefix.SetBounds(0, 0, 0, 0);
						numericUpDown_integer.SetBounds(0, 0, W, H);
						label_separator.SetBounds(0, 0, 0, 0);
						numericUpDown_fraction.SetBounds(0, 0, 0, 0);
					}
					break;
				default:
					label_prefix.SetBounds(0, 0, 0, 0);
					// Any type other than the two integer types gets the split layout, with prefix
					// hidden, then integer spinner, separator and fraction spinner.
					numericUpDown_integer.SetBounds(x, 0, w2, H);
					x = x + w2;
					label_separator.SetBounds(x, 0, ssw, H);
					x = x + ssw;
					numericUpDown_fraction.SetBounds(x, 0, W - x, H);
					break;
			} // switch

		} // ReallocateControls

		private void numericUpDown_integer_ValueChanged(object sender, EventArgs e)
		{
			// Both handlers keep the stored digit counts equal to the spinners before the format
			// strings are rebuilt.
			_integer_num = (ushort)numericUpDown_integer.Value;
			UpdateFormat();
		}

		private void numericUpDown_fraction_ValueChanged(object sender, EventArgs e)
		{
			_nfi.NumberDecimalDigits = (int)(ushort)numericUpDown_fraction.Value;
			UpdateFormat();
		}

		// конвертировать double в строку формата
		public string ConvertDoubleToString(double d_value)
		{
			try
			{
				// If the pattern cannot be applied, the value falls back to "F", which uses the
				// current culture and not the control's separator.
				return d_value.ToString(_dbl_format, _nfi);
			}
			catch
			{
				return d_value.ToString("F");
			}
		} // ConvertDoubleToString

		// конвертировать int в строку десятичного формата
		public string ConvertDecToString(int value)
		{
			try
			{
				// A negative value keeps its sign with the padding, so -42 with "D4" gives
				// "-0042".
				return value.ToString(_dec_format, _nfi);
			}
			catch
			{
				return value.ToString();
			}
		} // ConvertDecToString
		public string ConvertDecToString(uint value)
		{
			try
			{
				return value.ToString(_dec_format, _nfi);
			}
			catch
			{
				return value.ToString();
			}
		} // ConvertDecToString

		// конвертировать int в строку шестнадцатиричного формата
		public string ConvertHexToString(int value)
		{
			string s_res = "";
			try
			{
				// The "X" pattern prints the two's-complement bits of a negative int, so -1 gives
				// "FFFFFFFF" whatever the digit count.
				s_res = value.ToString(_hex_format, _nfi);
			}
			catch
			{
				s_res = value.ToString("X");
			}
			// The prefix is added after formatting, so 255 with "X4" and the prefix on gives
			// "0x00FF".
			if (_use_0x)
			{
				s_res = "0x" + s_res;
			}
			return s_res;
		} // ConvertHexToString
		public string ConvertHexToString(uint value)
		{
			string s_res = "";
			try
			{
				s_res = value.ToString(_hex_format, _nfi);
			}
			catch
			{
				s_res = value.ToString("X");
			}
			if (_use_0x)
			{
				s_res = "0x" + s_res;
			}
			return s_res;
		} // ConvertHexToString
	} // end of class LabFormatControl
}
