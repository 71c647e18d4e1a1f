/*
 * Parameter class carrying a tech profile id plus the TPUsername and TPPassword strings to connect
 * with, all serialized under connecttpwithuserpwd.
 */
using System;
using System.Xml.Serialization;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Presentation
{
	[Serializable]
	[XmlRootAttribute("connecttpwithuserpwd")]
    [SMGenerator(ClassMethods = ClassMethods.Parse | ClassMethods.Format)]
	public class ConnectTPwithUserPwd : ParamClass
	{
		[XmlElement("techprofileid")] public string TechProfileID;
		[XmlElement("tpusername")] public string TPUsername;
		[XmlElement("tppassword")] public string TPPassword;
	}
}
