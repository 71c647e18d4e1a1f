/*
 * Browser choice, numbered implicitly 0 and 1 and written as those numbers.
 */
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    public enum WebBrowser
    {
        [XmlEnum("0")]
        FireFox,
        [XmlEnum("1")]
        InternetExplorer
    }  
}
