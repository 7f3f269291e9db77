// Stand-in for the commercial WinForms control suite (DevExpress.*): look-and-feel settings and the skin element registry, built on plain WinForms.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Controls;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Office2003,
        Skin
    }

    public enum ActiveLookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Office2003,
        Skin
    }

    /// <summary>
    /// The paint style a control asks for. ActiveStyle is the style in effect.
    /// </summary>
    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

        public ActiveLookAndFeelStyle ActiveStyle
        {
            get { return (ActiveLookAndFeelStyle)Style; }
        }
    }
}

namespace DevExpress.Skins
{
    using DevExpress.LookAndFeel;

    /// <summary>
    /// An image strip of a skin element, split into ImageCount frames of equal width.
    /// </summary>
    public class SkinImage
    {
        public SkinImage(Image image, int imageCount)
        {
            Image = image;
            ImageCount = imageCount;
        }

        public Image Image { get; }

        public int ImageCount { get; }

        public object GetImages()
        {
            int count = ImageCount < 1 ? 1 : ImageCount;
            Size cell = new Size(Image.Width / count, Image.Height);
            return ImageHelper.CreateImageCollectionCore(Image, cell, Color.Empty);
        }
    }

    public class SkinElement
    {
        public SkinElement(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Null when the skin supplies no image for this element.
        /// </summary>
        public SkinImage Image { get; set; }
    }

    /// <summary>
    /// Named elements of a skin. An element that was never defined is created empty on first use.
    /// </summary>
    public class Skin
    {
        private readonly Dictionary<string, SkinElement> m_elements = new Dictionary<string, SkinElement>();

        public SkinElement this[string name]
        {
            get
            {
                if (!m_elements.TryGetValue(name, out SkinElement element))
                {
                    element = new SkinElement(name);
                    m_elements.Add(name, element);
                }
                return element;
            }
        }
    }

    public static class EditorsSkins
    {
        public const string SkinNavigator = "Navigator";

        private static readonly Skin s_skin = new Skin();

        /// <summary>
        /// The stand-in ships one editors skin, shared by every look and feel.
        /// </summary>
        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            return s_skin;
        }
    }
}
