// Stand-in for the commercial WinForms control suite (DevExpress.*): shared enums, appearance and format settings, the image collection and image helpers, built on plain WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }

    public enum HorzAlignment
    {
        Default,
        Near,
        Center,
        Far
    }

    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }

    /// <summary>
    /// How a value is turned into display text: FormatString is applied through Format, or through
    /// the current culture when Format is null. A custom IFormatProvider that supplies an
    /// ICustomFormatter therefore formats the value itself.
    /// </summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }

        public string FormatString { get; set; } = string.Empty;

        public IFormatProvider Format { get; set; }

        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            if (FormatType == FormatType.None)
            {
                return value.ToString();
            }
            string pattern = string.IsNullOrEmpty(FormatString) ? "{0}" : "{0:" + FormatString + "}";
            try
            {
                return string.Format(Format ?? CultureInfo.CurrentCulture, pattern, value);
            }
            catch (FormatException)
            {
                return value.ToString();
            }
        }
    }

    public class TextOptions
    {
        private HorzAlignment m_hAlignment;

        public event EventHandler Changed;

        public HorzAlignment HAlignment
        {
            get { return m_hAlignment; }
            set
            {
                m_hAlignment = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class AppearanceOptions
    {
        private bool m_useBackColor;
        private bool m_useForeColor;
        private bool m_useFont;

        public event EventHandler Changed;

        public bool UseBackColor
        {
            get { return m_useBackColor; }
            set { m_useBackColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public bool UseForeColor
        {
            get { return m_useForeColor; }
            set { m_useForeColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public bool UseFont
        {
            get { return m_useFont; }
            set { m_useFont = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>
    /// Colours, font and text options of a control part. Setting a colour or the font also turns on
    /// its Use option; the owner applies the values whose option is on when Changed is raised.
    /// </summary>
    public class AppearanceObject
    {
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Empty;
        private Font m_font;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
            Options.Changed += (s, e) => OnChanged();
            TextOptions.Changed += (s, e) => OnChanged();
        }

        public event EventHandler Changed;

        public AppearanceOptions Options { get; }

        public TextOptions TextOptions { get; }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Options.UseBackColor = true; }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; Options.UseForeColor = true; }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; Options.UseFont = true; }
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A list of images of one size, such as the frames cut from an image strip.
    /// </summary>
    public class ImageCollection : Component
    {
        public List<Image> Images { get; } = new List<Image>();

        public Size ImageSize { get; set; } = new Size(16, 16);
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>
    /// Where a button draws its image. Default puts the image before the text.
    /// </summary>
    public enum ImageLocation
    {
        Default,
        MiddleCenter
    }
}

namespace DevExpress.Utils.Controls
{
    public static class ImageHelper
    {
        /// <summary>
        /// Cuts an image strip into cells of the given size, left to right and then top to bottom.
        /// Pixels of transparentColor become transparent unless it is empty or already transparent.
        /// </summary>
        public static ImageCollection CreateImageCollectionCore(Image strip, Size cellSize, Color transparentColor)
        {
            ImageCollection collection = new ImageCollection { ImageSize = cellSize };
            if (strip == null || cellSize.Width <= 0 || cellSize.Height <= 0)
            {
                return collection;
            }
            for (int y = 0; y + cellSize.Height <= strip.Height; y += cellSize.Height)
            {
                for (int x = 0; x + cellSize.Width <= strip.Width; x += cellSize.Width)
                {
                    Bitmap cell = new Bitmap(cellSize.Width, cellSize.Height);
                    using (Graphics g = Graphics.FromImage(cell))
                    {
                        g.DrawImage(strip, new Rectangle(Point.Empty, cellSize),
                            new Rectangle(x, y, cellSize.Width, cellSize.Height), GraphicsUnit.Pixel);
                    }
                    if (!transparentColor.IsEmpty && transparentColor.A == 255)
                    {
                        cell.MakeTransparent(transparentColor);
                    }
                    collection.Images.Add(cell);
                }
            }
            return collection;
        }
    }
}
