// Stand-in for the commercial WinForms control suite (DevExpress.*): value editors (text, memo, spin, check, combo box, hyperlink) and list boxes, built on plain WinForms.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// An item of a list box editor. The list shows Value.ToString().
    /// </summary>
    public class ListBoxItem
    {
        public ListBoxItem(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }

    public class ImageListBoxItem : ListBoxItem
    {
        public ImageListBoxItem(object value, int imageIndex)
            : base(value)
        {
            ImageIndex = imageIndex;
        }

        public int ImageIndex { get; set; }
    }

    public class OpenLinkEventArgs : EventArgs
    {
        public OpenLinkEventArgs(object editValue)
        {
            EditValue = editValue;
        }

        public object EditValue { get; set; }

        /// <summary>
        /// Set by a handler that has dealt with the link, so the editor does not open it.
        /// </summary>
        public bool Handled { get; set; }
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);
}

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A single-line text box. EditValue is the edited value: setting it shows its text, and typing
    /// makes it the typed string.
    /// </summary>
    public class TextEdit : TextBox
    {
        private readonly RepositoryItemTextEdit m_properties;
        private object m_editValue;
        private bool m_settingText;
        private bool m_transparentBackColor;

        public TextEdit()
        {
            m_properties = CreateProperties();
            m_properties.Changed += (s, e) => ApplyProperties();
            ApplyProperties();
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemTextEdit Properties
        {
            get { return m_properties; }
        }

        public object EditValue
        {
            get { return m_editValue; }
            set
            {
                if (Equals(m_editValue, value))
                {
                    return;
                }
                m_editValue = value;
                m_settingText = true;
                try
                {
                    Text = value?.ToString() ?? string.Empty;
                }
                finally
                {
                    m_settingText = false;
                }
                OnEditValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A transparent colour shows the parent's background, since a text box cannot draw
        /// through.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                m_transparentBackColor = !value.IsEmpty && value.A < 255;
                base.BackColor = m_transparentBackColor ? ParentBackColor() : value;
            }
        }

        protected virtual RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        /// <summary>
        /// Only ReadOnly, AutoHeight, the border and the horizontal alignment reach the box here.
        /// The colours and font in Properties.Appearance are never applied, while DevExpress
        /// editors paint with them.
        /// </summary>
        protected virtual void ApplyProperties()
        {
            ReadOnly = m_properties.ReadOnly;
            if (!Multiline && AutoSize != m_properties.AutoHeight)
            {
                AutoSize = m_properties.AutoHeight;
            }
            BorderStyle = m_properties.BorderStyle == BorderStyles.NoBorder
                ? System.Windows.Forms.BorderStyle.None
                : System.Windows.Forms.BorderStyle.Fixed3D;
            switch (m_properties.Appearance.TextOptions.HAlignment)
            {
                case HorzAlignment.Center:
                    TextAlign = HorizontalAlignment.Center;
                    break;
                case HorzAlignment.Far:
                    TextAlign = HorizontalAlignment.Right;
                    break;
                default:
                    TextAlign = HorizontalAlignment.Left;
                    break;
            }
        }

        protected virtual void OnEditValueChanged(EventArgs e)
        {
            EditValueChanged?.Invoke(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!m_settingText)
            {
                m_editValue = Text;
                OnEditValueChanged(e);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (m_transparentBackColor)
            {
                base.BackColor = ParentBackColor();
            }
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            if (m_transparentBackColor)
            {
                base.BackColor = ParentBackColor();
            }
        }

        private Color ParentBackColor()
        {
            return Parent?.BackColor ?? SystemColors.Control;
        }
    }

    /// <summary>
    /// A multi-line, word-wrapping text edit.
    /// </summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            AutoSize = false;
        }

        public new RepositoryItemMemoEdit Properties
        {
            get { return (RepositoryItemMemoEdit)base.Properties; }
        }

        protected override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemMemoEdit();
        }

        protected override void ApplyProperties()
        {
            Multiline = true;
            WordWrap = true;
            base.ApplyProperties();
            ScrollBars = Properties.ScrollBars;
        }
    }

    /// <summary>
    /// A numeric up-down editor without limits. EditValue is Value as a decimal.
    /// </summary>
    public class SpinEdit : NumericUpDown
    {
        private readonly RepositoryItemSpinEdit m_properties = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
            m_properties.Changed += (s, e) => ApplyProperties();
            ApplyProperties();
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemSpinEdit Properties
        {
            get { return m_properties; }
        }

        public object EditValue
        {
            get { return Value; }
            // In this stub a null or DBNull value becomes 0, so EditValue never reads back null.
            // DevExpress's SpinEdit can hold a null EditValue.
            set { Value = value == null || value is DBNull ? 0m : Convert.ToDecimal(value); }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditValueChanged?.Invoke(this, e);
        }

        private void ApplyProperties()
        {
            // This stub always shows two decimal places for float values and never reads
            // Mask.EditMask. DevExpress formats and parses the value through the mask and its
            // display format instead.
            DecimalPlaces = m_properties.IsFloatValue ? 2 : 0;
            ReadOnly = m_properties.ReadOnly;
        }
    }

    /// <summary>
    /// A check box. EditValue is Checked as a bool.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return Checked; }
            // Null or DBNull simply unchecks the box in this stub, and the getter always returns a
            // bool. DevExpress's CheckEdit can keep a null value as a grayed, indeterminate state
            // when AllowGrayed is on.
            set { Checked = value != null && !(value is DBNull) && Convert.ToBoolean(value); }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A combo box whose list is Properties.Items. With TextEditStyles.DisableTextEditor only list
    /// items can be chosen. EditValue is the selected item, or the typed text when editable.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private readonly RepositoryItemComboBox m_properties;
        private bool m_selectedValueChangedRaised;

        public ComboBoxEdit()
        {
            m_properties = new RepositoryItemComboBox(base.Items);
            m_properties.Changed += (s, e) => ApplyProperties();
            ApplyProperties();
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemComboBox Properties
        {
            get { return m_properties; }
        }

        /// <summary>
        /// Selects the list item equal to the value; a value not in the list clears the selection.
        /// </summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set { SelectedIndex = IndexOfItem(value); }
        }

        public object EditValue
        {
            get
            {
                if (SelectedIndex >= 0)
                {
                    return base.SelectedItem;
                }
                return DropDownStyle == ComboBoxStyle.DropDownList || Text.Length == 0 ? null : Text;
            }
            set
            {
                // A value that is not in Items clears the selection. With DisableTextEditor
                // (DropDownList) such a value is then dropped, and EditValue reads null.
                // DevExpress's ComboBoxEdit keeps any assigned EditValue and shows its text, even
                // when the value is not in the list.
                int index = IndexOfItem(value);
                SelectedIndex = index;
                if (index < 0 && DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    Text = value?.ToString() ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Makes sure SelectedValueChanged accompanies each index change, whether the runtime
        /// raises it before or during SelectedIndexChanged or not at all.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!m_selectedValueChangedRaised)
            {
                OnSelectedValueChanged(e);
            }
            m_selectedValueChangedRaised = false;
            EditValueChanged?.Invoke(this, e);
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            m_selectedValueChangedRaised = true;
            base.OnSelectedValueChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (DropDownStyle != ComboBoxStyle.DropDownList && SelectedIndex < 0)
            {
                EditValueChanged?.Invoke(this, e);
            }
        }

        private int IndexOfItem(object value)
        {
            if (value == null)
            {
                return -1;
            }
            for (int i = 0; i < base.Items.Count; i++)
            {
                if (Equals(base.Items[i], value))
                {
                    return i;
                }
            }
            return -1;
        }

        private void ApplyProperties()
        {
            ComboBoxStyle style = m_properties.TextEditStyle == TextEditStyles.DisableTextEditor
                ? ComboBoxStyle.DropDownList
                : ComboBoxStyle.DropDown;
            if (DropDownStyle != style)
            {
                DropDownStyle = style;
            }
        }
    }

    /// <summary>
    /// A link showing Text. Clicking it raises OpenLink; unless a handler sets Handled, an absolute
    /// URI in the text is then opened with the shell.
    /// </summary>
    public class HyperLinkEdit : LinkLabel
    {
        private BorderStyles m_borderStyle;

        public HyperLinkEdit()
        {
            BorderStyle = BorderStyles.Default;
        }

        public event OpenLinkEventHandler OpenLink;

        public bool AutoSizeInLayoutControl { get; set; }

        public new BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder
                    ? System.Windows.Forms.BorderStyle.None
                    : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            OpenLinkEventArgs args = new OpenLinkEventArgs(Text);
            OpenLink?.Invoke(this, args);
            if (!args.Handled && Uri.TryCreate(args.EditValue?.ToString(), UriKind.Absolute, out Uri uri))
            {
                Process.Start(new ProcessStartInfo(uri.ToString()) { UseShellExecute = true });
            }
        }
    }

    /// <summary>
    /// A list box that fills its bounds rather than snapping to whole items.
    /// </summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public ListBoxControl()
        {
            IntegralHeight = false;
        }

        public int ItemCount
        {
            get { return Items.Count; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A list box that draws each ImageListBoxItem with the ImageList image at its ImageIndex,
    /// followed by its value's text.
    /// </summary>
    public class ImageListBoxControl : ListBoxControl
    {
        private ImageList m_imageList;

        public ImageListBoxControl()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            UpdateItemHeight();
        }

        public ImageList ImageList
        {
            get { return m_imageList; }
            set
            {
                m_imageList = value;
                UpdateItemHeight();
                Invalidate();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateItemHeight();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                int x = e.Bounds.Left + 2;
                if (m_imageList != null)
                {
                    Size imageSize = m_imageList.ImageSize;
                    if (item is ImageListBoxItem imageItem && imageItem.ImageIndex >= 0
                        && imageItem.ImageIndex < m_imageList.Images.Count)
                    {
                        int y = e.Bounds.Top + (e.Bounds.Height - imageSize.Height) / 2;
                        m_imageList.Draw(e.Graphics, x, y, imageItem.ImageIndex);
                    }
                    x += imageSize.Width + 4;
                }
                Rectangle textBounds = new Rectangle(x, e.Bounds.Top, Math.Max(0, e.Bounds.Right - x), e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font, textBounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                    | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        private void UpdateItemHeight()
        {
            int height = Font.Height;
            if (m_imageList != null)
            {
                height = Math.Max(height, m_imageList.ImageSize.Height);
            }
            ItemHeight = Math.Min(255, height + 4);
        }
    }
}
