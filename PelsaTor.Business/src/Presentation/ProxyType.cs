/*
 * Proxy modes. None is 0 because it comes first without an initializer, Manual is 1 and AutoDetect
 * is 4.
 */
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    public enum ProxyType
    { 
        None,
        AutoDetect = 4,
        Manual = 1
    }
}
