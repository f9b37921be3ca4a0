using System.Windows;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;

namespace zalsaRenBugCheckSystem
{
    /// <summary>
    /// The Bug Check System starts with MainWindow, whose list shows the current user's bugs, loaded
    /// here before it opens.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            BugCollection.InitializeBugCollectionIfNotPresent(ApplicationStates.CurrentUserName);
            BugCollection.LoadBugCollection(ApplicationStates.CurrentUserName);
        }
    }
}
