/*
 * Holds a location profile name together with an ordered list of profile names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PelsaTor.Presentation {
    [Serializable]
    [DebuggerStepThrough]
    [XmlRoot("profileorder")]
    [SMGenerator(ClassMethods=ClassMethods.Parse | ClassMethods.Format)]

    public class ProfileOrder: ParamClass {
        [XmlElement("locationprofile")] public string LocationProfile;

        /// <summary>
        /// Each entry is written as its own repeated profile element with no wrapper element. The
        /// list starts empty, not null.
        /// </summary>
        [XmlElement("profile")] public List<string> SortedList = new List<string>();


    }

}
