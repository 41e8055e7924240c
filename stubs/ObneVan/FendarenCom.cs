// Stand-in for the FendarenCom driver of the VC01 adapter, which is not here (see
// stubs/FendarenCom/LoopbackDevice.cs): the virtual loopback device, called statically.
using System.Collections.Generic;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using RenbeMex;

namespace ObneVan
{
    public static class FendarenCom
    {
        private static readonly LoopbackDevice Device = new LoopbackDevice();

        /// <summary>
        /// The LIN headers a slave channel answers.
        /// </summary>
        public static List<int> SlaverHeaderList = new List<int>();

        public static int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices) { return Device.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices); }
        public static int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC) { return Device.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, bConfigRead, bSyncToPC); }
        public static int icsneoClosePort(int hObject, ref int pNumberOfErrors) { return Device.icsneoClosePort(hObject, ref pNumberOfErrors); }
        public static int icsneoGetMessages(int hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors) { return Device.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors); }
        public static int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut) { return Device.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut); }
        public static int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages) { return Device.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages); }
        public static int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp) { return Device.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp); }
        public static int icsneoGetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes) { return Device.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes); }
        public static int icsneoSetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM) { return Device.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM); }
        public static int icsneoGetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes) { return Device.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes); }
        public static int icsneoSetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM) { return Device.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM); }
        public static int icsneoResetLinSchedule() { return Device.icsneoResetLinSchedule(); }
        public static int icsneoSetLinScheduleCount(byte num, byte net) { return Device.icsneoSetLinScheduleCount(num, net); }
        public static int icsneoSetLinScheduleInfo(byte index, int MsgId, int delay, byte net) { return Device.icsneoSetLinScheduleInfo(index, MsgId, delay, net); }
        public static int icsneoSetLinScheduleMsgData(icsSpyMessage pMsg, int lNetworkID) { return Device.icsneoSetLinScheduleMsgData(pMsg, lNetworkID); }
        public static int icsneoSetLinScheduleMsgData(MessageInfo msgInfo, int lNetworkID) { return Device.icsneoSetLinScheduleMsgData(msgInfo, lNetworkID); }
        public static int icsneoSetLinScheduleStart(byte net) { return Device.icsneoSetLinScheduleStart(net); }
        public static int icsneoSetLinScheduleStop(byte net) { return Device.icsneoSetLinScheduleStop(net); }
        public static int icsneoSetLinScheduleNotSendID(int MsgId, byte net) { return Device.icsneoSetLinScheduleNotSendID(MsgId, net); }
        public static int icsneoSetLinScheduleSendID(int MsgId, byte net) { return Device.icsneoSetLinScheduleSendID(MsgId, net); }
        public static void SwitchSlaver_Master(eNetWorkID linNetworkID, bool isSlave) { Device.SwitchSlaver_Master(linNetworkID, isSlave); }
    }
}
