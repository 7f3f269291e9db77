// Stand-in for the commercial WinForms control suite (DevExpress.*): base form and user control, panels, group box, label, button, split container, splitter and scrollable panel, built on plain WinForms.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraForm : Form
    {
    }

    /// <summary>
    /// A panel with a single-line border, or none with BorderStyles.NoBorder.
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles m_borderStyle;

        public PanelControl()
        {
            ApplyBorderStyle();
        }

        public new BorderStyles BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                ApplyBorderStyle();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected virtual void ApplyBorderStyle()
        {
            ((Panel)this).BorderStyle = m_borderStyle == BorderStyles.NoBorder
                ? System.Windows.Forms.BorderStyle.None
                : System.Windows.Forms.BorderStyle.FixedSingle;
        }
    }

    /// <summary>
    /// A panel that draws its Text in a caption bar above its contents. The client area starts
    /// below the caption, so docked children do not cover it.
    /// </summary>
    public class GroupControl : PanelControl
    {
        public GroupControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdatePadding();
        }

        private int CaptionHeight
        {
            get { return Font.Height + 6; }
        }

        protected override void ApplyBorderStyle()
        {
            // The border is painted together with the caption.
            ((Panel)this).BorderStyle = System.Windows.Forms.BorderStyle.None;
            Invalidate();
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            UpdatePadding();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle caption = new Rectangle(0, 0, Width, CaptionHeight);
            using (Brush brush = new SolidBrush(SystemColors.ControlLight))
            {
                e.Graphics.FillRectangle(brush, caption);
            }
            Rectangle textBounds = new Rectangle(6, 0, Width - 12, CaptionHeight);
            TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                | TextFormatFlags.NoPrefix);
            if (BorderStyle != BorderStyles.NoBorder)
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, CaptionHeight - 1, Width - 1, CaptionHeight - 1);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            }
        }

        private void UpdatePadding()
        {
            Padding = new Padding(2, CaptionHeight + 2, 2, 2);
        }
    }

    /// <summary>
    /// A label that sizes itself to its text. Appearance values are applied when set.
    /// </summary>
    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseFont && Appearance.Font != null)
            {
                Font = Appearance.Font;
            }
            if (Appearance.Options.UseForeColor)
            {
                ForeColor = Appearance.ForeColor;
            }
            if (Appearance.Options.UseBackColor)
            {
                BackColor = Appearance.BackColor;
            }
            switch (Appearance.TextOptions.HAlignment)
            {
                case HorzAlignment.Center:
                    TextAlign = ContentAlignment.TopCenter;
                    break;
                case HorzAlignment.Far:
                    TextAlign = ContentAlignment.TopRight;
                    break;
                default:
                    TextAlign = ContentAlignment.TopLeft;
                    break;
            }
        }
    }

    public class SimpleButtonImageOptions
    {
        private readonly SimpleButton m_owner;

        internal SimpleButtonImageOptions(SimpleButton owner)
        {
            m_owner = owner;
        }

        public Image Image
        {
            get { return m_owner.Image; }
            set { m_owner.Image = value; }
        }
    }

    /// <summary>
    /// A push button. It shows Image when one is set, otherwise the ImageList image at ImageIndex,
    /// before its text or, with ImageLocation.MiddleCenter, centred under the text.
    /// </summary>
    public class SimpleButton : Button
    {
        private Image m_image;
        private ImageList m_imageList;
        private int m_imageIndex = -1;
        private ImageLocation m_imageLocation;

        public SimpleButton()
        {
            ImageOptions = new SimpleButtonImageOptions(this);
            ApplyImageLocation();
        }

        public SimpleButtonImageOptions ImageOptions { get; }

        public new Image Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                UpdateImage();
            }
        }

        public new ImageList ImageList
        {
            get { return m_imageList; }
            set
            {
                m_imageList = value;
                UpdateImage();
            }
        }

        public new int ImageIndex
        {
            get { return m_imageIndex; }
            set
            {
                m_imageIndex = value;
                UpdateImage();
            }
        }

        public ImageLocation ImageLocation
        {
            get { return m_imageLocation; }
            set
            {
                m_imageLocation = value;
                ApplyImageLocation();
            }
        }

        private void UpdateImage()
        {
            Image shown = m_image;
            if (shown == null && m_imageList != null && m_imageIndex >= 0 && m_imageIndex < m_imageList.Images.Count)
            {
                shown = m_imageList.Images[m_imageIndex];
            }
            base.Image = shown;
        }

        private void ApplyImageLocation()
        {
            ImageAlign = ContentAlignment.MiddleCenter;
            TextImageRelation = m_imageLocation == ImageLocation.MiddleCenter
                ? TextImageRelation.Overlay
                : TextImageRelation.ImageBeforeText;
        }
    }

    public class SplitGroupPanel : PanelControl
    {
        public SplitGroupPanel()
        {
            BorderStyle = BorderStyles.NoBorder;
        }
    }

    /// <summary>
    /// Two panels with a splitter between them: side by side when Horizontal is true, otherwise
    /// one above the other. SplitterPosition is the size of Panel1.
    /// </summary>
    public class SplitContainerControl : ContainerControl, ISupportInitialize
    {
        private readonly Splitter m_splitter;
        private bool m_horizontal = true;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel { Dock = DockStyle.Left, Width = 100 };
            Panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };
            m_splitter = new Splitter { Dock = DockStyle.Left, Width = 6 };
            // Docking runs from the last control added, so Panel1 takes its edge first.
            Controls.Add(Panel2);
            Controls.Add(m_splitter);
            Controls.Add(Panel1);
        }

        public SplitGroupPanel Panel1 { get; }

        public SplitGroupPanel Panel2 { get; }

        public bool Horizontal
        {
            get { return m_horizontal; }
            set
            {
                int position = SplitterPosition;
                m_horizontal = value;
                Panel1.Dock = value ? DockStyle.Left : DockStyle.Top;
                m_splitter.Dock = Panel1.Dock;
                SplitterPosition = position;
            }
        }

        public int SplitterPosition
        {
            get { return m_horizontal ? Panel1.Width : Panel1.Height; }
            set
            {
                if (m_horizontal)
                {
                    Panel1.Width = value;
                }
                else
                {
                    Panel1.Height = value;
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SplitterControl : Splitter
    {
    }

    /// <summary>
    /// A panel that scrolls its contents automatically. Appearance.BackColor is applied when its
    /// Use option is on.
    /// </summary>
    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor)
            {
                BackColor = Appearance.BackColor;
            }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : ErrorProvider
    {
    }
}
