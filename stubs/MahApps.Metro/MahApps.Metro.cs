// Stand-in for the MahApps.Metro UI library, which no package registry here serves: only the members
// that the Shell (008) uses, written from its calls. Windows, tiles, flyouts and themes are plain WPF.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>A window that holds side flyouts.</summary>
    public class MetroWindow : Window
    {
        public List<Flyout> Flyouts { get; } = new List<Flyout>();

        /// <summary>Once the window's XAML is read, its content and its flyouts share one grid, the flyouts on top.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            var content = Content as UIElement;
            var layer = new Grid();
            Content = layer;
            if (content != null)
                layer.Children.Add(content);
            foreach (var flyout in Flyouts)
                layer.Children.Add(flyout);
            base.OnInitialized(e);
        }
    }

    public enum Position { Left, Right, Top, Bottom }

    /// <summary>A panel over the window's content, on the side its Position names, with its Header and a
    /// close button, shown while IsOpen is true.</summary>
    public class Flyout : HeaderedContentControl
    {
        static readonly ControlTemplate Look = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate TargetType='HeaderedContentControl' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Border Background='{Binding Background, RelativeSource={RelativeSource AncestorType=Window}}' BorderBrush='Gray' BorderThickness='1'><DockPanel>" +
            "<DockPanel DockPanel.Dock='Top' Margin='10,10,10,0'><Button x:Name='PART_Close' DockPanel.Dock='Right' Content='×' Width='28'/>" +
            "<ContentPresenter ContentSource='Header' TextElement.FontSize='20'/></DockPanel>" +
            "<ContentPresenter/></DockPanel></Border></ControlTemplate>");

        private Position position;

        public Position Position
        {
            get { return position; }
            set
            {
                position = value;
                HorizontalAlignment = value == Position.Left ? HorizontalAlignment.Left : value == Position.Right ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
                VerticalAlignment = value == Position.Top ? VerticalAlignment.Top : value == Position.Bottom ? VerticalAlignment.Bottom : VerticalAlignment.Stretch;
            }
        }

        public bool IsOpen
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Flyout()
        {
            Template = Look;
            Visibility = Visibility.Collapsed;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ((Button)GetTemplateChild("PART_Close")).Click += (sender, e) => IsOpen = false;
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

        /// <summary>Paints the window in the theme's background and text colours, framed in the accent.</summary>
        public static void ChangeTheme(Window window, Accent accent, Theme theme)
        {
            window.Background = theme == Theme.Dark ? Brushes.Black : Brushes.White;
            window.Foreground = theme == Theme.Dark ? Brushes.White : Brushes.Black;
            window.BorderBrush = accent.Brush;
            window.BorderThickness = new Thickness(4);
        }
    }
}
