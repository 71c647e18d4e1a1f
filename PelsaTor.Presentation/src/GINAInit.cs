namespace PelsaTor.Presentation
{
    using System;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Class to used to communicate with drivers with authentication parameters.
    /// </summary>
    [XmlRoot("ginainit")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize | 
        ClassMethods.Parse)]
    [Serializable]
    public class GINAInit : ParamClass
    {
        /// <summary>
        /// Option Parameters.
        /// </summary>
        [XmlElement("ginainitdata1")]
        public String GINAInitData1;
    }

}
