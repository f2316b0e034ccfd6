/*
 * Holds what is known about the peer once a UniCom connection is set up. The feature flags are
 * read from the received datagram, and the peer's IP address comes from the socket. All values are
 * fixed at construction.
 */
using System.Net;
using System.Net.Sockets;
using UniCom.Datagram;


namespace UniCom
{
    /// <summary>
    /// Zusammenfassung für RemoteHost.
    /// </summary>
    internal class RemoteHost
    {
        internal RemoteHost(DatagramPacket dp, Socket s, bool connectionSetupByLocalHost)
        {
            this.connectionSetupByLocalHost=connectionSetupByLocalHost;
            usingUniCom=dp.UsingUniCom;
            usingRAS=dp.UsingRAS;
            usingEncryption=dp.UsingEncryption;
            encryptionRequired=dp.EncryptionRequired;
            // The address comes from the socket's remote endpoint; with a null socket, as on
            // serial links, IPRemote stays null.
            if(s!=null) ipRemote=System.Net.IPAddress.Parse(((IPEndPoint)s.RemoteEndPoint).Address.ToString());
        }

        public bool UsingUniCom { get { return usingUniCom;} }
        public bool UsingEncryption { get { return usingEncryption;} }
        public bool EncryptionRequired { get { return encryptionRequired;} }
        public bool UsingRAS { get { return usingRAS;} }
        public bool ConnectionSetupByLocalHost { get { return connectionSetupByLocalHost;} }
        public IPAddress IPRemote { get { return ipRemote;} }

        private   bool usingUniCom;
        private   bool usingEncryption;
        private   bool encryptionRequired;
        private   bool usingRAS;
        private   bool connectionSetupByLocalHost;
        private   IPAddress	ipRemote;

    }
}
