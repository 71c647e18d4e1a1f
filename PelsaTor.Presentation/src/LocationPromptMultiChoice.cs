/*
 * Notification under root element locationpromptmultichoice; it declares no fields, so it carries
 * nothing beyond its type.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("locationpromptmultichoice"), DebuggerStepThrough]
    public class LocationPromptMultiChoice : SMApplicationNotification
    {
    }
}
