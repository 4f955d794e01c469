// Stand-in for the client program: sends each argument as one MessageReseau to the server.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using Commun;

namespace Emetteur
{
    public static class Program
    {
        public static void Main(String[] args)
        {
            IPAddress adrIpLocale = UtilIP.getAdrIpLocaleV4();
            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            foreach (String texte in args)
            {
                MemoryStream flux = new MemoryStream();
                new BinaryFormatter().Serialize(flux, new MessageReseau { IpEmetteur = adrIpLocale, Texte = texte });
                sock.SendTo(flux.ToArray(), new IPEndPoint(adrIpLocale, 33000));
            }
            sock.Close();
        }
    }
}
