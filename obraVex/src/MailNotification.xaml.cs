using System;
using System.Linq;
using System.Windows;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;

namespace obraVex
{
    /// <summary>
    /// A message to the developers: the announcement of a released component, or a note written
    /// in it. Send opens the mail program with the message addressed to every developer.
    /// </summary>
    public partial class MailNotification : Window
    {
        public MailNotification(bool editable)
        {
            InitializeComponent();
            MailMessage.IsReadOnly = !editable;
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            string to = string.Join(";", DeveloperInformation.users.Select(DeveloperInformation.GetDeveloperEmailByName));
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto:" + to + "?subject=zalsaRen&body=" + Uri.EscapeDataString(MailMessage.Text)) { UseShellExecute = true });
            Close();
        }
    }
}
