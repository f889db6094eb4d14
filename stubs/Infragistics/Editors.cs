// Stand-in for the Infragistics WinForms controls, which can't be had here: thin subclasses of the WinForms
// controls with only the members this program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>Colours and image of a control, a grid row or a cell; colours set here reach the owning control.</summary>
    public class Appearance
    {
        private readonly Control _owner;

        public Appearance(Control owner = null)
        {
            _owner = owner;
        }

        /// <summary>
        /// In this stub BackColor is only stored and never reaches the owning control or any
        /// drawing, while ForeColor is passed on; in Infragistics, appearance colours are drawn.
        /// </summary>
        public Color BackColor { get; set; }

        public Color ForeColor
        {
            get { return _owner?.ForeColor ?? _foreColor; }
            set { _foreColor = value; if (_owner != null) _owner.ForeColor = value; }
        }

        private Color _foreColor;

        public Image Image { get; set; }
    }

    /// <summary>An item of a combo or option set: the value it stands for, the text it shows, and the object it was bound to.</summary>
    public class ValueListItem
    {
        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; }
        public string DisplayText { get; }
        public object ListObject { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    public class ValueListItemsCollection : List<ValueListItem>
    {
        private readonly Action<ValueListItem> _added;
        private readonly Action _cleared;

        public ValueListItemsCollection(Action<ValueListItem> added, Action cleared)
        {
            _added = added;
            _cleared = cleared;
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            var item = new ValueListItem(dataValue, displayText);
            Add(item);
            _added(item);
            return item;
        }

        public new void Clear()
        {
            base.Clear();
            _cleared();
        }

        /// <summary>The index of the item whose value is the given one, or whose value's text is the given one's.</summary>
        public static int Find(IList<object> values, object value)
        {
            for (int i = 0; i < values.Count; i++)
                if (Equals(values[i], value) || (value != null && values[i] != null && values[i].ToString() == value.ToString()))
                    return i;
            return -1;
        }
    }
}

namespace Infragistics.Win.Misc
{
    public enum GroupBoxBorderStyle
    {
        Default = 0,
        None = 1,
        Rectangular = 2,
        RectangularSolid = 3,
        HeaderDoubleSolid = 4
    }

    public class UltraLabel : Label
    {
        public UltraLabel()
        {
            Appearance = new Appearance(this);
        }

        public Appearance Appearance { get; }
    }

    public class UltraGroupBox : GroupBox
    {
        /// <summary>
        /// In this stub the style is kept but never drawn; Infragistics draws the group box border
        /// by this style.
        /// </summary>
        public GroupBoxBorderStyle BorderStyle { get; set; }
    }
}

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// An empty component in this stub, with no bands, columns or rows, unlike the Infragistics
    /// data source.
    /// </summary>
    public class UltraDataSource : Component
    {
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>A progress bar that shows its Text over the bar.</summary>
    public class UltraProgressBar : Control
    {
        private int _value;

        public int Value
        {
            get { return _value; }
            // This stub fixes the range at 0 to 100 and clamps to it, where the Infragistics bar
            // has settable Minimum and Maximum.
            set { _value = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.LightGreen, 0, 0, Width * _value / 100, Height);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A drop-down list of value items, or of a bound list; Value is the chosen item's value.</summary>
    public class UltraComboEditor : ComboBox
    {
        public UltraComboEditor()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items = new ValueListItemsCollection(item => base.Items.Add(item), () => base.Items.Clear());
        }

        public new ValueListItemsCollection Items { get; }

        public event EventHandler ValueChanged;

        private List<object> Values
        {
            get { return base.Items.Cast<object>().Select(i => i is ValueListItem item ? item.DataValue : FilterItemOnProperty(i, ValueMember)).ToList(); }
        }

        public object Value
        {
            get { return SelectedIndex < 0 ? null : Values[SelectedIndex]; }
            set { SelectedIndex = ValueListItemsCollection.Find(Values, value); }
        }

        public new ValueListItem SelectedItem
        {
            get
            {
                return SelectedIndex < 0 ? null
                    : base.SelectedItem as ValueListItem ?? new ValueListItem(Value, GetItemText(base.SelectedItem)) { ListObject = base.SelectedItem };
            }
        }

        public void Clear()
        {
            if (DataSource == null)
                Items.Clear();
            SelectedIndex = -1;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }

    public class UltraDateTimeEditor : DateTimePicker
    {
        public new object Value
        {
            get { return base.Value; }
            set { base.Value = Convert.ToDateTime(value); }
        }

        public DateTime DateTime
        {
            get { return base.Value; }
            set { base.Value = value; }
        }
    }

    public class UltraTextEditor : TextBox
    {
        public UltraTextEditor()
        {
            Appearance = new Appearance(this);
        }

        public Appearance Appearance { get; }

        public event EventHandler ValueChanged;

        public object Value
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }

    public class UltraNumericEditor : NumericUpDown
    {
        public UltraNumericEditor()
        {
            DecimalPlaces = 2;
            Maximum = 100;
        }

        public new object Value
        {
            get { return base.Value; }
            set { base.Value = Convert.ToDecimal(value); }
        }
    }

    /// <summary>A set of radio buttons, one per item; Value is the checked one's value.</summary>
    public class UltraOptionSet : FlowLayoutPanel
    {
        public UltraOptionSet()
        {
            Items = new ValueListItemsCollection(item => Controls.Add(new RadioButton { Text = item.DisplayText, Tag = item, AutoSize = true }), () => Controls.Clear());
        }

        public ValueListItemsCollection Items { get; }

        public object Value
        {
            get { return Controls.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Tag is ValueListItem item ? item.DataValue : null; }
            set
            {
                int index = ValueListItemsCollection.Find(Items.Select(i => i.DataValue).ToList(), value);
                foreach (var button in Controls.OfType<RadioButton>())
                    button.Checked = button.Tag == (index < 0 ? null : Items[index]);
            }
        }
    }
}
