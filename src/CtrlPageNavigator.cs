/*
 * Builds a navigator bar of six image buttons around a read-only, centred caption, laid out left
 * to right in a flow panel. The constructor creates the child controls, chooses a button image
 * set, then routes every button's Click through one dispatcher. The dispatcher maps the clicked
 * button to a ButtonType and raises ButtonClick with it. Images come from the active skin's
 * navigator element when it has one; otherwise from an 11x11 set cut from a resource bitmap, built
 * once and cached statically. Hosts drive the bar through the caption text and the per-button
 * Enabled properties.
 */
using System;
using System.ComponentModel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Controls;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using PELDEBEX.Client.Search.Main.Properties;

namespace PELDEBEX.Client.Search.Main
{
    public class CtrlPageNavigator : XtraUserControl
    {
        // Delegate 정의
        public delegate void ButtonClickHandler(object sender, ButtonClickEventArgs args);

        #region 생성자 (Constructor)

        public CtrlPageNavigator()
        {
            // This must run first, because InitializeImages and SetButtonHandlers use the button
            // fields, which are null until it creates them.
            InitializeComponent();
            InitializeImages();
            SetButtonHandlers();
        }

        #endregion

        #region 프로퍼티 (Properties)

        public String TextCaption
        {
            get { return m_textCaption.Text; }
            set { m_textCaption.Text = value; }
        }

        public Boolean FirstEnabled
        {
            get { return m_firstButton.Enabled; }
            set { m_firstButton.Enabled = value; }
        }

        public Boolean PrevPageEnabled
        {
            get { return m_prevPageButton.Enabled; }
            set { m_prevPageButton.Enabled = value; }
        }

        public Boolean PrevEnabled
        {
            get { return m_prevButton.Enabled; }
            set { m_prevButton.Enabled = value; }
        }

        public Boolean NextEnabled
        {
            get { return m_nextButton.Enabled; }
            set { m_nextButton.Enabled = value; }
        }

        public Boolean NextPageEnabled
        {
            get { return m_nextPageButton.Enabled; }
            set { m_nextPageButton.Enabled = value; }
        }

        public Boolean LastEnabled
        {
            get { return m_lastButton.Enabled; }
            set { m_lastButton.Enabled = value; }
        }

        #endregion

        #region 메서드 (Methods)

        /// <summary>
        /// Builds the fallback collection on the first call by slicing the resource bitmap into
        /// 11x11 tiles with a transparent colour. Later calls, from any instance, get that same
        /// collection back.
        /// </summary>
        private static object GetNavigatorImages()
        {
            if (s_navigatorImages == null)
                s_navigatorImages =
                    ImageHelper.CreateImageCollectionCore(Resources.navigator, new Size(11, 11), Color.Transparent);
            return s_navigatorImages;
        }

        private void InitializeImages()
        {
            // ApplyImages reads m_images, so it has to be assigned before that call.
            m_images = (ImageCollection)GetDefaultImages();
            ApplyImages();
        }

        private void SetButtonHandlers()
        {
            m_firstButton.Click += OnNavigatorButtonClick;
            m_prevPageButton.Click += OnNavigatorButtonClick;
            m_prevButton.Click += OnNavigatorButtonClick;
            m_nextButton.Click += OnNavigatorButtonClick;
            m_nextPageButton.Click += OnNavigatorButtonClick;
            m_lastButton.Click += OnNavigatorButtonClick;
        }

        /// <summary>
        /// All six buttons share this handler, and comparing sender by reference picks the
        /// ButtonType. A sender that matches no button raises nothing.
        /// </summary>
        private void OnNavigatorButtonClick(object sender, EventArgs e)
        {
            if (sender == m_firstButton)
                OnButtonClick(ButtonType.First);
            else if (sender == m_prevPageButton)
                OnButtonClick(ButtonType.PrevPage);
            else if (sender == m_prevButton)
                OnButtonClick(ButtonType.Prev);
            else if (sender == m_nextButton)
                OnButtonClick(ButtonType.Next);
            else if (sender == m_nextPageButton)
                OnButtonClick(ButtonType.NextPage);
            else if (sender == m_lastButton) OnButtonClick(ButtonType.Last);
        }

        /// <summary>
        /// Skin images are used only when the style is Skin and the skin's navigator element
        /// carries an image. In every other case, including a skin without that image, the cached
        /// resource set is returned.
        /// </summary>
        protected internal object GetDefaultImages()
        {
            if (LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin)
            {
                var skinElement = EditorsSkins.GetSkin(LookAndFeel)[EditorsSkins.SkinNavigator];
                if (skinElement.Image != null) return skinElement.Image.GetImages();
            }

            return GetNavigatorImages();
        }

        /// <summary>
        /// The index order fixes which picture each button gets: 0 first, 1 previous page, 2
        /// previous, 3 next, 4 next page, 5 last. The collection needs at least six images or
        /// indexing throws.
        /// </summary>
        public void ApplyImages()
        {
            m_firstButton.Image = m_images.Images[0];
            m_prevPageButton.Image = m_images.Images[1];
            m_prevButton.Image = m_images.Images[2];
            m_nextButton.Image = m_images.Images[3];
            m_nextPageButton.Image = m_images.Images[4];
            m_lastButton.Image = m_images.Images[5];
        }

        #endregion

        #region 필드 (Fields)

        private static ImageCollection s_navigatorImages;

        #endregion

        #region 컨트롤 (Controls)

