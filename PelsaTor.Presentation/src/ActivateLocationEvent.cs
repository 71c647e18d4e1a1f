/*
 * XML-serializable notification rooted at activatelocation that adds a single field, LocationID,
 * written as the locationid element.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
    [Serializable(), XmlRoot("activatelocation")]
    [System.Diagnostics.DebuggerStepThrough]
    [SMGenerator(ClassMethods = ClassMethods.vFormat)]

    public class ActivateLocationEvent : SMApplicationNotification
    {
	    [XmlElement("locationid")]
	    public string LocationID;
    }
}
