/*
 * XML-serializable holder pairing a TechnologyType, written as an attribute on the AdapterSettings
 * root, with a list of AdapterEntry items.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using PelsaTor.Common;


namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRootAttribute("AdapterSettings")]
    public class AdapterSettingsForTecnology
    {
        [XmlAttribute]
        public TechnologyType Technology;

        public List<AdapterEntry> Entries;
    } // End class
}
