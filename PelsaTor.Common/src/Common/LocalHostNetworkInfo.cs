/*
 * Static helpers that read facts about the local machine from environment variables and the
 * network stack: OS major version, processor architecture, host and domain name, and network
 * interfaces. The VPN helpers chain together. GetLocalHostIPAddressVPN finds the local VPN
 * address, GetVPNServerIPAddress matches it to an active TCP connection to get the remote peer,
 * and GetVPNServerDomainSuffix reverse-resolves that peer and cuts a suffix out of the name with
 * GetDomainSuffix. GetVPNServerDomainSuffixByLocalHostIPAddressVPN is a second route from the same
 * local address, through the interface's DNS settings. Nothing is cached, so each property queries
 * the system again.
 */
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System;

namespace PelsaTor.Common
{

    public static class LocalHostNetworkInfo
    {
        // Constants for those constants that are not defined in the framework var.
        public static readonly string PROCESSOR_ARCHITECTURE_64_BIT = "AMD64";
        public static readonly string PROCESSOR_ARCHITECTURE_32_BIT = "x86";

        public static bool IsVista()
        {
            // Any major version above 5 returns true, for example 6 or 10, not just one release.
            if (Environment.OSVersion.Version.Major > 5)
                return true;
            
            return false;
        }

        public static bool IsProcessor64Bit()
        {
            // The variable is null when unset, and String.Compare orders null before the constant,
            // so the result is then false; the comparison ignores case, so "amd64" also matches.
            string processorArch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

            if (String.Compare(processorArch, PROCESSOR_ARCHITECTURE_64_BIT, true) == 0)
                return true;
            return false;
        }

        public static bool IsProcessor32Bit()
        {
            // This is the process's own view, so a 32-bit process on a 64-bit Windows also reads
            // "x86" here; IsInWow64Mode tells those cases apart.
            string processorArch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

            if (String.Compare(processorArch, PROCESSOR_ARCHITECTURE_32_BIT, true) == 0)
                return true;
            
            return false;
        }

        public static bool IsInWow64Mode()
        {
            // Windows sets this variable only for a 32-bit process running on a 64-bit system, so
            // any non-empty value means WOW64.
            string Wow64Env = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            if (!String.IsNullOrEmpty(Wow64Env))
                return true;
            
            return false;
        }

        public static IPGlobalProperties NetworkProperties
        {
            get
            {
                // A new properties object is fetched on every access.
                return IPGlobalProperties.GetIPGlobalProperties();
            }
        }

        /* A rare exception can be thrown here, probably due to a multithread issue; retry a max of ten times until it succeeds */
        public static NetworkInterface[] NetworkInterfaces
        {
            get
            {
                int attempt = 0;
                bool isSuccess = false;
                NetworkInterface[] ni = null;

                // Each exception is swallowed and counted, up to ten attempts. If all ten fail, ni
                // stays null and null is returned, and the foreach or Array.Find callers in this
                // class then throw on it.
                while (!isSuccess && attempt < 10)
                {
                    try
                    {
                        ni = NetworkInterface.GetAllNetworkInterfaces();
                        isSuccess = true;
                    }
                    catch
                    {
                        attempt++;
                    }
                }
            
                return ni;
            }
        }

        public static string HostName
        {
            get
            {
                // This gets the machine name not what the DNS server name is! 
                return Environment.MachineName;
            }
        }

        public static string DomainName
        {
            get
            {
                // The domain comes from the IP stack's global properties, not from Environment.
                return NetworkProperties.DomainName;
            }
        }

