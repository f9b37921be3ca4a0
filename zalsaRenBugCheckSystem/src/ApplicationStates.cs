using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;

namespace zalsaRenBugCheckSystem
{
    public enum ConnectionStates { Connected, Disconnected, Syncing }

    /// <summary>Which statistics the progress chart draws.</summary>
    public enum currentGridDrawMethod { allbugsolved, mybugsolved, allbugunsolved, mybugunsolved, allbugratio, mybugratio }

    /// <summary>State shared by the whole Bug Check System.</summary>
    public static class ApplicationStates
    {
        private static readonly object ioGate = new object();

        public static ConnectionStates conState = NetworkInterface.GetIsNetworkAvailable() ? ConnectionStates.Connected : ConnectionStates.Disconnected;

        public static string CurrentUserName = DeveloperInformation.GetUserNameFromAllHints();

        /// <summary>
        /// Takes the lock on the shared bug files. It is re-entrant on one thread, so a thread
        /// that already holds it can take it again; each LockIO is paired with a ReleaseIO.
        /// </summary>
        public static void LockIO()
        {
            Monitor.Enter(ioGate);
        }

        public static void ReleaseIO()
        {
            Monitor.Exit(ioGate);
        }
    }

    public static class AutomaticMechanism
    {
        /// <summary>
        /// Shows whether the KingSoft cloud disk client, which syncs the shared bug files, is
        /// running.
        /// </summary>
        public static void DetectKingSoft()
        {
            bool running = Process.GetProcesses().Any(p => p.ProcessName.ToLowerInvariant().Contains("kingsoft") || p.ProcessName.ToLowerInvariant().Contains("kuaipan"));
            MainWindow.KingSoftServiceImageSourceChange(running);
        }
    }
}
