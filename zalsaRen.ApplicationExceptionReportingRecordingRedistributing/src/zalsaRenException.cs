/*
 * Captures an exception's stack trace, type, message and source file into a serializable record,
 * then routes it to a team member. The constructor fills every field from the exception and a test
 * file path. The public read/write properties are what XmlSerializer writes and reads. Distribute
 * stores the record in that member's bug collection, or in a per-member XML file when the
 * collection can't be loaded, and copies the test file into a shared testFiles folder. Notify then
 * opens a prefilled mail, and OpenSourceFiles and OpenTestFile hand paths to the shell.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.IO;
using System.Xml.Serialization;

namespace zalsaRen.ApplicationExceptionReportingRecordingRedistributing
{
  /// <summary>
  /// zalsaRenException records the details of a System.Exception, and uses a regular expression string to compute the filepath of the source
  /// of the exception, in addition zalsaRenException provides utility methods.
  /// </summary>
  public sealed class zalsaRenException : IComparable<zalsaRenException>, IComparable
  {


    private string _sourceFilePath;
    private string _message;
    private string _exceptionTypeName;
    private int _locationInLine;
    private string _status;
    private string _testFilePath;
    private string _distributionID;
    private string _assemblyVersion;
    private static Regex fileWalker = new Regex(@"in (\w:[\\\w\. ]+.cs)");
    public zalsaRenException(Exception ex, int distributionID, string filepath)
    {
      this.StackTrace = ex.StackTrace;
      // Year and month are joined without zero padding, so a one-digit month gives a shorter
      // string than a two-digit one.
      this.YearPlusMonth = DateTime.Now.Year.ToString()+DateTime.Now.Month.ToString();
      this.Status = "resources\\pending.png";
      // A stack trace without a source path, or none at all, leaves SourceFilePath null.
      MatchCollection matches = fileWalker.Matches(StackTrace ?? "");
      
      // Only the first match is kept, which is the frame nearest the throw that has a source path.
      SourceFilePath = matches.Count == 0 ? null : matches[0].Groups[1].Value;
     
      TestFilePath = filepath;
      DistributionID = distributionID.ToString();
      ExceptionTypeName = ex.GetType().Name;
      Message = ex.Message;

    }
    /// <summary>
    /// XmlSerializer creates instances through this constructor when Distribute reads a saved list
    /// back.
    /// </summary>
    public zalsaRenException()
    {
    }
    public string SourceFilePath
    {
      get { return _sourceFilePath; }
      set { _sourceFilePath = value; }
    }
    public string Message
    {
      get { return _message; }
      set { _message = value; }
    }
    public string ExceptionTypeName
    {
      get { return _exceptionTypeName; }
      set { _exceptionTypeName = value; }
    }
    /// <summary>
    /// The constructor never assigns this, so it stays 0 unless set.
    /// </summary>
    public int LocationInLine
    {
      get { return _locationInLine; }
      set { _locationInLine = value; }
    }
    public string Status
    {
      get { return _status; }
      set { _status = value; }
    }
    public string TestFilePath
    {
      get { return _testFilePath; }
      set { _testFilePath = value; }

    }
    public string DistributionID
    {
      get { return _distributionID; }
      set { _distributionID = value; }
    }
    public string AssemblyVersion
    {
      get { return _assemblyVersion; }
      set { _assemblyVersion = value; }
    }
    public override bool Equals(object obj)
    {
      // Equality is by reference, so two records with identical fields are not equal.
      if(obj==this)
        return true;
      else
        return false;
    }
    public static void FireException()
    { throw new ApplicationException("This is a test exception");
    }

    public void OpenSourceFiles()
    { MatchCollection matches = fileWalker.Matches(StackTrace);
      // Every match is opened, so a file that appears in several frames opens once per frame.
      foreach (Match m in matches)
      {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(m.Groups[1].Value) { UseShellExecute = true });
      }
    }
    public void OpenTestFile()
    {
      // After Distribute, this holds the testFiles-relative path rather than the path given to the
      // constructor.
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(TestFilePath) { UseShellExecute = true });
    }
    public void Distribute(string toMemberID)
    {
      // The collection is created if absent before loading, and the load result picks which of the
      // two storage branches below runs.
      BugCollection.InitializeBugCollectionIfNotPresent(DeveloperInformation.GetDeveloperNameByID(toMemberID));
      bool success = BugCollection.LoadBugCollection(DeveloperInformation.GetDeveloperNameByID(toMemberID));
      if (success)
      {
        // bugCollection is shared static state filled by the load above, so this add must come
        // after LoadBugCollection and before SaveBugCollection.
        BugCollection.bugCollection.Add(this);
        // Takes the text after the last backslash, so C:\tests\t1.cs gives t1.cs. With no
        // backslash, LastIndexOf returns -1 and the whole string is kept.
        string filename = this.TestFilePath.Substring(this.TestFilePath.LastIndexOf("\\") + 1, this.TestFilePath.Length-this.TestFilePath.LastIndexOf("\\") - 1);
        // A name clash with an existing copy adds the prefix once, so t1.cs becomes (NEW)t1.cs.
        if (File.Exists(@"x:\zalsarenbugcheck\bug check system\testFiles\" + filename))
        { filename = "(NEW)" + filename;}

        try { File.Copy(this.TestFilePath, @"x:\zalsarenbugcheck\bug check system\testFiles\" + filename); }
        catch { }
        // The record names the copy, under the name it was copied to.
        this.TestFilePath = "testFiles\\" + filename;
        BugCollection.SaveBugCollection(DeveloperInformation.GetDeveloperNameByID(toMemberID));

      }
      else
      {
        List<zalsaRenException> addlBugs = new List<zalsaRenException>();
        addlBugs.Add(this);
        string filename = this.TestFilePath.Substring(this.TestFilePath.LastIndexOf("\\") + 1, this.TestFilePath.Length - this.TestFilePath.LastIndexOf("\\") - 1);
        // The source location is kept here because TestFilePath is rewritten before serialization,
        // while the copy at the end still needs it.
        string originalTestFilePath = this.TestFilePath;
        if (File.Exists(@"x:\zalsarenbugcheck\bug check system\testFiles\" + filename))
        { filename = "(NEW)" + filename; }
        this.TestFilePath = "testFiles\\" + filename;
        // Existing records are read and appended after this one. On a new or unreadable file
        // Deserialize throws, and the empty catch leaves addlBugs holding only this record.
        using (Stream stream = File.Open(@"x:\zalsarenbugcheck\bug check system\AdditionalBugFrom" + toMemberID + "To" + toMemberID + ".xml", FileMode.OpenOrCreate))
        {
          List<zalsaRenException> additionalBugCollection = new List<zalsaRenException>();
          try
          {
            XmlSerializer serializer = new XmlSerializer(typeof(List<zalsaRenException>));
            additionalBugCollection = (List<zalsaRenException>)serializer.Deserialize(stream);
            addlBugs.AddRange(additionalBugCollection);
          }
          catch { }
        }
        // The file is reopened to write the combined list back, with this record first.
        using (Stream stream = File.Open(@"x:\zalsarenbugcheck\bug check system\AdditionalBugFrom" + toMemberID + "To" + toMemberID + ".xml", FileMode.OpenOrCreate))
        {
          XmlSerializer serializer = new XmlSerializer(typeof(List<zalsaRenException>));
          serializer.Serialize(stream, addlBugs);
        }

        try { File.Copy(originalTestFilePath, @"x:\zalsarenbugcheck\bug check system\testFiles\" + filename); }
        catch { }
      }





    }

    public void Notify(string toMemberID)
    {
      string emailAddress = DeveloperInformation.GetDeveloperEmailByID(toMemberID);
      
      // Fields are joined with %0a, an encoded line feed, into a mailto URI, and the shell hands
      // it to the default mail client with the body prefilled.
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto:" + emailAddress + "?subject=zalsaRen Runtime Exception Notification&body=" + 
        "ExceptionTypeName:" + EscapeForMail(ExceptionTypeName) + "%0a" +
        "SourceFileLocation:" + EscapeForMail(SourceFilePath) + "%0a" +
        "TestFilePath:" + EscapeForMail(@"x:\zalsarenbugcheck\bug check system\"+TestFilePath) + "%0a" +
        "StackTrace:" + EscapeForMail(StackTrace) + "%0a" +
      "Message" + EscapeForMail(Message)) { UseShellExecute = true });
      
      
      
    }

    private static string EscapeForMail(string value)
    {
      // Percent-encoding keeps spaces, ampersands and line breaks in a stack trace from ending the
      // query or splitting a field. Null becomes empty.
      return value == null ? string.Empty : Uri.EscapeDataString(value);
    }

    #region IComparable<zalsaRenException> Members

    public int CompareTo(zalsaRenException other)
    {
      return -1;
    }


    #endregion

    #region IComparable Members

    public int CompareTo(object obj)
    { return -1; 
    }

    #endregion

    /// <summary>
    /// The YearPlusMonth is a property used to store the year and month in which the exception was recorded.
    /// </summary>
    public string YearPlusMonth
    {
      get { return _yearPlusMonth; }
      set { _yearPlusMonth = value; }
    }
    /// <summary>
    /// Getter and Setter for StackTrace.
    /// </summary>
    public string StackTrace
    {
      get { return _stackTrace; }
      set { _stackTrace = value; }
    }
    private string _yearPlusMonth;
    private string _stackTrace;
  }
}
