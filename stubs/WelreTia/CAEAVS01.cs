// Stand-in for the driver of the VS01 virtual-serial adapter, which is not here: it finds no
// device and answers every call with the failure value its callers test for.
using System.Collections.Generic;
using WelreTia.StructDefine;

namespace WelreTia
{
    internal class CAEAVS01
    {
        public List<int> listBootId_ForV71 = new List<int>();
        public List<int> listAppId_ForV71 = new List<int>();

        public int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices) { return 0; }
        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC) { return 0; }
        public int icsneoClosePort(int hObject, ref int pNumberOfErrors) { return 0; }
        public int icsneoGetMessages(int hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors) { return 0; }
        public int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut) { return 0; }
        public int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages) { return 0; }
        public int icsneoRxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages) { return 0; }
        public int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp) { return 0; }
        public void FreeExtraDataGchandle() { }
        public string Ask4SoftVision() { return ""; }
        public string Ask4HardVision() { return ""; }
        public bool LoadBin(byte[] bins) { return false; }
        public void ReadCmdIDReq_For_S700(byte net) { }
        public void ChangeCommandIdInfo_For_S700(int commandID, byte len) { }
        public void SetBaudrate_VS01(byte type, uint baud) { }
        public bool setIOtype(byte ioNum, int type) { return false; }
        public bool setIOStatus(byte ioNum, bool status) { return false; }
        public string getIOStatus(byte ioNum) { return ""; }
        public bool setIO_PWM(byte ioNum, int frequence, byte duty) { return false; }
        public string getIO_ADvalue(byte ioNum) { return ""; }
        public bool setInterruptIOnum_Maxi(byte ioNum) { return false; }
        public int getInterruptIOnum_Maxi() { return -1; }
        public void SetInterruptEvent_RxMsg(byte interruptNum, byte eventNum, int cmdID, byte len, byte netID) { }
        public void SetInterruptEvent_RxMsg_S700(byte interruptNum, byte eventNum, byte netID) { }
        public void SetInterruptEvent_TxMsg(byte interruptNum, byte eventNum, int cmdID, string data, byte netID) { }
        public void SetInterruptEvent_None(byte interruptNum, byte eventNum) { }
        public void SetInterruptEventIO(byte eventNum, byte ioNum, bool open, bool highTrigger) { }
        public void SetTouchInterruptIO(byte eventNum) { }
        public void SetScheduleCount_VS01(byte len) { }
        public void SetScheduleState_VS01(bool start) { }
        public void SetScheduleDelay_VS01(int delay1, int delay2, int delay3, int delay4, int delay5) { }
        public void SetScheduleEvent_VS01(byte eventNum, eCommandType type, byte netID, int cmdID, int len, string data) { }
        public void SetDeviceTriggerState(bool start) { }
        public void SetDeviceTriggerCount(byte cnt) { }
        public void SetDeviceTriggerContent(byte triggerNum, string pattern, byte triggerNetId, int triggerCmdId) { }
        public void SetDeviceTriggerType(byte triggerNum, eTriggerEventType type, byte triggerEventNum, byte index, sbyte offset) { }
        public void SetDeviceTriggerEvent_SpecialRead(byte triggerNum, byte eventNetId, int eventCmdId) { }
        public void SetDeviceTriggerEvent_Normal(byte triggerNum, eCommandType type, byte netID, int cmdID, int len, string data) { }
        public void SetDeviceTriggerEvent_EX(byte triggerNum, byte[] cmd) { }
        public void TxCanMessage_VS01(int id, string data) { }
        public List<TouchPointInfo> ReadTouchPoint(eTouchChip chiptype) { return new List<TouchPointInfo>(); }
        public void SetTouchSwith(eTouchChip touchchip, bool state, eTouchAcquireType touchacquiretype) { }
        public void SetProductProtocol(eProductProtocol p) { }
    }
}
