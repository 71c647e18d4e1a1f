/*
 * Gives a short profile summary, serialized as a "profile" XML element, that implements IProfile.
 * It holds alias, id, type, status and the global, lock and preconfigured flags.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [SMGenerator(ClassMethods = ClassMethods.Format), Serializable, XmlRoot("profile"), System.Diagnostics.DebuggerStepThrough]
    public class TechProfileShort : ParamClass, IProfile
    {
        [XmlElement("alias")]
        public string Alias;

        private string _id;
        /// <summary>
        /// ID, Global, Lock and PreConfigured are public read/write properties over private fields,
        /// so XmlSerializer maps them through the properties. The fields themselves are never
        /// written to XML.
        /// </summary>
        [XmlElement("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [XmlElement("type")]
        public string Type;

        private bool _global;
        [XmlElement("global")]
        public bool Global
        {
            get { return _global; }
            set { _global = value; }
        }

        [XmlElement("status")]
        public string Status;

        private bool _lock;
        [XmlElement("lock")]
        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }

        private bool _preConfigured;
        [XmlElement("preconfigured")]
        public bool PreConfigured
        {
            get { return _preConfigured; }
            set { _preConfigured = value; }
        }
    }
}
