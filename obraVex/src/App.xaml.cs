using System.Windows;

namespace obraVex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The main window opens from StartupUri in App.xaml, not from here.
        /// </summary>
        public App()
        {
        }
    }
}
