/*
 * Holds a list of zalsaRenException records in one static field and stores it as XML in a per-user
 * file under a fixed folder on drive X, with the username appended to the file name. Loading and
 * saving both stop when the user's engage marker file exists, and saving also refuses while
 * another process named zalsaRenBugCheckSystem runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

namespace zalsaRen.ApplicationExceptionReportingRecordingRedistributing
{
    public static class BugCollection
    {
        /// <summary>
        /// LoadBugCollection replaces this whole list, and SaveBugCollection writes it out as it
        /// stands.
        /// </summary>
        public static List<zalsaRenException> bugCollection = new List<zalsaRenException>();
        #region Persistence
        //Things related to save, load and initialization of the bug collection.
        public static void InitializeBugCollectionIfNotPresent(string username)
        {
            // Writing the list when the file is missing gives a later load XML to read, because
            // Deserialize throws on an empty file created by OpenOrCreate.
            if (!File.Exists(@"x:\zalsarenbugcheck\bug check system\bugcollection" + username + ".xml"))
                SaveBugCollection(username);
        }

        public static bool LoadBugCollection(string username)
        {
            try
            {
                // When the user's engage marker is present, the file is not read, the in-memory
                // list is kept, and false is returned.
                if(File.Exists(@"X:\zalsaRenBugCheck\Bug Check System\engage" + username)) { return false;}
            }
            catch
            {
                if(File.Exists(@"X:\zalsaRenBugCheck\Bug Check System\engage" + username)) { throw new InvalidOperationException(@"The zalsaRen Bug Check System is turned on by " + username + " - no import supported"); }
            }
            using (var fileStream = File.Open(@"X:\zalsaRenBugCheck\Bug Check System\BugCollection" + username + ".xml", FileMode.OpenOrCreate))
            {
                var serializer = new XmlSerializer(typeof(List<zalsaRenException>));
                bugCollection = (List<zalsaRenException>)serializer.Deserialize(fileStream);
            }
            return true;
        }

        public static void SaveBugCollection(string username)
        { 
            Process frontProcess = null;
            try
            {
                // First() throws InvalidOperationException when no other process has this name
                // (the Bug Check System saves its own edits), and that exception lands in the
                // catch below.
                frontProcess = Process.GetProcessesByName("zalsaRenBugCheckSystem").First(p => p.Id != Environment.ProcessId);
            }
            catch
            {
                if (File.Exists(@"X:\zalsaRenBugCheck\Bug Check System\engage" + username)) { throw new InvalidOperationException(@"The zalsaRen Bug Check System is turned on by " + username + " - no import supported"); }
            }
            // A running Bug Check System holds the collection, so nothing is written over it.
            if (frontProcess != null)
                throw new InvalidOperationException(@"The zalsaRen Bug Check System is turned on by " + username + " - no import supported");
            using (var fileStream = File.Open(@"X:\zalsaRenBugCheck\Bug Check System\BugCollection" + username + ".xml", FileMode.OpenOrCreate))
            {
                var serializer = new XmlSerializer(typeof(List<zalsaRenException>));
                serializer.Serialize(fileStream, bugCollection);
                // OpenOrCreate does not truncate, so cutting the file at the written length drops
                // leftover bytes when the new XML is shorter than the old file.
                fileStream.SetLength(fileStream.Position);
            }
        }
        #endregion
    }
}
