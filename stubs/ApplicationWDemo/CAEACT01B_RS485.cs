// Stand-in for the driver of the CT01B adapter over RS485, which is not here: no port opens and no
// node answers.
namespace ApplicationWDemo.ZENTABEX.Common
{
    public class CAEACT01B_RS485
    {
        public void ClosePortDevice()
        {
        }

        /// <summary>
        /// 1 when the port is open.
        /// </summary>
        public int OpenNeoDevice(string port, string baud)
        {
            return 0;
        }

        /// <summary>
        /// 1 when the node answers.
        /// </summary>
        public int VerificationSlaveResponseAddress(int node)
        {
            return 0;
        }

        /// <summary>
        /// Searches the ports, baud rates and nodes; 1 with the one found.
        /// </summary>
        public int VerificationSlaveResponseAddress(ref string port, ref string baud, ref int node)
        {
            return 0;
        }
    }
}
