/*
 * Adds no fields to PoundPoundCommandRequestDATA; it gives the inherited data its own
 * poundpoundcommandrequestdataproper root element and class attributes.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, DebuggerStepThrough, XmlRoot("poundpoundcommandrequestdataproper")]
    [SMGenerator(ClassMethods=ClassMethods.Format|ClassMethods.Parse)]
    [Cachable]
    public class PoundPoundCommandRequestDATAProper : PoundPoundCommandRequestDATA
    {
    }
}
