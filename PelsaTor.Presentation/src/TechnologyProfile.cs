namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    /// <summary>
    /// Base of the connection profiles (wwan, wan, wlan, gps). Profiles are cached under the hash of
    /// their ID (ProfileController keys its cache with id.GetHashCode()).
    /// </summary>
    [Serializable]
    public abstract class TechnologyProfile : ParamClass, IProfile
    {
        [XmlElement("alias")]
        public string Alias;

        private string _id;
        [XmlElement("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private bool _global;
        [XmlElement("global")]
        public bool Global
        {
            get { return _global; }
            set { _global = value; }
        }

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

        [XmlElement("usevpn")]
        public bool UseVPN;

        [XmlElement("includeinvpnenforcement")]
        public bool IncludeInVpnEnforcement;

        /// <summary>
        /// Position in the list the service returned; set by the controllers, not sent.
        /// </summary>
        [XmlIgnore]
        public int OrderNo;

        /// <summary>
        /// Technology of the profile, fixed by each derived class.
        /// </summary>
        [XmlIgnore]
        public abstract TechnologyType Type { get; }

        public override int GetHashCode()
        {
            return ID == null ? base.GetHashCode() : ID.GetHashCode();
        }
    }
}
