/*
 * Carries an MSL command request by adding one string, m_strMSL, to PoundPoundCommandRequest; it
 * is sent as the m_strmsl element under poundpoundcommandrequestmsl.
 */
namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using PelsaTor.Common;

    /// <summary>
    /// Request class for : MSL related commands.
    /// </summary>
    [XmlRoot("poundpoundcommandrequestmsl")]
    [SMGenerator(ClassMethods = ClassMethods.Serialize |
        ClassMethods.Parse)]
    [DebuggerStepThrough]
    [Cachable]
    [Serializable]
    public class PoundPoundCommandRequestMSL : PoundPoundCommandRequest
    {
        #region Public Data Members
        /// <summary>
        /// Null on a new instance until it is set or parsed.
        /// </summary>
        [XmlElement("m_strmsl")]
        public string m_strMSL;

        #endregion            
    }
}