        public static NetworkInterface GetNetworkInterface(NetworkInterfaceType type)
        {    
            NetworkInterface correspondingInterface = null;

            try
            {
                // Returns the first interface of the given type, in the order
                // GetAllNetworkInterfaces lists them, or null when none matches.
                foreach (NetworkInterface networkInterface in NetworkInterfaces)
                {
                    if (networkInterface.NetworkInterfaceType == type)
                    {
                        string id = networkInterface.Id;
                        string name = networkInterface.Name;

                        correspondingInterface = networkInterface;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Silently rethrow the Exception, because we want NetworkInterface object retrieval to be 
                // caught by the calling behavior and processed there accordingly.
                throw;
            }

            return correspondingInterface;
        }

        public static bool GetLocalHostIPAddressVPN(out IPAddress ipAddress)
        {
            // The address is set to null first, so every false return leaves it null.
            ipAddress = null;

            // If there is no NetworkInterface exposing VPN Ip-Address, quit
            NetworkInterface networkInterface = Array.Find(
                                                    NetworkInterfaces,
                                                    ni => ni.Description.ToUpper().Contains("VPN") &&
                                                          ni.OperationalStatus == OperationalStatus.Up);
            // The search upper-cases each description, so "vpn" or "Vpn" also match, and only the
            // first interface that is up is taken.
            if (networkInterface == null)
            {
                return false;
            }

            // Only the first unicast address in list order is used, which may be IPv4 or IPv6; an
            // interface with no unicast address makes this indexer throw.
            ipAddress = networkInterface.GetIPProperties().UnicastAddresses[0].Address;
            return true;
        }

        public static bool GetVPNServerIPAddress(IPAddress localHostIPAddressVPN, out IPAddress serverIPAddressVPN)
        {
            serverIPAddressVPN = null;
            String localHostIPAddressVPNString = localHostIPAddressVPN.ToString();

            // If there is no VPN connection, quit
            TcpConnectionInformation tcpConnectionInfo = Array.Find(
                                                             NetworkProperties.GetActiveTcpConnections(),
                                                             delegate(TcpConnectionInformation tcpInfo) { return tcpInfo.LocalEndPoint.Address.ToString() == localHostIPAddressVPNString; });
            if (tcpConnectionInfo == null)
            {
                return false;
            }

            serverIPAddressVPN = tcpConnectionInfo.RemoteEndPoint.Address;
            return true;
        }

        public static bool GetVPNServerDomainSuffix(IPAddress vpnServerIPAddress, out string domainSuffix)
        {
            domainSuffix = String.Empty;

            // Reverse DNS lookup of the server; a lookup failure propagates as an exception,
            // unlike the DNS step in GetVPNServerDomainSuffixByLocalHostIPAddressVPN, which
            // catches it.
            IPHostEntry vpsServerHostInfo = Dns.GetHostEntry(vpnServerIPAddress);
            return GetDomainSuffix(vpsServerHostInfo.HostName, out domainSuffix);
        }

        /// <summary>
        /// Returns the domain suffix part of the dnsName
        /// </summary>
        /// <param type="String" name="dnsName"></param>
        /// <param type="String" name="domainSuffix"></param>
        public static bool GetDomainSuffix(String dnsName, out string domainSuffix)
        {
            // If the dns resolves to an ip address
            IPAddress ipAddr;
            if (IPAddress.TryParse(dnsName, out ipAddr))
            {
                domainSuffix = ipAddr.ToString();
                return true;
            }

            domainSuffix = String.Empty;

            // split the dns name and get the second and third parts
            var dnsParts = dnsName.Split('.');
            // At least three labels are needed, and only labels 1 and 2 are kept. For example,
            // "vpn.corp.example.com" yields "corp.example", while "host.example" returns false.
            if (dnsParts.Length < 3)
            {
                return false;
            }

            domainSuffix = dnsParts[1] + '.' + dnsParts[2];
            return true;
        }

        public static bool GetVPNServerDomainSuffixByLocalHostIPAddressVPN(IPAddress localHostIPAddressVPN, out String domainSuffix)
        {
            domainSuffix = String.Empty;

            // Interfaces are matched only on their first unicast address, compared as text, so a
            // VPN address listed second on an interface is not found.
            String vpnIpString = localHostIPAddressVPN.ToString();

            // Find the NetworkInterface object corresponding to this IP address
            NetworkInterface networkInterface = Array.Find(
                                                    NetworkInterfaces,
                                                    ni => ni.GetIPProperties().UnicastAddresses.Count > 0 &&
                                                          ni.GetIPProperties().UnicastAddresses[0].Address.ToString() == vpnIpString);
            if (networkInterface == null)
            {
                SMTraceUtility.Info((int) SMTrace.Category.APP_SERVICES, "Failed to find NetworkInterface object for IP: " + localHostIPAddressVPN);
                return false;
            }

            IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();
            // The interface's own DNS suffix wins; only when it is empty is a suffix derived from
            // the reverse-lookup name of its first DNS server.
            if (!String.IsNullOrEmpty(ipProperties.DnsSuffix))
            {
                // first use the dns suffix 
                domainSuffix = ipProperties.DnsSuffix;
                return true;
            }
            if (ipProperties.DnsAddresses.Count > 0)
            {
                // secondly use the first dns address
                // we have observed that Windows already sorts by priority
                IPHostEntry dnsHostEntry = null;
                try
                {
                    // A failed reverse lookup is traced, leaves dnsHostEntry null and becomes a
                    // false return instead of an exception.
                    dnsHostEntry = Dns.GetHostEntry(ipProperties.DnsAddresses[0]);
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Trace((int)SMTrace.Category.APP_SERVICES, string.Format("Handled by LocalHostNetworkInfo.GetVPNServerDomainSuffixByLocalHostIPAddressVPN. Exception : {0}", SMTraceUtility.FormatException(ex)));
                }

                if (dnsHostEntry == null)
                {
                    return false;
                }

                // A DNS server name with fewer than three labels fails here and falls through to
                // the final false.
                if (GetDomainSuffix(dnsHostEntry.HostName, out domainSuffix))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
