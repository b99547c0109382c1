/*
 * Shows a header label with a unit label and a second small label beside it, and sizes them from
 * the control's width and height. The header is docked left, the small label docked top, and the
 * unit label fills what is left. A fixed header width can be set through NameWidth; otherwise the
 * width follows the control's size, and hiding the unit gives the header the full width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
  public partial class NameAndUnitControl : UserControl
  {
    /// <summary>
    /// Zero means no fixed width, so the header width is derived from the control's width.
    /// </summary>
    private int _NameWidth;
    private bool _ShowUnit = true;

    public string AxisSpindleText
    {
      get
      {
        return(labelAxisSpindle.Text);
      }
      set
      {
        labelAxisSpindle.Text = value;
      }
    }

    public string HeaderText
    {
      get
      {
        return(labelName.Text);
      }
      set
      {
        labelName.Text = value;
      }
    }

    public string UnitText
    {
      get
      {
        return(labelUnit.Text);
      }
      set
      {
        labelUnit.Text = value;
      }
    }

    public Font UnitFont
    {
      get
      {
        return(labelUnit.Font);
      }
      set
      {
        labelUnit.Font = value;
        labelAxisSpindle.Font = value;
      }
    }

    [DefaultValue(true)]
    public bool ShowUnit
    {
      get
      {
        return(_ShowUnit);
      }
      set
      {
        _ShowUnit = value;
        labelUnit.Visible = value;
        if (value)
            labelName.Width = (_NameWidth > 0) ? _NameWidth : 5 * (this.ClientSize.Width) / 12;
        else
          labelName.Width = this.ClientSize.Width;
      }
    }

    public int NameWidth
    {
      get
      {
        return(_NameWidth);
      }
      set
      {
        _NameWidth = value;
        // Zero or a negative value keeps the label's current width.
        if(value > 0)
          labelName.Width = value;
      }
    }

    public NameAndUnitControl()
    {
      InitializeComponent();
    }

    private void NameAndUnitControl_FontChanged(object sender, EventArgs e)
    {
    }

    private void NameAndUnitControl_SizeChanged(object sender, EventArgs e)
    {
      if (_ShowUnit)
      {
        if(_NameWidth == 0)
          labelName.Width = this.Width / 2;
        labelAxisSpindle.Height = (int)(this.Height * 0.5);
      }
      else
      {
        labelName.Width = this.Width;
      }
    }


  }
}