        private FlowLayoutPanel m_flowLayout;
        private ImageCollection m_images;
        private PanelControl m_panelControl;
        private SimpleButton m_firstButton;
        private SimpleButton m_lastButton;
        private SimpleButton m_nextButton;
        private SimpleButton m_nextPageButton;
        private SimpleButton m_prevButton;
        private SimpleButton m_prevPageButton;
        private TextEdit m_textCaption;

        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing; otherwise each click gets a
        /// fresh args object carrying its type.
        /// </summary>
        protected void OnButtonClick(ButtonType type)
        {
            ButtonClick?.Invoke(this, new ButtonClickEventArgs(type));
        }

        /// <summary>
        /// Buttons are 23x23 and sit 29 pixels apart, with the 100-wide caption between the third
        /// and fourth. The caption's TabIndex of 6 makes tabbing visit all six buttons before it.
        /// </summary>
        private void InitializeComponent()
        {
            m_panelControl = new PanelControl();
            m_flowLayout = new FlowLayoutPanel();
            m_firstButton = new SimpleButton();
            m_prevPageButton = new SimpleButton();
            m_prevButton = new SimpleButton();
            m_textCaption = new TextEdit();
            m_nextButton = new SimpleButton();
            m_nextPageButton = new SimpleButton();
            m_lastButton = new SimpleButton();
            ((ISupportInitialize)m_panelControl).BeginInit();
            m_flowLayout.SuspendLayout();
            ((ISupportInitialize)m_textCaption.Properties).BeginInit();
            SuspendLayout();
            // 
            // m_panelControl
            // 
            m_panelControl.Dock = DockStyle.Fill;
            m_panelControl.Location = new Point(0, 0);
            m_panelControl.Name = "m_panelControl";
            m_panelControl.Size = new Size(281, 29);
            m_panelControl.TabIndex = 0;
            // 
            // m_flowLayout
            // 
            m_flowLayout.BackColor = Color.Transparent;
            m_flowLayout.Controls.Add(m_firstButton);
            m_flowLayout.Controls.Add(m_prevPageButton);
            m_flowLayout.Controls.Add(m_prevButton);
            m_flowLayout.Controls.Add(m_textCaption);
            m_flowLayout.Controls.Add(m_nextButton);
            m_flowLayout.Controls.Add(m_nextPageButton);
            m_flowLayout.Controls.Add(m_lastButton);
            m_flowLayout.Dock = DockStyle.Fill;
            m_flowLayout.Location = new Point(0, 0);
            m_flowLayout.Name = "m_flowLayout";
            m_flowLayout.Size = new Size(281, 29);
            m_flowLayout.TabIndex = 1;
            // 
            // FirstButton
            // 
            m_firstButton.ImageLocation = ImageLocation.MiddleCenter;
            m_firstButton.Location = new Point(3, 3);
            m_firstButton.Name = "FirstButton";
            m_firstButton.Size = new Size(23, 23);
            m_firstButton.TabIndex = 0;
            // 
            // PrevPageButton
            // 
            m_prevPageButton.ImageLocation = ImageLocation.MiddleCenter;
            m_prevPageButton.Location = new Point(32, 3);
            m_prevPageButton.Name = "PrevPageButton";
            m_prevPageButton.Size = new Size(23, 23);
            m_prevPageButton.TabIndex = 1;
            // 
            // PrevButton
            // 
            m_prevButton.ImageLocation = ImageLocation.MiddleCenter;
            m_prevButton.Location = new Point(61, 3);
            m_prevButton.Name = "PrevButton";
            m_prevButton.Size = new Size(23, 23);
            m_prevButton.TabIndex = 2;
            // 
            // TextCaption
            // 
            m_textCaption.Location = new Point(90, 3);
            m_textCaption.Name = "TextCaption";
            m_textCaption.Properties.AutoHeight = false;
            m_textCaption.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            m_textCaption.Properties.ReadOnly = true;
            m_textCaption.Size = new Size(100, 23);
            m_textCaption.TabIndex = 6;
            // 
            // NextButton
            // 
            m_nextButton.ImageLocation = ImageLocation.MiddleCenter;
            m_nextButton.Location = new Point(196, 3);
            m_nextButton.Name = "NextButton";
            m_nextButton.Size = new Size(23, 23);
            m_nextButton.TabIndex = 3;
            // 
            // NextPageButton
            // 
            m_nextPageButton.ImageLocation = ImageLocation.MiddleCenter;
            m_nextPageButton.Location = new Point(225, 3);
            m_nextPageButton.Name = "NextPageButton";
            m_nextPageButton.Size = new Size(23, 23);
            m_nextPageButton.TabIndex = 4;
            // 
            // LastButton
            // 
            m_lastButton.ImageLocation = ImageLocation.MiddleCenter;
            m_lastButton.Location = new Point(254, 3);
            m_lastButton.Name = "LastButton";
            m_lastButton.Size = new Size(23, 23);
            m_lastButton.TabIndex = 5;
            // 
            // CtrlPageNavigator
            // 
            Controls.Add(m_flowLayout);
            Controls.Add(m_panelControl);
            Name = "CtrlPageNavigator";
            Size = new Size(281, 29);
            ((ISupportInitialize)m_panelControl).EndInit();
            m_flowLayout.ResumeLayout(false);
            ((ISupportInitialize)m_textCaption.Properties).EndInit();
            ResumeLayout(false);
        }
    }

    // Button Click Event Arguments
    public class ButtonClickEventArgs : EventArgs
    {
        private ButtonType m_button;

        public ButtonClickEventArgs(ButtonType button)
        {
            Button = button;
        }

        /// <summary>
        /// The private setter is called only from the constructor, so the button type cannot change
        /// after the args are created.
        /// </summary>
        public ButtonType Button
        {
            get { return m_button; }
            private set { m_button = value; }
        }
    }

    #endregion
}
