// Stand-in for the VC02A driver of this device layer, which is not here: it finds no device and
// answers every call with the failure value its callers test for.
using System.Collections.Generic;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using RenbeMex;

namespace ObneVan
{
    public static class CAEAVC02A
    {
        /// <summary>
        /// The LIN headers a slave channel answers.
        /// </summary>
        public static List<int> SlaverHeaderList = new List<int>();

        public static int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices) { return 0; }
        public static int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC) { return 0; }
        public static int icsneoClosePort(int hObject, ref int pNumberOfErrors) { return 0; }
        public static int icsneoGetMessages(int hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors) { return 0; }
        public static int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut) { return 0; }
        public static int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages) { return 0; }
        public static int icsneoGetVC02ASettings(int hObject, ref CAEAVC02ASettings pSettings, int iNumBytes) { return 0; }
        public static int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp) { return 0; }
        public static void FreeExtraDataGchandle() { }
        public static int icsneoResetLinSchedule(byte net) { return 0; }
        public static int icsneoSetLinScheduleCount(byte num, byte net) { return 0; }
        public static int icsneoSetLinScheduleInfo(byte index, int MsgId, int delay, byte net) { return 0; }
        public static int icsneoSetLinScheduleMsgData(icsSpyMessage pMsg, int lNetworkID) { return 0; }
        public static int icsneoSetLinScheduleMsgData(MessageInfo msgInfo, int lNetworkID) { return 0; }
        public static int icsneoSetLinScheduleStart(byte net) { return 0; }
        public static int icsneoSetLinScheduleStop(byte net) { return 0; }
        public static int icsneoSetLinScheduleNotSendID(int MsgId, byte net) { return 0; }
        public static int icsneoSetLinScheduleSendID(int MsgId, byte net) { return 0; }
        public static void SwitchSlaver_Master(eNetWorkID linNetworkID, bool isSlave) { }
    }
}
