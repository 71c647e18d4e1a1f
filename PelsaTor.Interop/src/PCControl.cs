/*
 * Defines two plain data holders nested in PCControl: network settings as strings, and a drive
 * paired with a path.
 */
namespace PelsaTor.Interop
{
    public class PCControl
    {
        public class NetworkParams
        {
            public string dns1;
            public string dns2;
            public string domain;
            public string gateway;
            public string gatewayMAC;
    
        }

        public class MappedItem
        {
            public string drive;
            public string path;            
        }
    }
}
