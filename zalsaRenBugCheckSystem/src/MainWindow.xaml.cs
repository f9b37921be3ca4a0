/*
 * Runs the main window of a bug tracker, which lists either the user's own bugs from
 * BugCollection.bugCollection or all bugs merged from per-member XML files, lets the user change
 * the status of or remove their own bugs, and draws bar charts grouped by YearPlusMonth. Each edit
 * is saved through BugCollection.SaveBugCollection while ApplicationStates holds its IO lock, and
 * LoadAllBugs takes the same lock while reading. Background sources keep the window current: a
 * file watcher reloads the merged list, network events swap the connection image, and a
 * thread-pool loop runs a service check every ten seconds. Work from other threads reaches
 * controls only through the window's Dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;

namespace zalsaRenBugCheckSystem
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Serializes updates to the connection-state image made by
        /// ConnectionStatesImageSourceChange.
        /// </summary>
        private object ImgLock = new object();
        private static string[] months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private bool detailVisible = true;
        /// <summary>
        /// Static so the static KingSoftServiceImageSourceChange can reach the window's image
        /// control; the constructor of each new MainWindow overwrites this field and bugList.
        /// </summary>
        public static Image klive;
        public static ListView bugList;//static and assigned in constructor
        /// <summary>
        /// Kept as a field so the watcher and its event subscriptions last as long as the window.
        /// </summary>
        private System.IO.FileSystemWatcher fileSysWatcher;
        /// <summary>
        /// Records the last chart mode so CountOnlyMyBugs_Click can redraw it; the default matches
        /// the chart the constructor draws first.
        /// </summary>
        private currentGridDrawMethod currentDrawMethod = currentGridDrawMethod.allbugsolved;
        /// <summary>
        /// Entry point of an visualization window.
        /// This constructor is responsible for various initializing tasks including initializing ui associated elements.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            klive = KliveImage;//assigned here
            bugList = BugList;
            // The image starts from whatever connection state ApplicationStates already holds,
            // before any network event arrives.
            ConnectionStatesImageSourceChange(ConnectionStatesImage, ApplicationStates.conState);// assign proper connection state image.
            // This event is raised off the UI thread, so the handler reaches the image only
            // through the Dispatcher.
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
            // Watches every file under the current directory, which is also where LoadAllBugs
            // resolves its relative file names, so a change to a member file triggers a reload.
            // Events come on thread-pool threads; Changed, Created and Deleted share one handler.
            fileSysWatcher = new FileSystemWatcher(System.IO.Directory.GetCurrentDirectory(), "*.*");
            fileSysWatcher.Changed += new FileSystemEventHandler(fileSysWatcher_Changed);
            fileSysWatcher.Created += new FileSystemEventHandler(fileSysWatcher_Changed);
            fileSysWatcher.Deleted += new FileSystemEventHandler(fileSysWatcher_Changed);
            fileSysWatcher.Renamed += new RenamedEventHandler(fileSysWatcher_Renamed);
            fileSysWatcher.EnableRaisingEvents = true;
            fileSysWatcher.IncludeSubdirectories = true;
            WelcomeBannerTextBlock.Text = "Hello, " + ApplicationStates.CurrentUserName;
            // The list starts on the user's own collection.
            BugList.ItemsSource = BugCollection.bugCollection;
            // DrawingSpace is cleared before the files are read, so when this first draw fails the
            // chart area stays empty until another mode is chosen.
            try{
                DrawGridStatistics(false);
            }
            catch{
                //probably another writer is saving file when this is called
            }
            GroupProgressTabItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(GroupProgressTabItem_PreviewMouseLeftButtonDown);
            // The loop has no exit condition, so the service check repeats every 10 seconds for as
            // long as the process runs, on a thread-pool thread rather than the UI thread.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                while (true)
                {
                    AutomaticMechanism.DetectKingSoft();
                    Thread.Sleep(10 * 1000);
                }
            });
        }
        private void GroupProgressTabItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Plays OnLoaded2 only when ShowDetail_Click has left detailVisible false; the flag
            // itself is not changed here.
            if (!detailVisible){
                Storyboard storyboard = (Storyboard)this.Resources["OnLoaded2"];
                storyboard.Begin();
            }
        }
        /// <summary>
        /// Counts bugs per YearPlusMonth and draws one horizontal bar with a label per month. When
        /// mybug is true, the user's own collection replaces the merged files, but LoadAllBugs
        /// still runs first, so the member files are read in both scopes.
        /// </summary>
        private void DrawGridStatistics(bool mybug)
        {
            GC.Collect();
            DrawingSpace.Children.Clear();
            IEnumerable<zalsaRenException> sourceEnumerable = LoadAllBugs();
            if (mybug)
                sourceEnumerable = BugCollection.bugCollection;
            var distinctMonths = sourceEnumerable.Select(bug => bug.YearPlusMonth).Distinct().ToList();
            int[] keyCount = new int[distinctMonths.Count];
            foreach (var bug in sourceEnumerable)
            {
                // Every key in distinctMonths was taken from this same source, so the index is found
                // for each bug.
                int index = distinctMonths.IndexOf(bug.YearPlusMonth);
                if (index >= 0)
                {
                    keyCount[index]++;
                }
            }
            // Max throws on an empty array, so a source with no bugs raises an exception before
            // any bar is drawn; every caller catches it.
            int longest = keyCount.Max();
            StackPanel[] stackPanels = new StackPanel[distinctMonths.Count];
            for (int i = 0; i < stackPanels.Length; i++)
            {
                stackPanels[i] = new StackPanel();
                stackPanels[i].Orientation = Orientation.Horizontal;
                Rectangle rect = new Rectangle();
                rect.Height = 30;
                // Bars are scaled so the busiest month fills the width minus 150 units left for
                // the label. For example, a width of 650, longest 10 and a count of 4 give 500 /
                // 10 * 4 = 200.
                rect.Width = (DrawingSpace.Width - 150) / longest * keyCount[i];
                rect.Fill = Brushes.DarkGray;
                stackPanels[i].Children.Add(rect);
                stackPanels[i].Margin = new System.Windows.Thickness(10);
                TextBlock tb = new TextBlock { Text = distinctMonths[i] + " Count : " + keyCount[i] };
                stackPanels[i].Children.Add(tb);
                DrawingSpace.Children.Add(stackPanels[i]);
            }
        }
        /// <summary>
        /// Same chart as DrawGridStatistics, but counts only bugs whose status is not the done
        /// image.
        /// </summary>
        private void DrawGridStatisticsByUnsolved(bool mybug)
        {
            GC.Collect();
            DrawingSpace.Children.Clear();
            // Status holds an image path. Lowercasing lets "Resources\\Done.png", as written by
            // MarkAsDoneButton_Click, match, while the Pending and Processing paths count as
            // unsolved.
            IEnumerable<zalsaRenException> sourceEnumerable = LoadAllBugs().Where((o) => o.Status.ToLowerInvariant() != "resources\\done.png");
            if (mybug)
                sourceEnumerable = BugCollection.bugCollection.Where((o) => o.Status.ToLowerInvariant() != "resources\\done.png");
            var distinctMonths = sourceEnumerable.Select(bug => bug.YearPlusMonth).Distinct().ToList();
            int[] keyCount = new int[distinctMonths.Count];
            foreach (var bug in sourceEnumerable)
            {
                int index = distinctMonths.IndexOf(bug.YearPlusMonth);
                if (index >= 0)
                {
                    keyCount[index]++;
                }
            }
            int longest = keyCount.Max();
            StackPanel[] stackPanels = new StackPanel[distinctMonths.Count];
            for (int i = 0; i < stackPanels.Length; i++)
            {
                stackPanels[i] = new StackPanel();
                stackPanels[i].Orientation = Orientation.Horizontal;
                Rectangle rect = new Rectangle();
                rect.Height = 30;
                rect.Width = (DrawingSpace.Width - 150) / longest * keyCount[i];
                rect.Fill = Brushes.DarkGray;
                stackPanels[i].Children.Add(rect);
                stackPanels[i].Margin = new System.Windows.Thickness(10);
                TextBlock tb = new TextBlock { Text = distinctMonths[i] + " Count : " + keyCount[i] };
                stackPanels[i].Children.Add(tb);
                DrawingSpace.Children.Add(stackPanels[i]);
            }
        }
        /// <summary>
        /// Draws, for each month, the share of its bugs whose status is the done image, scaled so
        /// the month with the highest share gets the longest bar. The label shows that fraction
        /// after "Count :".
        /// </summary>
        private void DrawGridStatisticsByRatio(bool mybug)
        {
            GC.Collect();
            DrawingSpace.Children.Clear();
            IEnumerable<zalsaRenException> sourceEnumerable = LoadAllBugs();
            if (mybug)
                sourceEnumerable = BugCollection.bugCollection;
            var distinctMonths = sourceEnumerable.Select(bug => bug.YearPlusMonth).Distinct().ToList();
            double[] keyCount = new double[distinctMonths.Count];
            for (int i = 0; i < distinctMonths.Count; i++)
            {
                // distinctMonths[i] is read inside the lambda while i is still the current loop value.
                // Count() runs the query immediately, before i moves on.
                var unsolved = sourceEnumerable.Where((bug) => bug.Status.ToLowerInvariant() != "resources\\done.png" && distinctMonths[i] == bug.YearPlusMonth);
                var all = sourceEnumerable.Where((bug) => bug.YearPlusMonth == distinctMonths[i]);
                // Solved share = (all - unsolved) / all. For example, 5 bugs in a month with 2 not
                // done gives (5 - 2) / 5 = 0.6. Every listed month has at least one bug, so
                // all.Count() is never zero here.
                keyCount[i] = (double)(all.Count() - unsolved.Count()) / all.Count();
            }
            double longest = keyCount.Max();
            StackPanel[] stackPanels = new StackPanel[distinctMonths.Count];
            for (int i = 0; i < stackPanels.Length; i++)
            {
                stackPanels[i] = new StackPanel();
                stackPanels[i].Orientation = Orientation.Horizontal;
                Rectangle rect = new Rectangle();
                rect.Height = 30;
                // With shares of 0.6 and 0.8 and a width of 650, the bars are 500 / 0.8 * 0.6 =
                // 375 and 500.
                rect.Width = (DrawingSpace.Width - 150) / longest * keyCount[i];
                rect.Fill = Brushes.DarkGray;
                stackPanels[i].Children.Add(rect);
                stackPanels[i].Margin = new System.Windows.Thickness(10);
                TextBlock tb = new TextBlock { Text = distinctMonths[i] + " Count : " + keyCount[i] };
                stackPanels[i].Children.Add(tb);
                DrawingSpace.Children.Add(stackPanels[i]);
            }
        }
        /// <summary>
        /// Renames get the same reload as the other file events, run synchronously on the UI
        /// thread.
        /// </summary>
        void fileSysWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            ConnectionStatesImage.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // When only the user's bugs are shown, the list is left alone, because those
                    // come from the in-memory collection rather than the files.
                    if (!ShowOnlyMyBugs.IsChecked.Value)
                    {
                        bugList.ItemsSource = LoadAllBugs();
                        bugList.Items.Refresh();
                    }
                }
                catch { }
            }));
        }
        private void CreateRestorationTimer()
        {

        }


        void fileSysWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Invoke blocks the watcher thread until the UI thread has finished reloading.
            // Controls may only be touched from the UI thread. Only a list showing all bugs is
            // reloaded; while a member file is missing or being written, it keeps what it shows
            // until the next change.
            ConnectionStatesImage.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    if (!ShowOnlyMyBugs.IsChecked.Value)
                    {
                        bugList.ItemsSource = LoadAllBugs();
                        bugList.Items.Refresh();
                    }
                }
                catch { }
            }));
        }

        public void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // The shared state is updated on the event's thread, then copied into a local so the
            // queued callback draws the state as it was when this event fired.
            ApplicationStates.conState = !e.IsAvailable ? ConnectionStates.Disconnected : ConnectionStates.Connected;
            ConnectionStates state = ApplicationStates.conState;
            ConnectionStatesImage.Dispatcher.BeginInvoke((Action)(() => ConnectionStatesImageSourceChange(ConnectionStatesImage, state)));
        }
        /// <summary>
        /// Swaps the service status image from any thread by queuing the work on the image's
        /// Dispatcher; BeginInvoke returns without waiting. Errors from either the queuing or the
        /// image load are swallowed, so the image keeps its last source.
        /// </summary>
        public static void KingSoftServiceImageSourceChange(bool serviceAvailable)
        {
            try
            {
                klive.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        var imageSource = new BitmapImage();
                        imageSource.BeginInit();
                        // The image files are looked up under "resources" in the current
                        // directory, and the control is fixed at 32 by 32.
                        string imagePath = serviceAvailable ? Directory.GetCurrentDirectory() + "\\resources\\kingsoft.png" : Directory.GetCurrentDirectory() + "\\resources\\kingsoftbroken.png";
                        klive.ToolTip = serviceAvailable ? "Kingsoft cloud disk is on - refresh in 60s" : "kingsoft cloud disk is off - refresh in 30s";
                        Uri filePath = new Uri(imagePath);
                        imageSource.UriSource = filePath;
                        imageSource.EndInit();
                        klive.Source = imageSource;
                        klive.Width = 32;
                        klive.Height = 32;
                    }
                    catch
                    {
                        //shoun't get hear at all
                    }
                }));
            }
            catch { }
        }
        /// <summary>
        /// Picks an absolute image path and tooltip for each of the three connection states and
        /// loads that image into LogoImg. It is called from the constructor on the UI thread and
        /// through the Dispatcher from the network handler.
        /// </summary>
        public void ConnectionStatesImageSourceChange(Image LogoImg, ConnectionStates conStates)
        {
            try
            {
                System.Threading.Monitor.Enter(ImgLock);
                var imageSource = new BitmapImage();
                imageSource.BeginInit();
                string imagePath = "";
                switch (conStates)
                {
                    case ConnectionStates.Connected:
                        imagePath += @"X:\zalsaRenBugCheck\Bug Check System\Resources\cloud_check.png";
                        LogoImg.ToolTip = "Connected to Klive";
                        break;
                    case ConnectionStates.Disconnected:
                        imagePath += @"X:\zalsaRenBugCheck\Bug Check System\Resources\cloud_delete.png";
                        LogoImg.ToolTip = "Unable to Connect to Klive";
                        break;
                    case ConnectionStates.Syncing:
                        imagePath += @"X:\zalsaRenBugCheck\Bug Check System\Resources\cloud_backup.png";
                        LogoImg.ToolTip = "Syncing with Klive";
                        break;
                    // For any other state the path stays empty, the Uri constructor throws, and
                    // the catch leaves the image as it was.
                    default: break;
                }
                Uri filePath = new Uri(imagePath);
                imageSource.UriSource = filePath;
                imageSource.EndInit();
                LogoImg.Source = imageSource;
                System.Threading.Monitor.Exit(ImgLock);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the clicked hyperlink's NavigateUri with the shell's default handler. A sender
        /// that is not a Hyperlink, a missing NavigateUri or a start failure all end in the message
        /// box.
        /// </summary>
        private void LinkToAct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo((sender as Hyperlink).NavigateUri.ToString()) { UseShellExecute = true });
            }
            catch
            {
                MessageBox.Show("Cannot navigate to this site because this file is not available.", "Navigation Failure", MessageBoxButton.OK);
            }
        }
        private void RefreshBugList()
        {
            BugList.Items.Refresh();
        }
        /// <summary>
        /// Sets the selected bug's status image to pending and saves the user's collection. The
        /// status buttons are shown only while ShowOnlyMyBugs is checked, so the selected object is
        /// an item of BugCollection.bugCollection, the collection the save writes.
        /// </summary>
        private void MarkAsUndoneButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection the cast yields null, the next line throws, and the outer
                // catch ends the click with nothing saved.
                zalsaRenException bug = (zalsaRenException)BugList.SelectedItem;
                bug.Status = "Resources\\Pending.png";
                ApplicationStates.LockIO();
                // The save name is the current time with spaces, slashes and colons removed,
                // followed by the user name. For example, "2/3/2014 4:05:06 PM" becomes
                // "23201440506PM". The exact text depends on the culture's date format. The lock is
                // released even when the save fails.
                try { BugCollection.SaveBugCollection(DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ApplicationStates.CurrentUserName); }
                finally { ApplicationStates.ReleaseIO(); }
                // The status was changed on the object in place, so the list is refreshed to
                // redraw it.
                RefreshBugList();
            }
            catch { }//list not selected
        }

        /// <summary>
        /// Same save path as MarkAsUndoneButton_Click, with the processing image as the status.
        /// </summary>
        private void MarkAsProcessingButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                zalsaRenException bug = (zalsaRenException)BugList.SelectedItem;
                bug.Status = "Resources\\Processing.png";
                ApplicationStates.LockIO();
                try { BugCollection.SaveBugCollection(DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ApplicationStates.CurrentUserName); }
                finally { ApplicationStates.ReleaseIO(); }
                RefreshBugList();
            }
            catch { }
        }

        /// <summary>
        /// Same save path as MarkAsUndoneButton_Click; the done image written here is what the
        /// charts and the unsolved filter compare against.
        /// </summary>
        private void MarkAsDoneButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                zalsaRenException bug = (zalsaRenException)BugList.SelectedItem;
                bug.Status = "Resources\\Done.png";
                ApplicationStates.LockIO();
                try { BugCollection.SaveBugCollection(DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ApplicationStates.CurrentUserName); }
                finally { ApplicationStates.ReleaseIO(); }
                RefreshBugList();
            }
            catch { }
        }

        /// <summary>
        /// Removes the selected bug from the user's collection and saves it. If the item is not in
        /// the collection, nothing is removed but the save still runs.
        /// </summary>
        private void RemoveBugItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                zalsaRenException bug = (zalsaRenException)BugList.SelectedItem;
                BugCollection.bugCollection.Remove(bug);
                ApplicationStates.LockIO();
                try { BugCollection.SaveBugCollection(DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ApplicationStates.CurrentUserName); }
                finally { ApplicationStates.ReleaseIO(); }
                RefreshBugList();
            }
            catch { }
        }
        /// <summary>
        /// Switches the list between the user's in-memory collection and a fresh merge of all
        /// member files; a read failure, such as a member file held by another writer, shows the
        /// retry message.
        /// </summary>
        private void ShowOnlyMyBugsCheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ShowOnlyMyBugs.IsChecked.Value)
                {
                    // The Select projection is lazy, so each refresh re-enumerates the live
                    // collection and shows later additions and removals.
                    BugList.ItemsSource = BugCollection.bugCollection.Select((bug) => bug);
                    RefreshBugList();
                }
                else
                {
                    // This is a snapshot taken now; it changes only when a file event or another
                    // toggle reloads it.
                    BugList.ItemsSource = LoadAllBugs();
                    RefreshBugList();
                }
            }
            catch
            {
                MessageBox.Show("File system is syncing files, try again a few moments later");
            }
        }
        /// <summary>
        /// This merges the four fixed per-member XML files into one list. It holds the IO lock
        /// while reading.
        /// </summary>
        public static List<zalsaRenException> LoadAllBugs()
        {
            ApplicationStates.LockIO();
            try
            {
                //use temporary fix in place for demonstration
                string[] memberNames = { "MemberA", "MemberB", "MemberC", "MemberD" };
                List<zalsaRenException> allBugs = new List<zalsaRenException>();
                foreach (var member in memberNames)
                {
                    // Files are read in the order MemberA to MemberD, relative to the current
                    // directory. FileMode.Open throws when a file is missing, and any failure
                    // discards the bugs already read; the finally still releases the lock.
                    using (Stream s = File.Open(@"BugCollection" + member + ".xml", FileMode.Open))
                    {
                        // Each file must hold a serialized List<zalsaRenException>, otherwise
                        // Deserialize throws.
                        var serializer = new XmlSerializer(typeof(List<zalsaRenException>));
                        var reloaded = (List<zalsaRenException>)serializer.Deserialize(s);
                        allBugs.AddRange(reloaded);
                    }
                }
                return allBugs;
            }
            finally
            {
                ApplicationStates.ReleaseIO();
            }
        }
        /// <summary>
        /// Filters the user's own collection whatever ShowOnlyMyBugs shows, using the same
        /// case-insensitive done-image test as the charts.
        /// </summary>
        private void OnlyUnsolvedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (OnlyUnsolvedCheckBox.IsChecked.Value)
            {
                // Where is lazy too, so a later refresh drops bugs marked done in the meantime.
                BugList.ItemsSource = BugCollection.bugCollection.Where((bug) => bug.Status.ToLowerInvariant() != "resources\\done.png");
                RefreshBugList();
            }
            else
            {
                BugList.ItemsSource = BugCollection.bugCollection;
                RefreshBugList();
            }
        }

        private void MainWindows_Resized(object sender, SizeChangedEventArgs e)
        {
        }

        private void DisplayMethod_SlectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Each choice remembers its mode in currentDrawMethod, so CountOnlyMyBugs_Click can redraw the
                // same chart with the new scope.
                if (DisplayMethodComboBox.SelectedItem == DrawBySolvedComboBoxItem)
                {
                    if (CountOnlyMyBugsCheckBox.IsChecked.Value)
                    {
                        currentDrawMethod = currentGridDrawMethod.mybugsolved;
                        DrawGridStatistics(true);
                    }
                    else
                    {
                        currentDrawMethod = currentGridDrawMethod.allbugsolved;
                        DrawGridStatistics(false);
                    }
                }
                else if (DisplayMethodComboBox.SelectedItem == DrawByUnsolvedComboBoxItem)
                {
                    if (CountOnlyMyBugsCheckBox.IsChecked.Value)
                    {
                        currentDrawMethod = currentGridDrawMethod.mybugunsolved;
                        DrawGridStatisticsByUnsolved(true);
                    }
                    else
                    {
                        currentDrawMethod = currentGridDrawMethod.allbugunsolved;
                        DrawGridStatisticsByUnsolved(false);
                    }
                }
                else//DrawByRatio
                {
                    if (CountOnlyMyBugsCheckBox.IsChecked.Value)
                    {
                        currentDrawMethod = currentGridDrawMethod.mybugratio;
                        DrawGridStatisticsByRatio(true);
                    }
                    else
                    {
                        currentDrawMethod = currentGridDrawMethod.allbugratio;
                        DrawGridStatisticsByRatio(false);
                    }
                }
            }
            catch
            {
                // Reached when a chart cannot be drawn, for example when the chosen source has no
                // bugs or a member file cannot be read.
                MessageBox.Show("Try untick OnlyMyBug checkbox, data imcomplete");
            }
        }

        /// <summary>
        /// Redraws the current chart mode with the new checkbox scope. If that fails, the checkbox
        /// is unticked and disabled and stays so until something sets IsEnabled again.
        /// </summary>
        private void CountOnlyMyBugs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The my/all half of the stored mode is ignored here; the scope comes only from
                // the checkbox's new value.
                switch (currentDrawMethod)
                {
                    case currentGridDrawMethod.mybugsolved:
                    case currentGridDrawMethod.allbugsolved:
                        DrawGridStatistics(CountOnlyMyBugsCheckBox.IsChecked.Value);
                        break;
                    case currentGridDrawMethod.mybugunsolved:
                    case currentGridDrawMethod.allbugunsolved:
                        DrawGridStatisticsByUnsolved(CountOnlyMyBugsCheckBox.IsChecked.Value);
                        break;
                    case currentGridDrawMethod.mybugratio:
                    case currentGridDrawMethod.allbugratio:
                        DrawGridStatisticsByRatio(CountOnlyMyBugsCheckBox.IsChecked.Value);
                        break;
                }
            }
            catch
            {
                MessageBox.Show("Count My Bug(TM) is not available - data imcomplete");
                CountOnlyMyBugsCheckBox.IsChecked = false;
                CountOnlyMyBugsCheckBox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shows the edit and remove buttons only while the list holds the user's own collection,
        /// because they save BugCollection.bugCollection and a merged-file item would not be part
        /// of it.
        /// </summary>
        private void BugList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!ShowOnlyMyBugs.IsChecked.Value)
                {
                    RemoveBugItem.Visibility = Visibility.Hidden;
                    MarkAsProcessingButton.Visibility = Visibility.Hidden;
                    MarkAsDoneButton.Visibility = Visibility.Hidden;
                    MarkAsUndoneButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    RemoveBugItem.Visibility = Visibility.Visible;
                    MarkAsProcessingButton.Visibility = Visibility.Visible;
                    MarkAsDoneButton.Visibility = Visibility.Visible;
                    MarkAsUndoneButton.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                //bugList was changed and the selection is now gone because first item no longer
                //exists in the jurisdiction of the list view
            }
        }

        /// <summary>
        /// Toggles detailVisible, fills DetailPanel with the selected bug's message and stack
        /// trace, then plays OnLoaded1 when the flag turns false and OnLoaded2 when it turns true.
        /// The flag starts true, so the first click plays OnLoaded1.
        /// </summary>
        private void ShowDetail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag flips before anything can throw, so the animation below always follows
                // the toggle even when the text could not be built.
                detailVisible = !detailVisible;
                zalsaRenException bug = (zalsaRenException)bugList.SelectedItem;
                var detailText = new StringBuilder();
                // Casting a null selection yields null without throwing, so this check sees no
                // selection and shows the prompt instead.
                if (bugList.SelectedItem == null)
                    detailText.Append("select an item to see its detail");
                else
                {
                    detailText.Append("Message:" + bug.Message + "\n");
                    if (bug.StackTrace != null)
                        detailText.Append(bug.StackTrace);
                    else
                        detailText.Append("This exception has no stack trace information");
                }
                DetailPanel.Text = detailText.ToString();
            }
            catch
            {
            }
            if (!detailVisible)
            {
                Storyboard storyboard = (Storyboard)this.Resources["OnLoaded1"];
                storyboard.Begin();
            }
            else
            {
                Storyboard storyboard = (Storyboard)this.Resources["OnLoaded2"];
                storyboard.Begin();
            }
        }
    }
}
