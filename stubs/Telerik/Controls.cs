// Stand-in for Telerik UI for WinForms (not served by any registry here): the forms, editors,
// progress bar and themes the project's windows use, built on Windows Forms. Themes draw nothing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Telerik.WinControls.Themes
{
    public class VisualStudio2012LightTheme : Component
    {
    }

    public class Office2010BlueTheme : Component
    {
    }

    public class Office2010BlackTheme : Component
    {
    }
}

namespace Telerik.WinControls.UI
{
    public class RootRadElement
    {
        public bool ApplyShapeToControl;
    }

    public class RadForm : Form, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadRadioButton : RadioButton, ISupportInitialize
    {
        public bool IsChecked { get => Checked; set => Checked = value; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadDateTimePicker : DateTimePicker, ISupportInitialize
    {
        // The designer's text is a long date; text that is no date leaves the value as it is.
        public override string Text
        {
            get => base.Text;
            set { DateTime date; if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) Value = date; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A bar filled to Value1 of Maximum, with its Text drawn on it.</summary>
    public class RadProgressBar : Control, ISupportInitialize
    {
        private int maximum = 100;
        private int value1;

        public RadProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Step { get; set; }
        public int Maximum { get => maximum; set { maximum = value; Invalidate(); } }
        public int Value1 { get => value1; set { value1 = value; Invalidate(); } }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            if (Maximum > 0)
            {
                e.Graphics.FillRectangle(Brushes.LightSkyBlue, 0, 0, Width * Math.Min(Value1, Maximum) / Maximum, Height);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
