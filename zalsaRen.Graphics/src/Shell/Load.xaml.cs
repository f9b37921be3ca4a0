/*
 * Shows a splash window that runs the startup work on a thread-pool thread while a storyboard
 * animates. The work loads the language pack for the display culture and keeps its strings in
 * GraphicsSetting.Default. It then reads the name and ID of every other pack into the Environment
 * arrays. Finally it loads each registered component and records the ones that loaded. Every text
 * change and the final switch to the main window go through Dispatcher.Invoke, because only the UI
 * thread may touch the controls.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Reflection;
using zalsaRen.Core.Platform;
using zalsaRen.Graphics.Globalization;

namespace zalsaRen.Graphics.Shell
{
    /// <summary>
    /// Interaction logic for Load.xaml
    /// </summary>
    public partial class Load : Window
    {
        public Load()
        {
            // Initialize
            this.InitializeComponent();
            // Attach the event
            this.Loaded += Load_Loaded;
        }

        // The Load Event
        private void Load_Loaded(object sender, RoutedEventArgs e)
        {
            // The arcs and the text turn while the language pack and the checkers load.
            (grid1.Resources["rateOfChaos"] as Storyboard).Begin(this);
            // Thread it in order that the UI will not block
            ThreadPool.QueueUserWorkItem((o) =>
            {
                // Check environment language
                var dictSuffix = GraphicsSetting.Default.DisplayCulture.ToUpperInvariant();
                // The packs sit in langpacks beside the executable, whatever the working directory,
                // and the culture name is uppercased.
                var dllLocation = AppContext.BaseDirectory + @"langpacks\zalsaRen.Graphics.Shell." +
                                  dictSuffix + ".dll";
                var defaultDll = Assembly.LoadFile(dllLocation);
                // Picks the first exported type named exactly ShellResourceDictionray. If there is
                // none, the result is null and CreateInstance below throws.
                var defDictType = defaultDll.GetExportedTypes().FirstOrDefault(delegate (Type type)
                {
                    return type.Name == "ShellResourceDictionray";
                });
                var defDictInstance = Activator.CreateInstance(defDictType);
                var resourceDict = new Globalization.ResourceDictionary(defDictInstance);
                // The instance's public fields become the shell's strings, so a key such as
                // startup must match a field name in some letter case.
                resourceDict.Load();
                // Update app config
                GraphicsSetting.Default.ResourceDictionary = resourceDict;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    transitioningContentControl.Content = resourceDict["startup"];
                }));

                // Make some friendly delay
                Thread.Sleep(500); // do some delay

                // Get all language packs
                var files = Directory.GetFiles(AppContext.BaseDirectory + @"langpacks\").Where((filename) =>
                {
                    // Skips the pack already loaded and anything not ending in .dll. For culture
                    // en-us the suffix is EN-US, and Contains compares case-sensitively.
                    return !filename.Contains("Shell." + dictSuffix + ".dll") && filename.EndsWith(".dll");
                }).ToArray();

                // Slot 0 holds the current language, so the arrays are one longer than the number
                // of other packs. A pack that fails below leaves its slot null.
                Environment.SupportedLanguages = new string[files.Count() + 1];
                Environment.SupportedLanguageIDs = new string[files.Count() + 1];
                Environment.SupportedLanguages[0] = resourceDict["currentlanguage"];
                Environment.SupportedLanguageIDs[0] = resourceDict["LanguageID"];

                for (int i = 0; i < files.Count(); i++)
                {
                    try
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // With 4 packs this shows 25, 50, 75 and 100 by integer division.
                            // Invoke is synchronous, so i is read before the loop moves on.
                            transitioningContentControl.Content = String.Format("{0} {1}%", resourceDict["loadingUI"],
                                ((i + 1) * 100 / files.Count()));
                        }));
                        Thread.Sleep(200);
                        var langPackDll = Assembly.LoadFile(files[i]);
                        var langPackDictType = langPackDll.GetExportedTypes().FirstOrDefault(delegate (Type type)
                        {
                            return type.Name == "ShellResourceDictionray";
                        });
                        dynamic langPackDictInstance = Activator.CreateInstance(langPackDictType);
                        // dynamic binds CurrentLanguage and LanguageID at run time. A pack lacking
                        // them throws, and the catch skips that pack.
                        Environment.SupportedLanguages[i + 1] = langPackDictInstance.CurrentLanguage;
                        Environment.SupportedLanguageIDs[i + 1] = langPackDictInstance.LanguageID;
                    }
                    catch
                    {
                        continue;
                    }
                }

                this.Dispatcher.Invoke(new Action(() =>
                    {
                        transitioningContentControl.Content = String.Format(
                            "{0} {1}%", resourceDict["loadingcomponents"],
                            "0");
                    }));
                var registeredComponents = FeatureProbing.GetRegisteredComponents();
                for (int i = 0; i < registeredComponents.Count; i++)
                {
                    try
                    {
                        // A component whose Load throws gets no progress update and no delay.
                        registeredComponents[i].Load(GraphicsSetting.Default.DisplayCulture);
                    }
                    catch
                    {
                        continue;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        transitioningContentControl.Content = String.Format(
                            "{0} {1}%", resourceDict["loadingcomponents"],
                            ((i + 1) * 100 / registeredComponents.Count));
                    }));
                    Thread.Sleep(150);
                }

                // Only components reporting IsLoaded are kept.
                Environment.LoadedComponents =
                    new ComponentCollection(registeredComponents.Where((comp) => comp.IsLoaded));
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Showing the main window before closing the splash keeps a window open. This
                    // matters when the application ends once its last window closes.
                    var mainWindow = MainWindow.Create();
                    mainWindow.Show();
                    this.Close();
                }));
            });
        }
    }
}
