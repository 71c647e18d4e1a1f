namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Base of the connection notifications: Connected is "True" or "False", Alias names the
    /// profile connected.
    /// </summary>
    [Serializable]
    public class ConnectionStateChanged : SMApplicationNotification
    {
        [XmlElement("connected")]
        public string Connected;
        [XmlElement("alias")]
        public string Alias;
    }
}
