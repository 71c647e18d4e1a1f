/*
 * Gathers location profiles, technology profiles, settings, import rules and adapter settings into
 * one XML root object, so XmlSerializer can write or read them together.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// XmlSerializer handles subtypes in base-typed members such as Settings or TechnologyProfiles
    /// only when they are listed here; an unlisted subtype makes serialization fail.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(WlanTechnologyProfile))]
    [XmlInclude(typeof(WwanTechnologyProfile))]
    [XmlInclude(typeof(WanTechnologyProfile))]
    [XmlInclude(typeof(GpsTechnologyProfile))]
    [XmlInclude(typeof(CatcherSettings))]
    [XmlInclude(typeof(ProgramSettings))]
    [XmlInclude(typeof(LocationSettings))]
    [XmlInclude(typeof(HardwareSettings))]
    [XmlInclude(typeof(AdapterSettingsForTecnology))]
    [XmlInclude(typeof(AdapterEntry))]
    [XmlInclude(typeof(BroadbandSettings))]
    [XmlInclude(typeof(WlanSettings))]
    [XmlRoot("StructToExport")]
    public class StructToExport : ParamClass
    {
        public LocationProfile[] LocationProfiles;
        public TechnologyProfile[] TechnologyProfiles;
        public List<ParamClass> Settings;
        public ImportRules ImportRules;
        public List<AdapterSettingsForTecnology> AdapterSettings;
    }
}
