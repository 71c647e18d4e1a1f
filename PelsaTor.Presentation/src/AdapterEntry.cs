/*
 * Payload serialized under root element adapterentry; it declares no fields of its own.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using PelsaTor.Common;

    [Serializable, XmlRoot("adapterentry"), DebuggerStepThrough]
    public class AdapterEntry : ParamClass
    {
    }
}
