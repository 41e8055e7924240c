// Stand-in for the FendarenCom driver of the VC01 adapter, which is not here (see
// stubs/FendarenCom/LoopbackDevice.cs): the virtual loopback device. Baud rate and bus-off calls
// are taken and do nothing (the loopback has no bus); time spans and terminal resistors are kept
// as they are set.
using System.Collections.Generic;
using WelreTia.EnumDefine;

namespace WelreTia
{
    internal class FendarenCom : LoopbackDevice
    {
        private List<long> _timeSpan = new List<long>();
        private readonly Dictionary<eNetWorkID, bool> _terminalRes = new Dictionary<eNetWorkID, bool>();

        public void SetBaudLIN(uint setType, uint baud)
        {
        }

        public void SetBaudCAN(byte type, uint baud, byte mode, byte ackmode, bool open)
        {
        }

        public void BusOffSendMessage(byte[] buffer)
        {
        }

        public void SetTimeSpan(List<long> value)
        {
            _timeSpan = value;
        }

        public List<long> GetTimeSpan()
        {
            return _timeSpan;
        }

        public void SwitchTerminalRes(eNetWorkID networkID, bool value)
        {
            _terminalRes[networkID] = value;
        }

        /// <summary>
        /// CAN1 and CAN2.
        /// </summary>
        public bool[] AskTerminalResStatus()
        {
            bool can1, can2;
            _terminalRes.TryGetValue(eNetWorkID.CAN1, out can1);
            _terminalRes.TryGetValue(eNetWorkID.CAN2, out can2);
            return new[] { can1, can2 };
        }

        public string Ask4Vision()
        {
            return "0.0.0";
        }

        public string Ask4Vision_VC02()
        {
            return "0.0.0";
        }

        public string Ask4HardVision()
        {
            return "CAEAVC01-VIRTUAL";
        }

        public bool IsSendLeadCommand()
        {
            return false;
        }

        /// <summary>
        /// A virtual device takes no firmware.
        /// </summary>
        public bool LoadBin(byte[] bins, bool flash)
        {
            return false;
        }

        public int SetExternalInterrupt(byte mode)
        {
            return 1;
        }
    }
}
