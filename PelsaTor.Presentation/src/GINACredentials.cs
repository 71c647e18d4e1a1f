/*
 * Parameter class holding a credential set as strings: a credential type name, a domain, a user
 * name, a password and a PIN, each a separate element under ginacredentials.
 */
using System;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    [Serializable]
    [XmlRootAttribute("ginacredentials")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
    public class GINACredentials: ParamClass
    {
        [XmlElement("credentialtype")] public string CredentialType;
        [XmlElement("domain")] public string Domain;
        [XmlElement("username")] public string Username;
        [XmlElement("password")] public string Password;
        [XmlElement("pin")] public string PIN;

    }
}
