/*
 * Runs a step-by-step wizard for checking documents: an overview, a queue of dropped files, a
 * choice of checkers, a template file, a wait, and then the results. guideState holds the current
 * page as a single bit, so Next shifts it left and Back shifts it right. Each page method sets
 * control visibility and starts the TransistAway storyboard, whose Completed handler UI_DrawText
 * fills in the localized texts for the new state. Dropped files are validated on the thread pool
 * and queued into filePaths on the UI thread. A BackgroundWorker then builds and runs one Task per
 * queued file and hands the finished tasks back to be shown as tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro;
using System.Threading;
using System.ComponentModel;
using zalsaRen.Core;
using zalsaRen.Core.Platform;
using zalsaRen.Graphics.Globalization;
using System.IO;
using System.Diagnostics;
namespace zalsaRen.Graphics.Shell
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Each value is a power of two in page order, so a one-bit shift moves to the next or
        /// previous page; for example, SelectingChecker 8 &lt;&lt; 1 gives SelectingStandardFormat
        /// 16. OOB1 is what ViewingResult 64 &lt;&lt; 1 reaches.
        /// </summary>
        enum GuideState : uint
        {
            //为了确保DragingFile的时候【和转场的时候】不会拖入多个文件由于并行发生并发错误，导致文件被重复处理。
            OOB0     = 1,     //尚未经历第一个转场动画
            Overview = 2, //开场白、filecount=0时，不允许拖拽文件进入
            DragingFile = 4, //filecount从1~N，允许拽入文件进行排队检测
            SelectingChecker = 8,
            SelectingStandardFormat = 16,//模板设置界面
            WaitingForResult = 32, // 等待结果中，禁止进行其他操作
            ViewingResult = 64, //结果呈现中
            OOB1     = 128
        };
        /// <summary>
        /// Matches the page that is on screen before any transition has run.
        /// </summary>
        private GuideState guideState = GuideState.Overview;
        /// <summary>
        /// 承载队列中文件的结合，若返回DraggingFile界面则依然呈现。
        /// </summary>
        private List<string> filePaths = new List<string>();
        /// <summary>
        /// Reads guideState when it runs, so the texts follow the state that was set before the
        /// fade-out began. States without a case keep their earlier texts, apart from the third
        /// pair, which is cleared first. SelectingStandardFormat replaces only the first pair. It
        /// ends by starting TransistIn to fade the new text back in.
        /// </summary>
        private void UI_DrawText(object sender, EventArgs e)
        {
            summary3.Text = "";
            detail3.Text = "";
            switch (guideState)
            {
                case GuideState.DragingFile:
                    // With three files queued, the {0} in the DragSummary1 template becomes 3.
                    Summary1.Text = string.Format(shellResourceDictionary["DragSummary1"], filePaths.Count);
                    detail1.Text = "";
                    Summary2.Text = shellResourceDictionary["DragSummary2"];
                    detail2.Text = filePaths.AccumulatedString();
                    summary3.Text = detail3.Text = "";
                    break;
                case GuideState.Overview:
                    Summary1.Text = shellResourceDictionary["OverviewSummary1"];
                    detail1.Text = shellResourceDictionary["OverviewDetail1"];
                    Summary2.Text = shellResourceDictionary["OverviewSummary2"];
                    detail2.Text = shellResourceDictionary["OverviewDetail2"];
                    summary3.Text = shellResourceDictionary["OverviewSummary3"];
                    detail3.Text = shellResourceDictionary["OverviewDetail3"];
                    break;
                case GuideState.SelectingStandardFormat:
                    Summary1.Text = shellResourceDictionary["SelectingStandardFormatSummary1"];
                    detail1.Text = shellResourceDictionary["SelectingStandardFormatDetail1"];
                    break;
                case GuideState.SelectingChecker:
                    Summary1.Text = shellResourceDictionary["SelectingCheckerSummary1"];
                    detail1.Text = shellResourceDictionary["SelectingCheckerDetail1"];
                    Summary2.Text = shellResourceDictionary["SelectingCheckerSummary2"]; 
                    detail2.Text = shellResourceDictionary["SelectingCheckerDetail2"];
                    break;
                default:
                    break;
            }
            (Resources["TransistIn"] as Storyboard).Begin();
        }

        #region 启动GraphicsShell的静态方法
        /// <summary>
        /// Localized strings looked up by key; this is null until Create assigns it, and every text
        /// update reads it.
        /// </summary>
        public zalsaRen.Graphics.Globalization.ResourceDictionary shellResourceDictionary;
        /// <summary>
        /// ``MainWindow.Create()`` is a factory method to create a graphics shell of 3rd party's Check method.
        /// 在读取完成语种locale之后，应用这些语种信息
        /// 并且链接为一个接口性质的窗口。
        /// </summary>
        public static MainWindow Create()
        {

            // The order matters: the dictionary must be assigned before InitTextForGlobalizaion,
            // because that method draws texts straight away through UI_DrawText.
            MainWindow w = new MainWindow();
            w.LanguageBox.ItemsSource = Environment.SupportedLanguages;
            w.shellResourceDictionary = Environment.SettingFile.ResourceDictionary;
            w.InitTextForGlobalizaion();
            return w;
        }
        #endregion

        public MainWindow()
        {
            // TransistAway.Completed is subscribed once here, so every page method that begins
            // that storyboard gets its texts redrawn when the fade-out ends. The Where query is
            // deferred and is evaluated when the checker list enumerates it.
            InitializeComponent();
            //在装饰动画播放完之后，绘制下一个状态
            (Resources["TransistAway"] as Storyboard).Completed +=new EventHandler(UI_DrawText);
            //绑定数据源 载入已经引入的component列表
            CheckerSelector.ItemsSource 
                = Environment.LoadedComponents.Where((comp) => comp.Type == "Checker");
        }

        /// <summary>
        /// 初始化国际化关联的每个UI控件显示字体
        /// </summary>
        public void InitTextForGlobalizaion()
        {
            // Called directly with null arguments, which it never reads, to draw the current
            // state's texts and play the fade-in.
            UI_DrawText(null, null);
            standardFormatInUseBanner.Text = shellResourceDictionary["SelectingStandardFormatStandardFormatInUse"];
            standardFormatPath.Text = GraphicsSetting.Default.StandardFile;
            AccentColorGuide.Text = shellResourceDictionary["OverviewAccentGuide"];
            bannerSummary.Text = shellResourceDictionary["BannerSummary"];
            bannerDetail.Text = shellResourceDictionary["BannerDetail"];
            visitSite.Content = shellResourceDictionary["visitsite"];
            GoUp.Content = shellResourceDictionary["PreviousStep"];
            GoDown.Content = shellResourceDictionary["NextStep"];
            setting.Text = shellResourceDictionary["setting"];
            // Sets the pick/validate button and its hint from the saved template path.
            ResetStandardFileValidation();
            PleaseWait.Text = shellResourceDictionary["PleaseWait"];
            LanguageLabel.Content = shellResourceDictionary["language"];
            LanguageBox.Text = shellResourceDictionary["currentlanguage"];
            FlavorTile.Title = shellResourceDictionary["Changeflavor"];
            Flyouts[0].Header = shellResourceDictionary["appearance"];
            ThemeReverseTile.Title = shellResourceDictionary["fliptheme"];
            TakeAffectNextTimeTextBlock.Text = shellResourceDictionary["LangTakeAffectNextTime"];
        }

        /// <summary>
        /// The button's label also acts as its mode, because validateOrPickStandardFile_Click_1
        /// compares Content with the Validate string. A null or empty saved path gives the Repick
        /// label, so a click opens the file dialog. Any other path gives the Validate label, so a
        /// click checks that file.
        /// </summary>
        void ResetStandardFileValidation()
        {
            if (GraphicsSetting.Default.StandardFile == null 
                || GraphicsSetting.Default.StandardFile == "")
            {
                validateOrPickStandardFile.Content = shellResourceDictionary["SelectingStandardFormatRepick"];
                errMsg.Text = shellResourceDictionary["SelectingStandardFormatMustSelectFile"];
            }
            else {
                validateOrPickStandardFile.Content = shellResourceDictionary["SelectingStandardFormatValidate"];
                errMsg.Text = shellResourceDictionary["SelectingStandardFormatValidateFile"];
            }
        }

        #region Start portion of UIs
        /// <summary>
        /// 文档页面
        /// </summary>
        private void UI_Overview()
        {
            GoDown.Content = shellResourceDictionary["nextstep"];
            GoUp.Visibility = Visibility.Hidden;
            GoDown.Visibility = Visibility.Visible;
            // Also set here, so this page method leaves the wizard in a consistent state however
            // it is reached.
            this.guideState = GuideState.Overview;
            GoUp.Visibility = Visibility.Hidden;
            CheckerSelector.Visibility = Visibility.Hidden;
            bannerBack.Visibility = Visibility.Visible;
            // Files can only be dropped on the drag page.
            MainGrid.AllowDrop = false;
            
            AccentColorGuide.Text=shellResourceDictionary["OverviewAccentGuide"] ;
            bannerSummary.Text=shellResourceDictionary["bannersummary"] ;
            bannerDetail.Text = shellResourceDictionary["bannerdetail"] ;
            (Resources["TransistAway"] as Storyboard).Begin();
        }

        /// <summary>
        /// 拖拽页面
        /// </summary>
        private void UI_DraggingFile()
        {
            AccentColorGuide.Text = shellResourceDictionary["dragaccentguide"];
            GoUp.Visibility = Visibility.Visible;
            GoDown.Content = shellResourceDictionary["nextstep"];
            this.MainGrid.AllowDrop = true;
            // An empty queue hides Next, so the user cannot move on without files. A non-empty
            // queue leaves Next as the previous page left it, and both of those pages showed it.
            if (filePaths.Count == 0)
            {
                GoDown.Visibility = Visibility.Hidden;
            }
            this.bannerBack.Visibility = Visibility.Visible;
            this.CheckerSelector.Visibility = Visibility.Hidden;
            (Resources["TransistAway"] as Storyboard).Begin();
        }

        /// <summary>
        /// Checker选择页面
        /// </summary>
        private void UI_SelectChecker()
        {
            GoDown.Content =shellResourceDictionary["nextstep"] ;
            GoUp.Visibility = Visibility.Visible;
            GoDown.Visibility = Visibility.Visible;
            AccentColorGuide.Text =shellResourceDictionary["SelectingCheckerAccentGuide"] ;
            this.MainGrid.AllowDrop = false;
            bannerBack.Visibility = Visibility.Hidden;
            CheckerSelector.Visibility = Visibility.Visible;
            // Hides the template panel again when Back returns here from the template page.
            standardFormat.Visibility = Visibility.Hidden;
            (Resources["TransistAway"] as Storyboard).Begin();
        }
        /// <summary>
        /// 模板设置页面
        /// </summary>
        private void UI_TaskSettings()
        {
            // Next, which is labelled StartChecking here, stays hidden until a validation
            // succeeds. Because ResetStandardFileValidation runs on every entry, a file validated
            // earlier must be validated again.
            GoDown.Visibility = Visibility.Hidden;
            GoUp.Visibility = Visibility.Visible;
            AccentColorGuide.Text=shellResourceDictionary["SelectingStandardFormatAccentGuide"] ;
            CheckerSelector.Visibility = Visibility.Hidden;
            standardFormat.Visibility = Visibility.Visible;
            ResetStandardFileValidation();
            GoDown.Content = shellResourceDictionary["StartChecking"];
            (Resources["TransistAway"] as Storyboard).Begin();
        }

        /// <summary>
        /// Swaps the transition grid for the results tabs directly, with no storyboard. It
        /// re-enables Next, which a cancel request may have disabled.
        /// </summary>
        private void UI_ShowResult()
        {
            results.Visibility = Visibility.Visible;
            transistGrid.Visibility = Visibility.Hidden;
            standardFormat.Visibility = Visibility.Hidden;
            GoDown.Content = shellResourceDictionary["restart"];
            AccentColorGuide.Visibility = Visibility.Hidden;
            GoDown.IsEnabled = true;
        }
        #endregion

        #region Direct handler on UI Element


        private void Grid_Drop_1(object sender, System.Windows.DragEventArgs e)
        {
            AccentColorGuide.Text = shellResourceDictionary["DragAccentGuide"];
            // GetData gives null when the drop carries no file list; the worker's null check then
            // skips the loop.
            string[] DraggedFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
            List<string> failedPath = new List<string>();
            // Further drops and Next are blocked while this batch is validated, so two drops cannot
            // fill the queue at the same time and no check can start on a queue still filling.
            // Both come back at the end of the final UI-thread block, on this page only.
            this.MainGrid.AllowDrop = false;
            this.GoDown.Visibility = Visibility.Hidden;
            // Each file is checked on a thread-pool thread. Only the list updates are marshalled
            // back, so filePaths and failedPath are changed on the UI thread alone.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                bool result = false;
                if (DraggedFiles != null)
                    foreach (string str in DraggedFiles)//应当在另一个线程做这个事情，不然这边一个循环完了之后跳出，让另一个线程来抢布局权限
                    {
                        result = zalsaRen.Core.DocumentStructure.DocumentStructure.IsValidOpenXmlFile(str);
                        // Invoke is synchronous, so the shared result variable still holds this
                        // file's outcome when the lambda reads it.
                        Dispatcher.Invoke(new Action(() => {
                            // A valid path that is already queued also goes to failedPath, so
                            // failures mix bad formats and duplicates. For example, dropping the
                            // same valid file twice queues the first copy and lists the second as
                            // failed.
                            if (result && !filePaths.Contains(str))
                                filePaths.Add(str);
                            else
                                failedPath.Add(str);
                        }
                        ));
                    }
                Dispatcher.Invoke(new Action(() =>
                {
                    // With two or more files queued, the queue is listed. With exactly one file,
                    // the list appears only if nothing in the batch failed; otherwise the
                    // format-or-duplicate message appears. With none queued, the second pair is
                    // left unchanged.
                    if (filePaths.Count > 1)
                    {
                        Summary2.Text =shellResourceDictionary["DragSummary2"] ;
                        detail2.Text = filePaths.AccumulatedString();
                    }
                    else if (filePaths.Count == 1)
                    {
                        if (failedPath.Count == 0)
                        {
                            Summary2.Text = shellResourceDictionary["DragSummary2"] ;
                            detail2.Text = filePaths.AccumulatedString();
                        }
                        else
                        {
                            Summary2.Text = shellResourceDictionary["FormatErrorOrInQueueSummary"];
                            detail2.Text = shellResourceDictionary["FormatErrorOrInQueueDetail"];
                        }
                    }
                    Summary1.Text = string.Format(shellResourceDictionary["Dragsummary1"] ,this.filePaths.Count);
                    detail1.Text = shellResourceDictionary["dragdetail1"] ;
                    summary3.Text = shellResourceDictionary["dragsummary3"];
                    detail3.Text = failedPath.AccumulatedString();
                    // Back may have left this page meanwhile; UI_DraggingFile sets both again on return.
                    if (this.guideState != GuideState.DragingFile)
                        return;
                    this.MainGrid.AllowDrop = true;

                    // Next comes back only when the queue holds at least one file.
                    if (this.filePaths.Count > 0)
                    {
                        this.GoDown.Visibility = Visibility.Visible;
                    }
                }));
            });
        }

        private void Grid_DragOver_1(object sender, System.Windows.DragEventArgs e)
        {
            // Swaps the hint while files hover over the grid; DragLeave restores it.
            this.AccentColorGuide.Text = shellResourceDictionary["DragLoose"];
        }

        private void Grid_DragLeave_1(object sender, System.Windows.DragEventArgs e)
        {
            this.AccentColorGuide.Text = shellResourceDictionary["DragAccentGuide"];
        }
        
        private void GoDown_Click_1(object sender, RoutedEventArgs e)
        {
            // While a check runs, Next acts as Cancel. It disables itself and asks the worker to
            // stop. DoWork notices only between files, and because it returns without setting
            // e.Cancel, the run completes like a normal one and shows the tasks finished so far.
            if (this.guideState == GuideState.WaitingForResult)
            {
                if (this.backgroundWorker.IsBusy)
                {
                    GoDown.IsEnabled = false;
                    transitioning.Content = shellResourceDictionary["Cancel"]+"...";
                    this.backgroundWorker.CancelAsync();
                }
                return;
            }
            // Example: from DragingFile 4 the shift gives SelectingChecker 8; from ViewingResult
            // 64 it gives OOB1 128.
            this.guideState = (GuideState)((uint)this.guideState << 1);
            switch (this.guideState)
            {

                case GuideState.DragingFile:
                    this.UI_DraggingFile();
                    break;
                case GuideState.SelectingChecker:
                    this.UI_SelectChecker();
                    break;
                case GuideState.SelectingStandardFormat:
                    this.UI_TaskSettings();
                    break;
                case GuideState.WaitingForResult:
                    this.GoDown.Content = shellResourceDictionary["cancel"];
                    GoUp.Visibility = Visibility.Hidden;
                    transitioning.Content = shellResourceDictionary["PleaseWait"] ;
                    // A fresh worker with fresh handlers is created for each run. Drops are
                    // already disabled on the pages that lead here, so filePaths does not change
                    // while the worker reads it.
                    this.backgroundWorker = new BackgroundWorker();
                    this.backgroundWorker.WorkerSupportsCancellation = true;
                    this.backgroundWorker.WorkerReportsProgress = true;
                    this.backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                    this.backgroundWorker.RunWorkerCompleted +=
                        new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                    this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
                    backgroundWorker.RunWorkerAsync();
                    (Resources["SuperBusy"] as Storyboard).Begin();
                    break;
                case GuideState.ViewingResult:
                    this.GoDown.Content = shellResourceDictionary["restart"];
                    break;
                case GuideState.OOB1:
                    // Restarting opens a new window through Create and closes this one, rather
                    // than resetting the queue and the controls.
                    MainWindow.Create().Show();
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Replaced on each run; the handlers reach the current instance through this field.
        /// </summary>
        BackgroundWorker backgroundWorker;

        /// <summary>
        /// UserState carries the index of the file about to be processed. With four files and index
        /// 1, the text is "25%" followed by the second path. The first file therefore shows 0%, and
        /// 100% is never reached.
        /// </summary>
        void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!backgroundWorker.CancellationPending)
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    transitioning.Content = 
                        string.Format("{0}% {1}", 100 * (int)e.UserState / filePaths.Count,filePaths[(int)e.UserState]);
                }));
        }

        /// <summary>
        /// Merge is called on each task's snapshot here, and again in the dispatched block that
        /// builds the list sources.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                List<Core.Task> TaskResult = e.Result as List<Core.Task>;
                foreach (Core.Task t in TaskResult)
                {
                    t.GetEssayExceptionCollectionSnapShot().Merge();
                }
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.Error == null)
                {
                    List<Core.Task> TaskResult = e.Result as List<Core.Task>;
                    (this.Resources["SuperBusy"] as Storyboard).Stop();
                    foreach (Core.Task t in TaskResult)
                    {
                        // One tab per task, in queue order: the header comes from the task's
                        // identifier, and the list comes from the merged exception snapshot.
                        results.Items.Add(new TabItem()
                        {
                            Header = t.UserFriendlyIndentifer,
                            Content = new ListBox() { ItemsSource = t.GetEssayExceptionCollectionSnapShot().Merge() }
                        });
                        // The task is disposed as soon as its tab has been built.
                        t.Dispose();
                    }
                    UI_ShowResult();
                    // The state is set after the results are shown, so Next then reaches OOB1 and
                    // restarts the wizard.
                    guideState = GuideState.ViewingResult;
                    // Opens on the first file's tab.
                    results.SelectedIndex = 0;
                }
                else
                {
                    // The wizard goes back to the template page, where Start runs the check again
                    // and Back leads to the checkers.
                    (this.Resources["SuperBusy"] as Storyboard).Stop();
                    guideState = GuideState.SelectingStandardFormat;
                    GoDown.Content = shellResourceDictionary["StartChecking"];
                    GoDown.IsEnabled = true;
                    GoUp.Visibility = Visibility.Visible;
                    MessageBox.Show("Error executing. Debug your checker separately.");
                    // After the message box is closed, a debugger is offered for the failing
                    // checker.
                    Debugger.Launch();
                }
            }));
        }

        /// <summary>
        /// Runs on the worker thread and processes the queued files in order, one at a time.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Task> result = new List<Task>();
            // Assigned before the loop, so a return on cancellation still delivers the tasks
            // completed so far.
            e.Result = result;
            //必须要为非UI线程（同构空间中的线程）
            foreach (string str in filePaths)
            {
                // Duplicates are kept out of the queue, so IndexOf equals the loop position.
                backgroundWorker.ReportProgress(0,filePaths.IndexOf(str));
                // Cancellation is checked once per file, after the progress report and before the
                // next task is built.
                if (backgroundWorker.CancellationPending) return;
                Task task=new Task();
                task.FilePath = str;
                task.taskType = "nkub";
                // The template path and the checker selection belong to UI controls, so they are
                // read on the UI thread. Invoke blocks until they are copied into the task, so
                // Initialize sees a fully configured task.
                Dispatcher.Invoke(new Action(() =>
                { 
                    task.taskSetting.StandardFormatDocumentPath =this.standardFormatPath.Text ;  
                    foreach (var checker in CheckerSelector.SelectedItems)
                    {
                            // The selected items come from the LoadedComponents source bound in
                            // the constructor, so each one is a component of type Checker.
                            task.AddAChecker((checker as CheckerComponent).Checker);
                    }
                }));
                // Initialize must come before Run; the task is added to the result only after it
                // has finished running.
                task.Initialize();
                task.Run();
                result.Add(task);
            }
        }

        #endregion

        private void GoUp_Click_1(object sender, RoutedEventArgs e)
        {
            // Example: SelectingStandardFormat 16 >> 1 gives SelectingChecker 8. Back is hidden
            // while a check runs and on the results page, so only the three cases below are
            // reached from the visible button.
            this.guideState = (GuideState)((uint)this.guideState >> 1);
            switch (this.guideState)
            {
                case GuideState.SelectingChecker:
                    this.UI_SelectChecker();
                    break;
                case GuideState.DragingFile:
                    this.UI_DraggingFile();
                    break;
                case GuideState.Overview:
                    UI_Overview();
                    break;
            }
        }

        /// <summary>
        /// Opens the appearance flyout, except while results are being viewed.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            //只有在非查看结果界面时 可用
            if (this.guideState != GuideState.ViewingResult)
                Flyouts[0].IsOpen = true;
        }

        /// <summary>
        /// The accent starts at the first default accent, and ThemeRotator counts accent clicks.
        /// </summary>
        MahApps.Metro.Accent currentAccent = MahApps.Metro.ThemeManager.DefaultAccents.ToArray()[0];
        Theme theme = Theme.Light;
        int ThemeRotator = 0;
        private void Tile_Click_1(object sender, RoutedEventArgs e)
        {
            // The pre-increment skips index 0 on the first click, and % 5 cycles through the first
            // five accents: clicks 1 to 5 give indexes 1, 2, 3, 4 and 0.
            this.currentAccent = MahApps.Metro.ThemeManager.DefaultAccents.ToArray()[++ThemeRotator % 5];
            // Both tile handlers pass the accent and the theme, so changing one keeps the other.
            MahApps.Metro.ThemeManager.ChangeTheme(this, this.currentAccent, theme);
        }

        private void Tile_Click_2(object sender, RoutedEventArgs e)
        {
            // Flips between light and dark on each click.
            theme = theme == Theme.Light ? Theme.Dark : Theme.Light;
            MahApps.Metro.ThemeManager.ChangeTheme(this, this.currentAccent, theme);
        }

        private void validateOrPickStandardFile_Click_1(object sender, RoutedEventArgs e)
        {
            // The mode comes from the button's current label; ResetStandardFileValidation and the
            // branches below keep that label set.
            if (validateOrPickStandardFile.Content.ToString() == shellResourceDictionary["SelectingStandardFormatValidate"])
            {
                fileValidation.Visibility = Visibility.Visible;
                // The file check runs on the thread pool, and its outcome is applied on the UI
                // thread.
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    bool result = 
                        zalsaRen.Core.DocumentStructure.DocumentStructure
                        .IsValidOpenXmlFile(GraphicsSetting.Default.StandardFile);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (result)
                        {
                            errMsg.Text = shellResourceDictionary["SelectingStandardFormatValidateSuccess"];
                            // Only a successful validation reveals Start, the Next button on this
                            // page.
                            GoDown.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            errMsg.Text =shellResourceDictionary["SelectingStandardFormatValidateFail"] ;
                            GoDown.Visibility = Visibility.Hidden;
                        }
                        // In both outcomes the button returns to Repick, so the next click opens
                        // the dialog rather than validating the same file again.
                        validateOrPickStandardFile.Content =shellResourceDictionary["SelectingStandardFormatRepick"] ;
                        fileValidation.Visibility = Visibility.Hidden;
                    }));
                });
            }
            else 
            {
                OpenFileDialog ofd = new OpenFileDialog();
                bool? result = ofd.ShowDialog();
                // ShowDialog gives true only when a file was chosen; a cancelled dialog leaves the
                // path, the label and the setting unchanged.
                if (result.Value)
                {
                    validateOrPickStandardFile.Content =
                        shellResourceDictionary["SelectingStandardFormatValidate"];
                    standardFormatPath.Text = ofd.FileName;
                    errMsg.Text = shellResourceDictionary["SelectingStandardFormatValidateFile"];
                    // Stored where the validation branch reads it. The label becomes Validate, so
                    // the next click checks this file.
                    GraphicsSetting.Default.StandardFile = ofd.FileName;
                }
            }
        }

        private void LanguageBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is used directly as an index into SupportedLanguageIDs, so that list
            // must be in the same order as SupportedLanguages, which fills LanguageBox. Nothing in
            // this window is redrawn here.
            Environment.SettingFile.DisplayCulture =
                Environment.SupportedLanguageIDs
                [LanguageBox.SelectedIndex];
        }
    }
}
