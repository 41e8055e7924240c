using System.Net.NetworkInformation;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Whether a host answers.
    /// </summary>
    public class CmdPing
    {
        /// <summary>
        /// True at the first of up to n echo requests (100 ms each) that the host answers.
        /// </summary>
        public static bool IsPing(string ip, int n)
        {
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < n; i++)
                {
                    try
                    {
                        if (ping.Send(ip, 100).Status == IPStatus.Success) return true;
                    }
                    catch (PingException)
                    {
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
