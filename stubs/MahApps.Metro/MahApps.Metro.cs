// Stand-in for the MahApps.Metro UI library, which no package registry here serves: only the members
// that the Shell (008) uses, written from its calls. Windows, tiles, flyouts and themes are plain WPF.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>A window that holds side flyouts.</summary>
    public class MetroWindow : Window
    {
        public List<Flyout> Flyouts { get; } = new List<Flyout>();
    }

    public enum Position { Left, Right, Top, Bottom }

    /// <summary>A panel shown beside the window's content while IsOpen is true.</summary>
    public class Flyout : ContentControl
    {
        public object Header { get; set; }
        public Position Position { get; set; }

        public bool IsOpen
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>A square button with a title.</summary>
    public class Tile : Button
    {
        public string Title
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    public class MetroProgressBar : ProgressBar { }

    public class TransitioningContentControl : ContentControl { }
}

namespace MahApps.Metro
{
    public class Accent
    {
        public string Name { get; set; }
        public Brush Brush { get; set; }
    }

    public enum Theme { Light, Dark }

    public static class ThemeManager
    {
        public static IEnumerable<Accent> DefaultAccents { get; } = new[]
        {
            new Accent { Name = "Blue", Brush = Brushes.SteelBlue }, new Accent { Name = "Red", Brush = Brushes.Firebrick },
            new Accent { Name = "Green", Brush = Brushes.SeaGreen }, new Accent { Name = "Orange", Brush = Brushes.DarkOrange },
            new Accent { Name = "Purple", Brush = Brushes.MediumPurple },
        };

        /// <summary>Paints the window in the theme's background and text colours, bordered in the accent.</summary>
        public static void ChangeTheme(Window window, Accent accent, Theme theme)
        {
            window.Background = theme == Theme.Dark ? Brushes.Black : Brushes.White;
            window.Foreground = theme == Theme.Dark ? Brushes.White : Brushes.Black;
            window.BorderBrush = accent.Brush;
        }
    }
}
