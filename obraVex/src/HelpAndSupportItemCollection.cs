using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace obraVex
{
    /// <summary>One help topic: an RTF file and the title shown in the search list.</summary>
    public class HelpAndSupportItem
    {
        public string Title { get; set; }
        public string URI { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }

    /// <summary>
    /// The help topics: the RTF files of the help folder beside the program, each titled by its
    /// file name.
    /// </summary>
    public class HelpAndSupportItemCollection : List<HelpAndSupportItem>
    {
        public static HelpAndSupportItemCollection GetCurrentHelpCollection()
        {
            var collection = new HelpAndSupportItemCollection();
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "help");
            if (Directory.Exists(folder))
                collection.AddRange(Directory.GetFiles(folder, "*.rtf").Select(file => new HelpAndSupportItem { Title = Path.GetFileNameWithoutExtension(file), URI = file }));
            return collection;
        }

        /// <summary>The topics whose title contains the search text, ignoring case.</summary>
        public IEnumerable<HelpAndSupportItem> this[string searchText]
        {
            get { return this.Where(item => item.Title.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0).ToList(); }
        }
    }
}
