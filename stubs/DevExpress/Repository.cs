// Stand-in for the commercial WinForms control suite (DevExpress.*): editor settings objects (RepositoryItem*) and their editor-button, item and mask helpers, built on plain WinForms.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple
    }

    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor
    }

    public enum ButtonPredefines
    {
        Ellipsis,
        Combo
    }

    public enum PictureSizeMode
    {
        Clip,
        Stretch,
        Zoom
    }

    public class EditorButton
    {
        public EditorButton()
            : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
            {
                Add(button);
            }
        }
    }

    /// <summary>
    /// The items of a combo box editor. An editor's collection is the list its drop-down shows.
    /// </summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly IList m_list;

        internal ComboBoxItemCollection(IList list)
        {
            m_list = list;
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public object this[int index]
        {
            get { return m_list[index]; }
            set { m_list[index] = value; }
        }

        public int Add(object item)
        {
            return m_list.Add(item);
        }

        public void AddRange(object[] items)
        {
            foreach (object item in items)
            {
                m_list.Add(item);
            }
        }

        public void Insert(int index, object item)
        {
            m_list.Insert(index, item);
        }

        public void Remove(object item)
        {
            m_list.Remove(item);
        }

        public int IndexOf(object item)
        {
            return m_list.IndexOf(item);
        }

        public void Clear()
        {
            m_list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class MaskProperties
    {
        public string EditMask { get; set; } = string.Empty;
    }

    /// <summary>
    /// Settings shared by all editors. An editor applies them when Changed is raised; a grid column
    /// applies them where it draws.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private BorderStyles m_borderStyle;
        private bool m_readOnly;
        private bool m_autoHeight = true;

        public RepositoryItem()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => OnChanged();
        }

        internal event EventHandler Changed;

        public string Name { get; set; } = string.Empty;

        public AppearanceObject Appearance { get; }

        public BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; OnChanged(); }
        }

        public bool ReadOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; OnChanged(); }
        }

        public bool AutoHeight
        {
            get { return m_autoHeight; }
            set { m_autoHeight = value; OnChanged(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// NullText is only stored here, and no editor in this stub shows it. DevExpress editors show
    /// NullText in place of an empty value. Setting NullText does not raise Changed either.
    /// </summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        /// <summary>
        /// Text shown for an empty value.
        /// </summary>
        public string NullText { get; set; } = string.Empty;
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private ScrollBars m_scrollBars = ScrollBars.Vertical;

        public ScrollBars ScrollBars
        {
            get { return m_scrollBars; }
            set { m_scrollBars = value; OnChanged(); }
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles m_textEditStyle;

        /// <summary>
        /// The buttons are kept in this list, but no editor in this stub draws them or reacts to
        /// them. DevExpress button and combo editors show them beside the text.
        /// </summary>
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public TextEditStyles TextEditStyle
        {
            get { return m_textEditStyle; }
            set { m_textEditStyle = value; OnChanged(); }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox()
            : this(new ArrayList())
        {
        }

        internal RepositoryItemComboBox(IList items)
        {
            Items = new ComboBoxItemCollection(items);
        }

        public ComboBoxItemCollection Items { get; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private bool m_isFloatValue = true;

        public bool IsFloatValue
        {
            get { return m_isFloatValue; }
            set { m_isFloatValue = value; OnChanged(); }
        }

        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// A date equal to this value counts as empty and is shown as NullText.
        /// </summary>
        public object NullDate { get; set; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public PictureSizeMode SizeMode { get; set; }
    }
}
