/*
 * Defines the datagram payload, a serializable sender address and text, and rebuilds it from
 * received bytes with BinaryFormatter.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace Commun
{
    [Serializable]
    public class MessageReseau
    {
        public IPAddress IpEmetteur { get; set; }
        public String Texte { get; set; }

        public static MessageReseau Deserialiser(byte[] octets)
        {
            return (MessageReseau)new BinaryFormatter().Deserialize(new MemoryStream(octets));
        }
    }
}
