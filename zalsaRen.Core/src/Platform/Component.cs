/*
 * Describes plug-in components that are stored in an XML registry and loaded at run time.
 * CheckerComponent.Load opens the assembly at FilePath, creates the first exported type that
 * implements the essay-checker interface, and takes its name and description from it using the
 * given argument. FeatureProbing reads registeredComponent.xml into a ComponentCollection; if
 * reading fails, it writes a one-item collection to that file and returns an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace zalsaRen.Core.Platform
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read CheckerComponent items held in a list typed by
    /// this abstract base.
    /// </summary>
    [XmlInclude(typeof(CheckerComponent))]
    abstract public class Component{
 
        private string  type;
        private string name;
        private string localPath;
        public abstract void Load(string argument);
        internal Component()
        {
        }
        public string Type { get => type; set => type = value; }
        public string Name { get => name; set => name = value; }
        public string FilePath { get => localPath; set => localPath = value; }
        /// <summary>True once Load has succeeded.</summary>
        [XmlIgnore]
        public bool IsLoaded { get; protected set; }
    }
    [XmlInclude(typeof(Component))]
    public class CheckerComponent : Component
    {
        private string checkerDescription;
        private IEssayChecker checker;
        public string CheckerDescription { get => checkerDescription; set => checkerDescription = value; }
        /// <summary>
        /// XmlSerializer cannot handle interface-typed members, so the checker is left out of the
        /// XML and exists only after Load.
        /// </summary>
        [XmlIgnore]
        public IEssayChecker Checker { get => checker; set => checker = value; }
        public override void Load(string argument)
        {
            Assembly assembly = Assembly.LoadFile(FilePath);
            // The interface is matched by its full name string, and the first matching exported
            // type is taken.
            Type t = assembly.GetExportedTypes().FirstOrDefault(type => type.GetInterface("zalsaRen.Core.IEssayChecker") != null);
            Checker = Activator.CreateInstance(t) as IEssayChecker;
            CheckerDescription = Checker.GetDescription(argument);
            Name = Checker.GetName(argument);
            // Set last, so an exception in any earlier step leaves IsLoaded unchanged.
            IsLoaded = true;
        }



    }


    public static class FeatureProbing
    {
        public static ComponentCollection GetRegisteredComponents()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ComponentCollection));
            Stream file;
            try
            {
                // OpenOrCreate creates an empty file when none exists; deserializing it throws,
                // which sends control to the catch block.
                using (file = File.Open("registeredComponent.xml", System.IO.FileMode.OpenOrCreate))
                {
                    return serializer.Deserialize(file) as ComponentCollection;
                }

            }
            catch
            {
                using (file = File.Open("registeredComponent.xml", FileMode.OpenOrCreate))
                {
                    ComponentCollection componentcollection = new ComponentCollection();
                    componentcollection.Add(
                        new CheckerComponent
                        {
                            FilePath = "1234"
                        });
                    serializer.Serialize(file, componentcollection);
                }
                return new ComponentCollection();
            }

        }


    }

    public class ComponentCollection : List<Component>
    {
        public ComponentCollection() { }
        public ComponentCollection(IEnumerable<Component> components) : base(components) { }
    }
}
