namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using PelsaTor.Common;
    /// <summary>
    /// This class is used for sending serialized data accross levels.
    /// </summary>
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]
    [Serializable]
    public class ConnectTechnologyProfile : SMApplicationNotification
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("key")]
        public string key;
    }
}
