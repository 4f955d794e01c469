/*
 * Finds this machine's first IPv4 address by resolving its own host name through DNS.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Commun
{
    public static class UtilIP
    {
        public static IPAddress getAdrIpLocaleV4()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .First(a => a.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
