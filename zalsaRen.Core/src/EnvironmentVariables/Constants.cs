/*
 * Holds fixed names and paths; the file paths are built from the process's current working
 * directory.
 */
using System.IO;

namespace zalsaRen.Core.EnvironmentVariables
{
    public static class Constants
    {
        public static string zalsaRenCoreStandardFormatDirectory
        {
            get
            {
                // Read on every access, so it follows later changes to the working directory.
                return Directory.GetCurrentDirectory();
            }
        }
        /// <summary>
        /// Fixed once when the class is first used, unlike the property above.
        /// </summary>
        public static string ErrorSignPath =  Directory.GetCurrentDirectory() + "\\error.jpg";
        public static string ExclaimationSignPath = Directory.GetCurrentDirectory() + "\\exclamation.png";

        public static string zalsaRenUri = @"http://www.vendor.example/zalsaRen";

        public static string ExactAttributeLocalName = "exact";
        public static string DocPartLocalName = "documentPart";
        public static string KeyPartLocalName = "keyPart";
    }
}
