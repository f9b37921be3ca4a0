using System.Windows;

namespace zalsaRen.Graphics
{
    /// <summary>
    /// The Shell starts with the Load window, which loads the language pack and the checkers and then
    /// opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
