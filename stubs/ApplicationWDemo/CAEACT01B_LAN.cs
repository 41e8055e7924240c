// Stand-in for the driver of the CT01B adapter over Ethernet, which is not here: it connects over
// TCP to the address it is given, and its search for an adapter finds none.
using System;
using System.Net.Sockets;

namespace ApplicationWDemo.ZENTABEX.Common
{
    public class CAEACT01B_LAN
    {
        private TcpClient _client;

        public void Disconnect()
        {
            _client?.Close();
            _client = null;
        }

        /// <summary>
        /// True when a TCP connection to ip:port is made within 2 s.
        /// </summary>
        public bool createConn(string ip, string port)
        {
            Disconnect();
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(ip, int.Parse(port)).Wait(2000) && client.Connected)
                {
                    _client = client;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            return false;
        }

        public bool FindCorrectIPAddress(ref string ip, ref string port)
        {
            return false;
        }
    }
}
