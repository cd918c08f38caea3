// Stand-in for FontAwesome.WPF: the ImageAwesome control the Zenvivo WPF client's XAML uses, with
// the icons it names. Without the icon font it shows the icon's name as text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        None,
        Check
    }

    public class ImageAwesome : ContentControl
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(FontAwesomeIcon), typeof(ImageAwesome),
                new PropertyMetadata(FontAwesomeIcon.None, (d, e) => ((ImageAwesome)d).Content = e.NewValue.ToString()));

        public FontAwesomeIcon Icon
        {
            get { return (FontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
