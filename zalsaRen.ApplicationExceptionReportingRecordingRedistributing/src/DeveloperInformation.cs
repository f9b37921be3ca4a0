/*
 * Maps the current user's login name to one of the four developer names in users, and converts
 * between those names, string IDs and email addresses, with "0" standing for "Unknown". A separate
 * XML file on drive X holds an array of assembly-to-author pairs that can be read whole, searched
 * by assembly name or overwritten.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace zalsaRen.ApplicationExceptionReportingRecordingRedistributing
{
    public class Assembly_Author_Pair
    {
        public string assemblyName;
        public string authorName;
    }
    
    public static class DeveloperInformation
    {
        /// <summary>
        /// The order sets the IDs: index i has ID i+1, and the name-by-ID and email-by-ID lookups
        /// below must follow the same order.
        /// </summary>
        public static string[] users = new string[] { @"Alex Turner", @"Sam Rivera", @"Jordan Lee", @"Casey Morgan" };
        
        public static string GetUserNameFromAllHints()
        {
            // Spaces are dropped and letters are lowercased, so "Night Owl" becomes "nightowl" and
            // the hints match regardless of case or spacing.
            String user = Environment.UserName.Replace(" ", "").ToLowerInvariant();

            // The branches are tried in order and the first hint found wins, so a login that
            // contains both "jl" and "srv" resolves by the "jl" test.
            if (user.Contains(@"nightowl") || user.Contains(@"aturner") || user.Contains(@"atn"))
                return @"Alex Turner";
            else if (user.Contains(@"jl"))
                return @"Jordan Lee";
            else if (user.Contains(@"stormrider") || user.Contains(@"cmn"))
                return @"Casey Morgan";
            else if (user.Contains(@"samriv") || user.Contains(@"rivera") || user.Contains(@"srv"))
                return @"Sam Rivera";
            else
                return "Unknown";
        }
        
        public static string[] GetAllDynamicLinkLibraries()
        {
            // Returns full paths of the .dll files in the working directory only, not in its
            // subfolders.
            return Directory.GetFiles(Directory.GetCurrentDirectory(), "*.dll");
        }
        
        public static string GetDeveloperEmailByName(string developerName)
        {
            // "Unknown" is not in users; it takes the ID "0" entry.
            return GetDeveloperEmailByID(GetIDByDeveloperName(developerName));
        }
        
        public static string GetDeveloperEmailByID(string distributionID)
        {
            // IDs compare as exact strings, so "01" or " 1" throws like any other unlisted value.
            if (distributionID == "0") return "Unknown";
            else if (distributionID == "1") return "alex.turner@mail.example";
            else if (distributionID == "2") return "sam.rivera@mail.example";
            else if (distributionID == "3") return "jordan.lee@mail.example";
            else if (distributionID == "4") return "casey.morgan@mail.example";
            else throw new ApplicationException("No such ID exists");
        }
        
        public static string GetIDByDeveloperName(string developerName)
        {
            // ++i turns the zero-based index into the ID, so a match at index 2 returns "3"; the
            // name match is exact and case-sensitive.
            for (int i = 0; i < users.Length; i++) if (users[i] == developerName) return (++i).ToString();
            if (developerName == "Unknown") return "0";
            throw new ApplicationException("No Such Developer exists");
        }
        
        public static string GetDeveloperNameByID(string distributionID)
        {
            if (distributionID == "0") return "Unknown";
            else if (distributionID == "1") return @"Alex Turner";
            else if (distributionID == "2") return @"Sam Rivera";
            else if (distributionID == "3") return @"Jordan Lee";
            else if (distributionID == "4") return @"Casey Morgan";
            else throw new ApplicationException("No such developer exists");
        }
        
        public static string GetDeveloperNameByAssemblyName(string assemblyName)
        {
            // FileMode.Open throws if the mapping file is missing, and the whole array is read on
            // every call.
            using (var stream = File.Open(@"X:\zalsaRen.Core\Latest Release\assemblyName-authormapper.xml", FileMode.Open))
            {
                var serializer = new XmlSerializer(typeof(Assembly_Author_Pair[]));
                var resultsQuery = (Assembly_Author_Pair[])serializer.Deserialize(stream);
                // Assembly names compare case-insensitively, and only the first match is returned.
                // An assembly with no entry, or no name, belongs to "Unknown".
                return resultsQuery.Where(aap => string.Equals(aap.assemblyName, assemblyName, StringComparison.OrdinalIgnoreCase)).Select(aap => aap.authorName).FirstOrDefault() ?? "Unknown";
            }
        }
        
        public static void SaveDeveloperAssemblyPair(Assembly_Author_Pair[] info)
        {
            using (var stream = File.Open(@"X:\zalsaRen.Core\Latest Release\assemblyName-authormapper.xml", FileMode.Open))
            {
                var serializer = new XmlSerializer(typeof(Assembly_Author_Pair[]));
                serializer.Serialize(stream, info);
                // The file is opened without truncation, so the old tail would remain when the new
                // XML is shorter; the stream is therefore cut at the written length.
                stream.SetLength(stream.Position);
            }
        }
        
        public static Assembly_Author_Pair[] GetAllDeveloperAssemblyPair()
        {
            using (var stream = File.Open(@"X:\zalsaRen.Core\Latest Release\assemblyName-authormapper.xml", FileMode.Open))
            {
                var serializer = new XmlSerializer(typeof(Assembly_Author_Pair[]));
                return serializer.Deserialize(stream) as Assembly_Author_Pair[];
            }
        }
    }
}
