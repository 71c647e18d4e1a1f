/*
 * Location update intervals with explicit values 0 to 2, each written as its own number.
 */
using System.Xml.Serialization;
namespace PelsaTor.Presentation
{
    public enum LocationInterval
    {
        [XmlEnum("0")]
        Continuous = 0,
        [XmlEnum("1")]
        Pedestrian = 1,
        [XmlEnum("2")]
        Stationary = 2
    }
}
