using System.IO;
using System.Xml.Serialization;

namespace zalsaRen.Graphics.Shell
{
    /// <summary>
    /// The Shell's settings. DisplayCulture and StandardFile are kept between runs, in
    /// zalsaRen\GraphicsSetting.xml under the user's application data folder, as soon as they change.
    /// </summary>
    public class GraphicsSetting
    {
        static readonly string SettingPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "zalsaRen", "GraphicsSetting.xml");

        public static GraphicsSetting Default { get; } = Load();

        private string displayCulture = "CN";
        private string standardFile = Path.Combine(System.AppContext.BaseDirectory, "standardFormat.docx");

        /// <summary>The language pack to load at start, e.g. CN or EN.</summary>
        public string DisplayCulture
        {
            get { return displayCulture; }
            set { displayCulture = value; Save(); }
        }

        /// <summary>The standard-format template; the one shipped beside the Shell until another is picked.</summary>
        public string StandardFile
        {
            get { return standardFile; }
            set { standardFile = value; Save(); }
        }

        /// <summary>The strings of the loaded language pack.</summary>
        [XmlIgnore]
        public Globalization.ResourceDictionary ResourceDictionary { get; set; }

        static GraphicsSetting Load()
        {
            try
            {
                using (var stream = File.OpenRead(SettingPath))
                    return (GraphicsSetting)new XmlSerializer(typeof(GraphicsSetting)).Deserialize(stream);
            }
            catch
            {
                return new GraphicsSetting();
            }
        }

        void Save()
        {
            // Setters run while Load reads the file, before Default exists; nothing is written then.
            if (this != Default)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingPath));
            using (var stream = File.Create(SettingPath))
                new XmlSerializer(typeof(GraphicsSetting)).Serialize(stream, this);
        }
    }

    static class ListExtensions
    {
        /// <summary>The paths, one a line.</summary>
        public static string AccumulatedString(this System.Collections.Generic.List<string> paths)
        {
            return string.Join(System.Environment.NewLine, paths);
        }
    }
}
