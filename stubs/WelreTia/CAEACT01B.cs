// Stand-ins for the drivers of the CT01B adapter (USB and RS485), which are not here: they find
// no device and answer every call with the failure value their callers test for.
using WelreTia.StructDefine;

namespace WelreTia
{
    internal class CAEACT01B
    {
        public int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices) { return 0; }
        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC) { return 0; }
        public int icsneoClosePort(int hObject, ref int pNumberOfErrors) { return 0; }
        public int icsneoTxMessages(byte[] b, bool isautocrc) { return 0; }
        public byte[] ReadBFunc() { return new byte[0]; }
        public void ReadBFuncClear() { }
        public byte[] LastReadB() { return new byte[0]; }
        public bool LoadBin(byte[] bins, bool flash) { return false; }
    }

    internal class CAEACT01B_RS485
    {
        public int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices) { return 0; }
        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC) { return 0; }
        public int icsneoClosePort(int hObject, ref int pNumberOfErrors) { return 0; }
        public int icsneoTxMessages(byte[] b, bool isautocrc) { return 0; }
        public byte[] LastReadB() { return new byte[0]; }
    }
}
