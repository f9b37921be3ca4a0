/*
 * Represents one document under check: it opens the file, builds the document structure, runs the
 * added checkers in order and collects the essay exceptions they report. A usual sequence is to
 * set FilePath and call Initialize, which adds the task to TaskPool, opens the file read-only and
 * builds the structure and key element sequence. AddAChecker comes next, then Run or DebugRun,
 * which time each checker and print the merged exceptions. The exception list is shared with
 * checkers and locked on the list itself, while state changes lock concurrentLock. Dispose closes
 * the package that Initialize opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using System.Runtime.CompilerServices;
using System.Threading;
using System.IO;
using zalsaRen.Core.DocumentStructure;


namespace zalsaRen.Core
{
    public class Task : IDisposable //每个Task实例都是一个论文副本
    {
        private DocumentStructure.DocumentStructure _documentStructure;

        /// <summary>
        /// If Initialize has not set the structure, the first read opens FilePath in a read-only
        /// package of its own, separate from TaskObjectRoot, and builds it as MsOffice2010.
        /// </summary>
        public DocumentStructure.DocumentStructure documentStructure
        {
            get
            {
                if (_documentStructure == null)
                {
                    _documentStructure = DocumentStructure.DocumentStructure.GenerateDocumentStructure(WordprocessingDocument.Open(this.FilePath, false), HostApplications.MsOffice2010);

                }
                return _documentStructure;
            }
            set
            {
                _documentStructure = value;
            }

        }

        /// <summary>
        /// The file name without its directory, set by Initialize; null before that.
        /// </summary>
        public string UserFriendlyIndentifer
        {
            get
            {
                return this.userFriendlyIdentifier;
            }
        }
        private string userFriendlyIdentifier;

        private bool Disposed = false;//for implementation of Idisposable interface;

        private EssayExceptionCollection essayExceptionCollection = new EssayExceptionCollection() ;

        public List<EssayException> GetEssayExceptionSnapShot()//return a copy of current EssayExceptions;
        {
            List<EssayException> snapShot = new List<EssayException>();
            // The returned list is new but holds the same EssayException objects; copying under
            // the list's lock keeps a concurrent add from changing the list mid-copy.
            lock (essayExceptionCollection.essayException)
            {
                essayExceptionCollection.essayException.ForEach(o => snapShot.Add(o));
                    
                
            }
            return snapShot;
        }

        /// <summary>
        /// Returns the task's own collection, not a copy; code that reads it while checkers run
        /// should lock its essayException list, as the methods here do.
        /// </summary>
        public EssayExceptionCollection GetEssayExceptionCollectionSnapShot()
        {
            return essayExceptionCollection;
        }

        /// <summary>
        /// Run in the order added; a checker added twice runs twice.
        /// </summary>
        private List<IEssayChecker> Checkers = new List<IEssayChecker> ();
        public TaskState CurrentState { get; set; }
        public string FilePath { get; set; }
        public DocumentFormat.OpenXml.Packaging.WordprocessingDocument TaskObjectRoot { get; set; }
        public string taskType { get; set; }

        internal string relationshipID = "";
        /// <summary>
        /// Guards CurrentState changes in Initialize, DebugRun and Kill; the exception list has its
        /// own lock.
        /// </summary>
        private object concurrentLock = new object ();
        /// <summary>
        /// One per task, so each task has its own standard document and format cache.
        /// </summary>
        public TaskSettings taskSetting = new TaskSettings ();

  
        public Task()
        {
            this.CurrentState = TaskState.Uninitialized;
        }

        /// <summary>
        /// Unlike DebugRun, this leaves CurrentState unchanged and prints nothing per checker when
        /// none was added.
        /// </summary>
        public void Run(TaskRunMode runMode = TaskRunMode.Shell)
        {

            TimingClass runTime = new TimingClass();
            DebugDisplaySystem debugInformation = new DebugDisplaySystem();

            foreach (var checker in this.Checkers)
            {
                Console.WriteLine("Performance Information");
                debugInformation.Title = checker.GetType().Name;
                runTime.StartTimer();
                checker.Run(this);
                runTime.StopTimer();
                // GC.CollectionCount gives totals since the process started, so these counts grow
                // from one checker to the next rather than being per checker.
                debugInformation.OutPut = "Pure CPU Time(Thread 0):" + runTime.Duration + "         GCTimesG0/G1/G2:" +
                    GC.CollectionCount(0) + "/" + GC.CollectionCount(1) + "/" + GC.CollectionCount(2);
                debugInformation.DisplayToConsole();
            }

            
            Console.WriteLine("Press Any Key To Show Exceptions".PadLeft(24, '*').PadRight(24, '*'));
            // Only Console mode waits for keys and numbers the exceptions.
            if (runMode == TaskRunMode.Console)
                Console.ReadKey();
            int i = 0;

            foreach (var ee in essayExceptionCollection.Merge())
            {
                if (runMode == TaskRunMode.Console)
                {
                    Console.WriteLine(++i);
                }

                // In Console mode a pause follows the 30th, 60th and every further 30th exception.
                if (i % 30 == 0)
                {
                    Console.WriteLine("Press Any Key To Show More Exceptions".PadLeft(24, '*').PadRight(24, '*'));
                    if (runMode == TaskRunMode.Console)
                        Console.ReadKey();
                }
                if (runMode == TaskRunMode.Console)
                {
                    debugInformation = new DebugDisplaySystem();
                    debugInformation.Title = "Exception";
                    // A null faultyElement throws here.
                    debugInformation.OutPut = ee.Description + "@" + ee.faultyElement.InnerText + "TYPE:" + ee.exceptionType;
                    debugInformation.DisplayToConsole();

                }
            }
            

        }

        [Obsolete]//use distributed server to notify developer instead.
        public void DebugRun()
        {
            // Starts the bug-check helper from a fixed path unless a process of that name is
            // already running.
            if (!System.Diagnostics.Process.GetProcesses().Any( o => o.ProcessName == "obraVex"))
                System.Diagnostics.Process.Start(@"X:\zalsaRenBugCheck\Bug Check System\obraVex.exe");

            try
            {
                // The calling assembly's references, plus the caller itself, are checked against
                // the developer registry; an unregistered zalsaRen assembly stops the run before
                // any checker starts.
                var referencedAssemblies = System.Reflection.Assembly.GetCallingAssembly().GetReferencedAssemblies().ToList();
                referencedAssemblies.Add(System.Reflection.Assembly.GetCallingAssembly().GetName());
                var knownDevelopers = ApplicationExceptionReportingRecordingRedistributing.DeveloperInformation.GetAllDeveloperAssemblyPair();
                foreach (var referencedAssembly in referencedAssemblies)
                {
                    // Only assemblies whose simple name starts with "zalsaren" must be
                    // registered. Any failure in this check is swallowed and the run continues.
                    if (!referencedAssembly.FullName.Split(',')[0].ToLowerInvariant().StartsWith("zalsaren"))
                        continue;
                    var registeredPairs = from assembly in knownDevelopers
                            where assembly.assemblyName.ToLowerInvariant() == referencedAssembly.FullName.Split(',')[0].ToLowerInvariant()
                            select assembly;
                    if (registeredPairs.Count() == 0)
                    {
                        Console.WriteLine("dll:" + referencedAssembly.FullName + "是未注册的dll，你需要先使用小助手注册该dll");
                        return;
                    }
                }
            }
            catch
            {
            }
            DebugDisplaySystem debugInformation = new DebugDisplaySystem { Title = "FilePath", OutPut = this.FilePath };
            TimingClass runTime = new TimingClass();
            debugInformation.DisplayToConsole();

            // Thrown only after the file path banner has been printed.
            if (this.Checkers.Count == 0)
            {
                throw new InvalidOperationException("You must first invoke the 'AddAChecker(IEssayChecker essayChecker)' member method. No checker found'");
            }

            lock (concurrentLock)
            {
                // Nothing later in this method changes CurrentState, so it stays Running
                // afterwards.
                this.CurrentState = TaskState.Running;
            }


            try
            {
                foreach (var checker in this.Checkers)
                {
                    Console.WriteLine("Performance Information");
                    debugInformation = new DebugDisplaySystem { Title = checker.GetType().Name };
                    runTime.StartTimer();

                    checker.Run(this);
                    runTime.StopTimer();
                    debugInformation.OutPut = "Pure CPU Time(Thread 0):" + runTime.Duration + "         GCTimesG0/G1/G2:" +
                        GC.CollectionCount(0) + "/" + GC.CollectionCount(1) + "/" + GC.CollectionCount(2);
                    debugInformation.DisplayToConsole();
                }


            }



            catch (Exception ex)
            {
                // Types are compared exactly: a DirectoryNotFoundException, though derived from
                // IOException, is not rethrown here but is reported below.
                if (ex.GetType() == typeof(FileNotFoundException))
                {
                    throw ex;
                }
                else if (ex.GetType() == typeof(IOException))
                {
                    throw ex;
                }
                else if (ex.GetType() == typeof(ApplicationException))
                {
                    throw ex;
                }
                //if not those kind of Exceptions, report them:

                ApplicationExceptionReportingRecordingRedistributing.zalsaRenException report = new ApplicationExceptionReportingRecordingRedistributing.zalsaRenException(ex, 0, this.FilePath);
                // ex.Source is taken as the assembly name that identifies the developer, and the
                // resulting ID is used for both Distribute and Notify.
                string DeveloperName = ApplicationExceptionReportingRecordingRedistributing.DeveloperInformation.GetDeveloperNameByAssemblyName(ex.Source);
                report.DistributionID = ApplicationExceptionReportingRecordingRedistributing.DeveloperInformation.GetIDByDeveloperName(DeveloperName);

                report.TestFilePath = this.FilePath;

                //This info is key to distribute to correct developers;
                var referencedAssemblies = System.Reflection.Assembly.GetCallingAssembly().GetReferencedAssemblies().ToList();
                referencedAssemblies.Add(System.Reflection.Assembly.GetCallingAssembly().GetName());
                // An exception from an assembly the caller does not reference, or with no source,
                // is reported without a version.
                var sourceAssembly = referencedAssemblies.FirstOrDefault(o => string.Equals(o.Name, ex.Source, StringComparison.OrdinalIgnoreCase));


                string version = sourceAssembly == null ? null : sourceAssembly.Version.ToString();
                report.AssemblyVersion = version;
                report.Distribute(report.DistributionID);
                report.Notify(report.DistributionID); 

                // Every exception is rethrown after reporting, so a checker failure still ends the
                // run.
                throw ex;
            }

            Console.WriteLine("Press Any Key To Show Exceptions".PadLeft(24, '*').PadRight(24, '*'));
            // Waits for a key unconditionally, so this method needs an interactive console.
            Console.ReadKey();
            int i = 0;

            foreach (var ee in essayExceptionCollection.Merge())
            {
                Console.WriteLine(++i);
                if (i % 30 == 0)
                {
                    Console.WriteLine("Press Any Key To Show More Exceptions".PadLeft(24, '*').PadRight(24, '*'));
                    
                    Console.ReadKey();
                }
  
                debugInformation = new DebugDisplaySystem();
                debugInformation.Title = "Exception";
                debugInformation.OutPut = ee.Description + "@" + ee.faultyElement.InnerText + "TYPE:" + ee.exceptionType;
                debugInformation.DisplayToConsole();



            }

            int j = 0;
            // Prints an outline of the paragraphs in LviParagraph[0]. j indexes TitleLevelMetaList
            // in step with them, so that list must follow the same order and be at least as long.
            foreach (var para in documentStructure.LviParagraph[0])
            {
                // i carries on from the exception count, so pauses keep the 30-line rhythm across
                // both listings; empty paragraphs are skipped below but still advance i and j.
                if (i % 30 == 0)
                {
                    Console.WriteLine("Press Any Key To Show More Exceptions".PadLeft(24, '*').PadRight(24, '*'));
                    Console.ReadKey();
                }
                if (para.InnerText != "")
                {
                    #region Generate para Title;
                    StringBuilder Indent = new StringBuilder();
                    Int32 titleLevel = documentStructure.TitleLevelMetaList[j];
                    // Four spaces per level beyond the first: level 3 gives eight spaces.
                    for (Int32 k = 0; k < titleLevel - 1; k++)
                    {
                        Indent.Append("    ");
                    }

                    bool IsBulletParagraph = false;
                    // IsBulletParagraph tells whether the paragraph carries numbering; when it
                    // does, the numbering text returned here goes before the paragraph text.
                    String title = documentStructure.GetParagraphNumbering(para, out IsBulletParagraph);

                    // Text longer than 20 characters is cut to its first 20; shorter text is used
                    // whole.
                    if (para.InnerText.Length >= 20)
                        if (IsBulletParagraph)
                            title = Indent.ToString() + title + para.InnerText.Substring(0, 20);
                        else
                            title = Indent.ToString() + para.InnerText.Substring(0, 20);
                    else
                        if (IsBulletParagraph)
                        title = Indent.ToString() + title + para.InnerText;
                    else
                        title = Indent.ToString() + para.InnerText;
                    #endregion
                    // (AUTO) marks numbered paragraphs and (MANUAL) marks the rest.
                    if (IsBulletParagraph)
                    { Console.WriteLine(title + "(AUTO)"); }
                    else { Console.WriteLine(title+"(MANUAL)"); }


                }
                j++;
                i++;
            }


        }

        /// <summary>
        /// Reads FilePath, so FilePath must be set first.
        /// </summary>
        public void Initialize()
        {
            lock (concurrentLock)
            {
                // The task joins the pool before the file is opened; if opening fails, it stays in
                // the pool as Uninitialized.
                TaskPool.TasksInPool.Add(this);
                FileInfo fiDocumentPath = new FileInfo(FilePath);
                userFriendlyIdentifier = fiDocumentPath.Name;

                TaskObjectRoot = WordprocessingDocument.Open(FilePath, false);
                //tree preparation:

                this.documentStructure = DocumentStructure.DocumentStructure.GenerateDocumentStructure(TaskObjectRoot, HostApplications.MsOffice2010);
                // Ordered after documentStructure is assigned, because the sequence is built from
                // this task and stored on that structure.
                this.documentStructure.documentElementSequence = zalsaRen.Core.DocumentStructure.DocumentKeyElementSequence.GenerateDocumentElementSequence(this);

                this.CurrentState = TaskState.Ready;
            }

        }

        //Concept:EssayException type implies the abnormity type in a single document;

        public void AddEssayExceptionToEssayExceptionCollection(EssayException ee)
        {
            // Takes the same list lock as the snapshot and retrieval methods, so concurrent adds
            // don't interleave with them.
            lock (essayExceptionCollection.essayException)
            {
                   
                essayExceptionCollection.essayException.Add(ee);

            }
        }

        /// <summary>
        /// Indexes follow insertion order; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public EssayException RetrieveEssayExceptionFromEssayExceptionCollection(Int32 index)
        {
            
            EssayException essayMistake;
                lock (essayExceptionCollection.essayException)
                {
                
                    essayMistake = essayExceptionCollection.essayException[index];
                }
            return essayMistake;
        }


        /// <summary>
        /// Neither locked nor checked for duplicates.
        /// </summary>
        public void AddAChecker(IEssayChecker essayChecker)
        {
            this.Checkers.Add(essayChecker);
        }

        /// <summary>
        /// Only sets CurrentState; Run and DebugRun never read it, so a checker already running
        /// goes on unless it checks the state itself.
        /// </summary>
        public void Kill()
        {
            lock (this.concurrentLock)
            {
                this.CurrentState = TaskState.Aborted;
            }
        }

        //implements IDisposable:
        public void Dispose()
        {
            // false selects the branch that closes TaskObjectRoot.
            Dispose(false);
            GC.SuppressFinalize(this);//the finalizer need not run once Dispose has been called manually.
        }

        /// <summary>
        /// Only the false branch does any work: the finalizer's call with true releases nothing,
        /// and Disposed makes a second Dispose a no-op.
        /// </summary>
        private void Dispose(Boolean FinalizerCalling)//FinalizerCalling为false则由可直接被开发者调用的Dispose方法调用；
        {
            
            
            if (!FinalizerCalling)//when called by Dispose()
            {
 
                if (!Disposed)//if not yet disposed, release all resources;
                {
                    Disposed = true;
                    // Initialize may never have opened the document.
                    if (this.TaskObjectRoot != null)
                        this.TaskObjectRoot.Dispose();

                }
              
                
                

            }
        }
        
        ~Task()
        {
            Dispose(true);//this time Dispose will not release managed object,
                          //which will be collected by GC Thread automatically;
        }


    }
}
