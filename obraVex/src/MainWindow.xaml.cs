/*
 * Runs a small always-on-top tool strip whose buttons open one popup, filled with panels the
 * constructor builds in code: a size slider, a help search list, a path box for registering
 * component DLLs and five SmartJump folder buttons. Registering a DLL reads its assembly name and
 * version and moves it under x:\ into a per-component folder that holds one folder per version
 * plus a Latest Release copy. It then carries sibling files forward from the next lower version,
 * records the author and shows a notification. A FileSystemWatcher on the same root shows that
 * notification for matching DLLs created there while no registration is running, because
 * registration switches it off while it writes. The SmartJump labels are read from a text file at
 * startup and written back when the window closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;

namespace obraVex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Watches the whole x:\ tree for new files. Registration turns it off and then on again,
        /// so the files that registration itself moves and copies under the root raise no Created
        /// notifications while it runs.
        /// </summary>
        FileSystemWatcher fileSysWatcher;
        string lastAffectedPath;
        // Resolution Track Bar
        Slider resolutionChanger = new Slider();
        /// <summary>
        /// Holds the path of the file to register, either typed in or set by Grid_DragEnter for
        /// each dropped file.
        /// </summary>
        TextBox defaultDirectory = new TextBox() { Height = 20, MinWidth = 50, Margin = new Thickness(10) };
        TextBox searchBox = new TextBox() { Height = 20, MinWidth = 50, Margin = new Thickness(10) };
        /// <summary>
        /// Filled from the help collection on each keystroke in searchBox; double-clicking an item
        /// loads its RTF file into Browser.
        /// </summary>
        ListBox intelliSenseList = new ListBox() { SelectionMode = System.Windows.Controls.SelectionMode.Single, MinHeight = 0, MinWidth = 100 };
        string defaultDirectoryPath = "";

        Button submitDefaultDirectoryChange = new Button() { Content = "Set", Height = 20, Width = 30 };

        /// <summary>
        /// smartJumpPanel always gets five Button children in the constructor, and the other code
        /// indexes and casts them on that basis. These panels are swapped in and out of PopUpGrid
        /// by MouseLeftButtonDownToolItem.
        /// </summary>
        StackPanel smartJumpPanel = new StackPanel() { Orientation = Orientation.Vertical }, 
            searchPanel = new StackPanel() { Orientation = Orientation.Vertical }, 
            directorySetting = new StackPanel() { Orientation = Orientation.Vertical }, 
            resolutionChangerHelper = new StackPanel() { Orientation = Orientation.Vertical };
        StackPanel resolutionPanel = new StackPanel() { Orientation = Orientation.Horizontal };

        TextBlock resolutionCurrent = new TextBlock() { Text = "...", Foreground = Brushes.White, Height = 75},
            maximizeWindow = new TextBlock() { Text = "Maximize", Foreground = Brushes.White, Height=55 },
            minimizeWindow = new TextBlock() { Text = "Tools Only", Foreground = Brushes.White};

        string[] SmartJumpTag = new string[5];
        string[] SmartJumpDestination = new string[5];
        /// <summary>
        /// Next SmartJump slot to overwrite, used modulo 5, so the sixth registration overwrites
        /// slot 0 again. It advances before the assembly is loaded, so a registration that fails
        /// later has still replaced a slot.
        /// </summary>
        int smartTagIndex = 0;

        /// <summary>
        /// The window is laid out and wired before the watcher starts. It starts in the same hidden
        /// state that AdjustSize(0) produces, and the five SmartJump labels are loaded last.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);

            resolutionChanger.Orientation = Orientation.Vertical;
            resolutionChanger.Maximum = 5;
            resolutionChanger.Minimum = 0;
            resolutionChanger.Height = 150;
            resolutionChanger.Width = 40;
            // The value is set before ValueChanged is hooked up, so AdjustSize does not run here
            // and the window stays hidden even though the slider shows 1.
            resolutionChanger.Value = 1;

            resolutionChanger.ValueChanged += new RoutedPropertyChangedEventHandler<double>(resolutionChanger_ValueChanged);
            // Each wheel event moves the slider by exactly one step, whatever the size of Delta.
            resolutionChanger.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(resolutionChanger_MouseWheel);

            resolutionChangerHelper.Children.Add(maximizeWindow);
            resolutionChangerHelper.Children.Add(resolutionCurrent);
            resolutionChangerHelper.Children.Add(minimizeWindow);

            resolutionPanel.Children.Add(resolutionChanger);
            resolutionPanel.Children.Add(resolutionChangerHelper);

            directorySetting.Children.Add(defaultDirectory);
            directorySetting.Children.Add(submitDefaultDirectoryChange);
            submitDefaultDirectoryChange.Click += new RoutedEventHandler(submitDefaultDirectoryChange_Click);

            searchPanel.Children.Add(searchBox);
            searchPanel.Children.Add(intelliSenseList);

            searchBox.TextChanged += new TextChangedEventHandler(searchBox_TextChanged);
            intelliSenseList.PreviewMouseDoubleClick += new MouseButtonEventHandler(intelliSenseList_MouseLeftButtonDown);
            
            // Create our Watcher
            fileSysWatcher = new FileSystemWatcher(@"x:\");
            // Begin watching.
            fileSysWatcher.EnableRaisingEvents = true;
            // Subfolders are needed because component DLLs sit two levels down
            // (x:\component\version\file.dll), and the Created handler reads the version from the
            // parent folder's name.
            fileSysWatcher.IncludeSubdirectories = true;

            // Only creation is handled; renames, changes and deletions raise no notification.
            fileSysWatcher.Created += new FileSystemEventHandler(fileSysWatcher_Created);

            Topmost = true;
            // Same state as AdjustSize(0): hidden border, kept on top, absent from the taskbar.
            MainBorder.Visibility = Visibility.Collapsed;
            resolutionCurrent.Text = "Hidden";
            ShowInTaskbar = false;
            try
            {
                // The file name is relative, so it resolves against the process's working
                // directory. A missing or unreadable file goes to the catch, which fills all five
                // slots with placeholder text.
                StreamReader sr = new StreamReader(File.Open("smartjumpinfo.txt", FileMode.Open));
                for (int i = 0; i < 5; i++)
                {
                    // If the file has fewer than five lines, ReadLine returns null and the
                    // remaining buttons get null Content.
                    smartJumpPanel.Children.Add(new Button() { Content = sr.ReadLine() });
                }
                sr.Close();
            }
            catch
            {
                for (int i = 0; i < 5; i++)
                {
                    smartJumpPanel.Children.Add(new Button() { Content = "SmartJump has no idea where are you going" });
                }
                
            }
        }

        void fileSysWatcher_Created(object sender, FileSystemEventArgs e)
        {
            if (!e.FullPath.ToLower().Contains("zalsaren."))
                return;
            if (!e.FullPath.ToLowerInvariant().EndsWith(".dll"))
                return;
            int fileNameSeparator = e.FullPath.LastIndexOf('\\');
            int versionSeparator = e.FullPath.LastIndexOf("\\", fileNameSeparator - 1);
            StringBuilder sb = new StringBuilder();
            sb.Append("An zalsaRen Component has been released, please make changes to your code if necessary\n");
            sb.Append("Conponent Name:" + e.FullPath.Substring(fileNameSeparator + 1, e.FullPath.Length - fileNameSeparator - 1) + "\n");
            sb.Append("Version:" + e.FullPath.Substring(versionSeparator + 1, fileNameSeparator - versionSeparator - 1));
            // Invoke blocks the watcher thread until the notification window has been created and
            // shown on the UI thread, where WPF windows must be created.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    new MailNotification(true) { MailMessage = { AcceptsReturn = true, Text = sb.ToString() }, Topmost = true }.Show();
                }));
        }

        void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // whenever the box goes changed, regenerate the intelliSenseList items according to current text
            string searchKeyWords = searchBox.Text;
            // Each keystroke replaces the whole ItemsSource with the help collection indexed by
            // the full current text.
            intelliSenseList.ItemsSource = HelpAndSupportItemCollection.GetCurrentHelpCollection()[searchKeyWords];
        }

        #region Uninteresting Stuff
        private void Browser_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Browser_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Wired to PreviewMouseDoubleClick. Any failure is swallowed and the document keeps its
        /// previous content, whether nothing is selected (a null item) or the URI file is missing
        /// or not RTF.
        /// </summary>
        private void intelliSenseList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {


                HelpAndSupportItem current = (HelpAndSupportItem)intelliSenseList.SelectedItem;

                FlowDocument document = Browser.Document;
                // The range spans the whole document, so Load replaces all of its content, not
                // just a part.
                TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
                Stream stream = new FileStream(current.URI, FileMode.Open);
                textRange.Load(stream, DataFormats.Rtf);
                stream.Close();
            }
            catch
            { }
        }

        // Help System End

        void submitDefaultDirectoryChange_Click(object sender, RoutedEventArgs e)
        {
            // Also called directly from Grid_DragEnter with null arguments, which it never reads.
            // The file's directory goes into a SmartJump slot. The file itself is moved to
            // x:\<folder>\<version>\<simple name><extension> and copied to Latest Release. After
            // that, its author is recorded and a notification is shown.
            fileSysWatcher.EnableRaisingEvents = false;
            // A path that is no assembly, a missing file or a name too short to file is reported,
            // and the watcher comes back on whatever happens.
            try
            {
                string path = defaultDirectory.Text;

                FileInfo thisFile = new FileInfo(path);
                (smartJumpPanel.Children[smartTagIndex++ % 5] as Button).Content = thisFile.Directory.FullName;
                // Loads the file into this process only to read its identity. A file that is not
                // an assembly throws, and the catch below reports it.
                System.Reflection.Assembly fileAssembly = System.Reflection.Assembly.LoadFrom(path);
                string assemblyName = fileAssembly.FullName.Split(',')[0];


                // The folder name is "zalsaRen." followed by the simple name from its 13th character
                // on, so "ABCDEFGHIJKLCore" files under "zalsaRen.Core". Names shorter than 12
                // characters throw here.
                string directoryName = "zalsaRen." + assemblyName.Substring(12, assemblyName.Length - 12);
                string version = fileAssembly.FullName.Split(',')[1];
                version = version.Substring(9, version.Length - 9);


                // whenever a new one is registered, there can only be 2 directory
                // generated, 1 for version number and 1 for "latest release" since
                // we don't need to cache all those old versions 
                if (!Directory.Exists(@"x:\" + directoryName))
                {
                    Directory.CreateDirectory(@"x:\" + directoryName + @"\" + version);
                    Directory.CreateDirectory(@"x:\" + directoryName + @"\Latest Release");
                    File.Move(path, @"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension);
                    File.Copy(@"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension, @"x:\" + directoryName + @"\Latest Release\" + assemblyName + thisFile.Extension);
                }
                else
                {
                    // The result also includes the Latest Release folder, which the next query
                    // filters out.
                    var directories = Directory.GetDirectories(@"x:\" + directoryName);
                    // Version folders compare as versions, so 1.10 comes after 1.9.
                    string maximum = directories.Where(o => !o.Contains("Latest Release") && new Version(Path.GetFileName(o)) < new Version(version)).OrderBy(o => new Version(Path.GetFileName(o))).LastOrDefault();

                    // Either folder may be missing, for instance after a manual deletion, so each
                    // one is recreated separately.
                    if (!Directory.Exists(@"x:\" + directoryName + @"\" + version))
                    {
                        Directory.CreateDirectory(@"x:\" + directoryName + @"\" + version);

                    }

                    if (!Directory.Exists(@"x:\" + directoryName + @"\Latest Release"))
                    {
                        Directory.CreateDirectory(@"x:\" + directoryName + @"\Latest Release");

                    }

                    // File.Move throws if the destination exists, so registering the same version
                    // again first deletes the old copy.
                    if (File.Exists(@"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension))
                    {
                        File.Delete(@"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension);
                    }
                    File.Move(path, @"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension);


                    // File.Copy is called without overwrite and throws on an existing file, so the
                    // old Latest Release copy is removed first.
                    if (File.Exists(@"x:\" + directoryName + @"\Latest Release\" + assemblyName + thisFile.Extension))
                    {
                        File.Delete(@"x:\" + directoryName + @"\Latest Release\" + assemblyName + thisFile.Extension);
                    }
                    File.Copy(@"x:\" + directoryName + @"\" + version + @"\" + assemblyName + thisFile.Extension, @"x:\" + directoryName + @"\Latest Release\" + assemblyName + thisFile.Extension);

                    // now, put files that exist in "maximum" version dir to the latest release dir

                    if (maximum != null)
                    {
                        // Brings forward every other file from the previous version folder, so the
                        // new version folder holds a full set. A file is skipped when its path
                        // contains the registered file name as a substring.
                        string[] files = Directory.GetFiles(maximum);
                        IEnumerable<string> copyThese = files.Where(o => !o.Contains(assemblyName + thisFile.Extension));
                        foreach (string s in copyThese)
                        {
                            FileInfo previousVersionFile = new FileInfo(s);
                            try
                            {
                                // A sibling file that has its own component folder with a Latest
                                // Release copy takes that copy instead of the one from the previous
                                // version. The folder name is cut as at the top of this method, minus
                                // the extension: "ABCDEFGHIJKLUtil.dll" checks "zalsaRen.Util". A name
                                // too short to cut throws and, like any other failure in this loop,
                                // skips that file.
                                if (File.Exists(@"x:\" + "zalsaRen." + previousVersionFile.Name.Substring(12, previousVersionFile.Name.Length - 12
                                - previousVersionFile.Extension.Length) + @"\Latest Release\" + previousVersionFile.Name))
                                {
                                    // Prefers the sibling component's own newest build over the
                                    // one stored next to the previous version.
                                    FileInfo latestReleaseCopy = new FileInfo(@"x:\" + "zalsaRen."
                                    + previousVersionFile.Name.Substring(12, previousVersionFile.Name.Length - 12
                                    - previousVersionFile.Extension.Length) + @"\Latest Release\"
                                    + previousVersionFile.Name);
                                    // FileInfo.CopyTo(string) does not overwrite, so both targets
                                    // are cleared before the two copies.
                                    if (File.Exists(@"x:\" + directoryName + @"\Latest Release\" + previousVersionFile.Name))
                                    {
                                        File.Delete(@"x:\" + directoryName + @"\Latest Release\" + previousVersionFile.Name);
                                    }
                                    if (File.Exists(@"x:\" + directoryName + @"\" + version + @"\" + previousVersionFile.Name))
                                    {
                                        File.Delete(@"x:\" + directoryName + @"\" + version + @"\" + previousVersionFile.Name);
                                    }
                                    latestReleaseCopy.CopyTo(@"x:\" + directoryName + @"\Latest Release\" + previousVersionFile.Name);
                                    latestReleaseCopy.CopyTo(@"x:\" + directoryName + @"\" + version + @"\" + previousVersionFile.Name);
                                }
                                else
                                {
                                    // A Latest Release file that is already there is kept. The
                                    // copy into the version folder throws if that file exists, for
                                    // example when the same version is registered again; the catch
                                    // then skips it, leaving the existing file.
                                    if (!File.Exists(@"x:\" + directoryName + @"\Latest Release\" + previousVersionFile.Name))
                                        previousVersionFile.CopyTo(@"x:\" + directoryName + @"\Latest Release\" + previousVersionFile.Name);
                                    previousVersionFile.CopyTo(@"x:\" + directoryName + @"\" + version + @"\" + previousVersionFile.Name);
                                }
                            }
                            catch
                            { }
                        }
                    }


                }

                // Log who uploaded this in the Database !
                string userName = DeveloperInformation.GetUserNameFromAllHints();
                // The list is read in full, possibly extended, and written back in full, even when
                // nothing was added.
                List<Assembly_Author_Pair> savedPairs =
                    DeveloperInformation.GetAllDeveloperAssemblyPair().ToList();

                var existingPairs = savedPairs.Where(pair => pair.assemblyName.ToLowerInvariant() == assemblyName.ToLowerInvariant());


                // The match ignores case and the existing entry is left alone, so the first user
                // recorded for an assembly stays its author.
                if (existingPairs.Count() == 0)
                    savedPairs.Add(new Assembly_Author_Pair
                    {
                        assemblyName = assemblyName,
                        authorName = userName
                    });

                DeveloperInformation.SaveDeveloperAssemblyPair(savedPairs.ToArray());

                // Tell System that assemblies have been Updated !
                StringBuilder sb = new StringBuilder();
                // Same text as the watcher's message, which cannot fire for this file because the
                // watcher is off until the finally block.
                sb.Append("An zalsaRen Component has been released, please make changes to your code if necessary\n");
                sb.Append("Conponent Name:" + assemblyName + "\n");
                sb.Append("Version:" + version);
                // This already runs on the UI thread, so Invoke runs the action at once.
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        new MailNotification(true) { MailMessage = { AcceptsReturn = true, Text = sb.ToString() }, Topmost = true }.Show();
                    }));
            }
            catch (Exception ex)
            {
                // Steps done before the failure stay done: the SmartJump slot change, created
                // folders and a move or copy already made are not undone.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                fileSysWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// The slider keeps Value between 0 and 5 and raises ValueChanged only on a real change, so
        /// scrolling up at 5 does nothing.
        /// </summary>
        private void resolutionChanger_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
                resolutionChanger.Value += 1;
            else
                resolutionChanger.Value -= 1;
        }

        private void resolutionChanger_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            AdjustSize(e.NewValue);
        }

        /// <summary>
        /// Slider values are not snapped to whole numbers, so dragging gives fractions. 5 must
        /// match exactly to maximize, and 0 exactly to hide.
        /// </summary>
        void AdjustSize(double e)
        {
            if (e == 5)
            {
                WindowState = WindowState.Maximized;
                resolutionCurrent.Text = "Maximized";
            }
            else if (e == 0)
            {
                Topmost = true;
                MainBorder.Visibility = Visibility.Collapsed;
                resolutionCurrent.Text = "Hidden";
                ShowInTaskbar = false;
            }
            else
            {
                // Values between 0 and 1 are raised to 1, so any visible size is at least 415 x
                // 650. For example, 2.5 gives 1037.5 x 1625.
                double multiplierFactor = e < 1 ? 1 : e;

                MainBorder.Visibility = Visibility.Visible;
                ShowInTaskbar = true;
                WindowState = System.Windows.WindowState.Normal;
                Topmost = false;
                Height = multiplierFactor * 415;
                Width = multiplierFactor * 650;

                // The label reads height first, such as "830x1300" at value 2.
                resolutionCurrent.Text = Height + "x" + Width;
            }



        }

        // Moving the window
        void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the window body closes the popup and starts a drag. DragMove needs the
            // left button down, which holds inside this handler.
            PopUpMenu.IsOpen = false;
            DragMove();
        }

        /// <summary>
        /// The storyboard runs against the hovered element, so one resource animates every tool
        /// item.
        /// </summary>
        private void MouseEnterToolItem(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((System.Windows.Media.Animation.Storyboard)(this.Resources["OnMouseEnter1"])).Begin(sender as FrameworkElement);
        }

        private void MouseLeaveToolItem(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((System.Windows.Media.Animation.Storyboard)(this.Resources["OnMouseLeave1"])).Begin(sender as FrameworkElement);
        }

        /// <summary>
        /// The grid is cleared first, so only the clicked tool's panel shows. Every branch ends
        /// with the popup opened, even an empty one after launching a program or a dialog. Marking
        /// the event handled keeps it from bubbling to the window's drag handler.
        /// </summary>
        private void MouseLeftButtonDownToolItem(object sender, MouseButtonEventArgs e)
        {
            PopUpGrid.Children.Clear();
            // Pop Up the Corresponding Pop Up which contains some tools
            if (sender == ResolutionSwitch)
            {
                // Shows the window's actual rendered size until the slider changes it.
                resolutionCurrent.Text = RenderSize.Height + " x " + RenderSize.Width;
                resolutionChanger.Focus();

                PopUpMenu.HorizontalOffset = 10;
                PopUpGrid.Children.Add(resolutionPanel);
            }
            if (sender == zalsaRenBugCheck)
            {
                System.Diagnostics.Process.Start(@"X:\zalsaRenBugCheck\Bug Check System\zalsarenbugchecksystem.exe");
            }
            if (sender == Publish)
            {
                // ShowDialog blocks here until the dialog closes, and only then does the popup
                // open.
                MailNotification mn = new MailNotification(true);

                mn.ShowDialog();
            }

            if (sender == SearchTool)
            {
                PopUpMenu.HorizontalOffset = 160;
                PopUpGrid.Children.Add(searchPanel);
            }
            if (sender == ToolSwitch)
            {
                PopUpMenu.HorizontalOffset = 210;
                // SearchTool's visibility is used as the sign of whether the toolbar is showing,
                // and the matching storyboard toggles it.
                if (!(SearchTool.Visibility == Visibility.Visible))
                {
                    ((System.Windows.Media.Animation.Storyboard)(this.Resources["ShowToolBar"])).Begin();
                }
                else
                {
                    ((System.Windows.Media.Animation.Storyboard)(this.Resources["HideToolBar"])).Begin();
                }

            }
            if (sender == RegisterDllButton)
            {
                // The prompt text replaces whatever path was in the box each time this panel
                // opens.
                defaultDirectory.Text = "使用拖拽或在这里输入路径";
                PopUpMenu.HorizontalOffset = 200;
                PopUpGrid.Children.Add(directorySetting);
            }
            if (sender == Documentation)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(@"x:\zalsaRen Documentation.chm") { UseShellExecute = true });
            }
            if (sender == WhatsNew)
            {
                MessageBox.Show("You need first to Establish Microsoft® Visual Studio Team Foundation Server® to enable this feature.\nHowever, this is not available yet.");
            }
            if (sender == SmartJump)
            {
                PopUpMenu.HorizontalOffset = 300;
                PopUpGrid.Children.Add(smartJumpPanel);
                // The handler is removed before it is added, so opening the panel repeatedly
                // leaves exactly one handler on each button. Removing an absent handler does
                // nothing.
                foreach (Button button in smartJumpPanel.Children.Cast<Button>())
                {
                    button.Click -= new RoutedEventHandler(smartJumpButton_Click);
                    button.Click += new RoutedEventHandler(smartJumpButton_Click);
                }
            }

            PopUpMenu.IsOpen = true;
            e.Handled = true;
        }

        void smartJumpButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The label text is handed to the shell as a path to open. Placeholder text, a bad
                // path or null Content throws, and the error is ignored.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo((sender as Button).Content.ToString()) { UseShellExecute = true });
            }
            catch
            {
            }
        }

        private void Grid_DragEnter(object sender, DragEventArgs e)
        {
            // Registration starts as soon as files are dragged over the grid, not on drop. Each
            // file in turn is put in the box and fully registered, so each one takes its own
            // SmartJump slot and produces its own message.
            string[] droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

            foreach (string f in droppedFiles)
            {
                defaultDirectory.Text = f;
                submitDefaultDirectoryChange_Click(null, null);
            }
        }

        /// <summary>
        /// Writes the labels back so the constructor can restore them on the next start.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The five SmartJump buttons are written in slot order, the same order the constructor
            // reads them back; a button left empty by a short file writes an empty line.
            StreamWriter writer = new StreamWriter(File.Open("SmartJumpInfo.txt",FileMode.OpenOrCreate));
            for (int i = 0; i < 5; i++)
            {
                writer.WriteLine((smartJumpPanel.Children[i] as Button).Content);
            }
            writer.Close();
        }
    }
}
