/*
 * Placement rules for imported items. XmlSerializer writes them as the strings "0" to "3" in
 * declaration order.
 */
using System;
using PelsaTor.Common;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable]
    public enum ImportRules
    {
        [XmlEnum("0")]
        InsertBefore,

        [XmlEnum("1")]
        InsertAfter,

        [XmlEnum("2")]
        ReplaceAll,

        [XmlEnum("3")]
        DeleteLockedInsertBefore
    }
}
