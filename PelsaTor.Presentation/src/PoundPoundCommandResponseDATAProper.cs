/*
 * Cachable data response that gives the active profile index and the profiles as one string,
 * m_strListOfProfiles, which this class does not parse.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("poundpoundcommandresponsedataproper"), DebuggerStepThrough, Cachable]
    public class PoundPoundCommandResponseDATAProper : PoundPoundCommandResponseDATA
    {
        [XmlElement("m_intactiveprofileindex")]
        public int m_intActiveProfileIndex;
        [XmlElement("m_strlistofprofiles")]
        public string m_strListOfProfiles;
    }
}
