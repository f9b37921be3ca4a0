using System.Windows;

namespace zalsaRenBugCheckSystem
{
    /// <summary>
    /// The Bug Check System starts with MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
