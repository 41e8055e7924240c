/*
 * Routes each device operation to one of three backends: the FendarenCom class, the CAEAVC02A
 * class, or the nested icsneo class that imports functions from icsneo40.dll. Device discovery
 * queries all three in turn and collects their results in one array. icsneoOpenNeoDevice records
 * the chosen device in a static field, and every later call branches on that field, so opening
 * must come first and only one device is tracked at a time. Operations that the selected backend
 * lacks return 0 without calling anything. TxWorkArg carries either one frame to send or a pause
 * length for a sending thread.
 */
using System;
#region 依赖于.net系统的命名空间申明列表
using System.Text;
using System.Runtime.InteropServices;
#endregion

//本类包装的函数封装的那些icsneo40.dll里面较为重要的函数
//如果要封装icsneo40.dll里的其它函数，请参考这里的代码

namespace ObneVan
{
    /// <summary>
    /// Holds no state besides _deviceInfo. Most methods pass the selected backend's return value
    /// straight through. A return of 0 is also produced locally for unsupported device types, and a
    /// few methods return 1 whatever happened.
    /// </summary>
    public  class IcsNeo
    {

        /// <summary>
        /// The device passed to the last icsneoOpenNeoDevice call. Every dispatcher reads its
        /// DeviceType to pick a backend. It is not cleared on close, so calls made after
        /// icsneoClosePort still route to the last opened type. Being static, opening a second
        /// device redirects calls meant for the first.
        /// </summary>
        static StructDefine.NeoDevice _deviceInfo;

        /// <summary>
        /// Fills icsJ1850Struct field by field from the CAN-layout message. Both structures come in
        /// by reference, and the result is left in icsJ1850Struct. The output can then be sent with
        /// the J1850 overload of icsneoTxMessages.
        /// </summary>
        public static void ConvertCANtoJ1850Message(ref StructDefine.icsSpyMessage icsCANStruct, ref StructDefine.icsSpyMessageJ1850 icsJ1850Struct)
        {
            //无线卡返回来的数据目前直接转成CAN数据
            //需要转换成J1850报文
            icsJ1850Struct.StatusBitField = icsCANStruct.StatusBitField;
            icsJ1850Struct.StatusBitField2 = icsCANStruct.StatusBitField2;
            icsJ1850Struct.TimeHardware = icsCANStruct.TimeHardware;
            icsJ1850Struct.TimeHardware2 = icsCANStruct.TimeHardware2;
            icsJ1850Struct.TimeSystem = icsCANStruct.TimeSystem;
            // The explicit cast to int matches the J1850 field's type.
            icsJ1850Struct.TimeSystem2 = (int)icsCANStruct.TimeSystem2;
            icsJ1850Struct.TimeStampHardwareID = icsCANStruct.TimeStampHardwareID;
            icsJ1850Struct.TimeStampSystemID = icsCANStruct.TimeStampSystemID;
            icsJ1850Struct.NetworkID = icsCANStruct.NetworkID;
            icsJ1850Struct.NodeID = icsCANStruct.NodeID;
            icsJ1850Struct.Protocol = icsCANStruct.Protocol;
            icsJ1850Struct.MessagePieceID = icsCANStruct.MessagePieceID;
            icsJ1850Struct.ExtraDataPtrEnabled = icsCANStruct.ExtraDataPtrEnabled;
            icsJ1850Struct.NumberBytesHeader = icsCANStruct.NumberBytesHeader;
            icsJ1850Struct.NumberBytesData = icsCANStruct.NumberBytesData;
            icsJ1850Struct.DescriptionID = icsCANStruct.DescriptionID;
            // Splits the 32-bit ArbIDOrHeader into three header bytes, lowest first. For
            // 0x00123456, Header1 gets 0x56, Header2 gets 0x34 (0x3400 / 0x100) and Header3 gets
            // 0x12 (0x120000 / 0x10000). Each mask keeps the quotient within 0..255, so
            // Convert.ToByte cannot overflow, even for negative IDs. Bits 24 to 31 are dropped.
            icsJ1850Struct.Header1 = (System.Convert.ToByte(icsCANStruct.ArbIDOrHeader & 0xFF));
            icsJ1850Struct.Header2 = (System.Convert.ToByte((0xFF00 & icsCANStruct.ArbIDOrHeader) / 0x100));
            icsJ1850Struct.Header3 = (System.Convert.ToByte((0xFF0000 & icsCANStruct.ArbIDOrHeader) / 0x10000));
            // The eight payload bytes are copied one to one, with no reordering.
            icsJ1850Struct.Data1 = icsCANStruct.Data1;
            icsJ1850Struct.Data2 = icsCANStruct.Data2;
            icsJ1850Struct.Data3 = icsCANStruct.Data3;
            icsJ1850Struct.Data4 = icsCANStruct.Data4;
            icsJ1850Struct.Data5 = icsCANStruct.Data5;
            icsJ1850Struct.Data6 = icsCANStruct.Data6;
            icsJ1850Struct.Data7 = icsCANStruct.Data7;
            icsJ1850Struct.Data8 = icsCANStruct.Data8;
            icsJ1850Struct.StatusBitField3 = icsCANStruct.StatusBitField3;
            icsJ1850Struct.StatusBitField4 = icsCANStruct.StatusBitField4;
            icsJ1850Struct.iExtraDataPtr = icsCANStruct.iExtraDataPtr;
            icsJ1850Struct.MiscData = icsCANStruct.MiscData;
        }

        //设置波特率
        public static int icsneoSetBitRate(int hObject, int BitRate, int NetworkID)
        {
            // Always calls the icsneo backend, whatever device is open. Any exception is swallowed
            // and reported as 0, for example DllNotFoundException when icsneo40.dll cannot be
            // loaded.
            try
            {
                return icsneo.icsneoSetBitRate(hObject, BitRate, NetworkID);
            }
            catch
            {
                return 0;
            }
        }

        //查找连接到电脑的无线设备，可能会有多个
        public static int icsneoFindNeoDevices(uint DeviceTypes, ref StructDefine.NeoDevice[] pNeoDevice, ref int pNumDevices)
        {
            try
            {
                // Each backend is asked in turn. An exception from one is ignored, so a missing
                // driver does not stop discovery by the others.
                FendarenCom.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch
            {

            }

            try
            {
                // CAEAVC02A receives the same array and count after FendarenCom, so it sees
                // whatever values the first call left in them.
                CAEAVC02A.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch
            {

            }

            // nCount tells the icsneo call it may fill one slot, and it comes back holding how
            // many devices that call found.
            int nCount = 1;
            try
            {
                // Writes the icsneo result into the first slot after those already filled. If
                // pNumDevices already equals the array length, the indexer throws and the catch
                // sets nCount to 0. The list then stays as the first two backends left it. The
                // native return value is not examined.
                icsneo.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice[pNumDevices], ref nCount);
            }
            catch
            {
                nCount = 0;
            }
            // For example, 2 devices from the earlier backends plus nCount 1 gives pNumDevices 3
            // and a result of 1. The result is 0 only when the total is 0.
            pNumDevices = pNumDevices + nCount;
            if (pNumDevices > 0)
                return 1;
            return 0;
        }


        //连接设备
        public static int icsneoOpenNeoDevice(ref StructDefine.NeoDevice pNeoDevice, ref int hObject, 
            ref byte bNetworkIDs, int bConfigRead, int bSyncToPC)
        {
            // Stored before dispatch, so every later call uses this device's backend, even if the
            // open itself fails.
            _deviceInfo = pNeoDevice;

            //针对CAE-NEOVI-COM
            if (pNeoDevice.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
            {
                // The caller's bConfigRead and bSyncToPC are not forwarded; every backend receives
                // 1 and 0. On return, hObject holds the handle that the other methods take.
                return FendarenCom.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if(_deviceInfo.DeviceType==(uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return CAEAVC02A.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else
                return icsneo.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
        }

        //关闭当前无线设备
        public static int icsneoClosePort(int hObject, ref int pNumberOfErrors)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
            {
                return FendarenCom.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return CAEAVC02A.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else
            {
                // For icsneo devices the close result is ignored. The handle is then released with
                // icsneoFreeObject and 1 is returned, so hObject must not be used again
                // afterwards.
                icsneo.icsneoClosePort(hObject, ref pNumberOfErrors);
                icsneo.icsneoFreeObject(hObject);
                return 1;
            }
        }

        //读消息
        public static int icsneoGetMessages(int hObject, ref StructDefine.icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
            {
                return FendarenCom.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return CAEAVC02A.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else
            {
                // Passes element 0 by reference as the start of the receive buffer, while the two
                // CAE backends receive the array itself. An empty pMsg therefore throws
                // IndexOutOfRangeException on this path.
                return icsneo.icsneoGetMessages(hObject, ref pMsg[0], ref pNumberOfMessages, ref pNumberOfErrors);
            }
        }

        /// <summary>
        /// Returns whatever the selected backend reports after waiting up to iTimeOut for received
        /// messages.
        /// </summary>
        public static int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut)
        {
            //针对CAE-NEOVI-COM
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);

            //针对CAE-VC02A
            else if(_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return CAEAVC02A.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else
                return icsneo.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
        }

        //发送消息
        public static int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessage pMsg, int lNetworkID, int lNumMessages)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);

            //针对CAE-VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return CAEAVC02A.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else
                return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
        }

        /// <summary>
        /// Handles only two device types. VC02A falls back to the plain transmit call, and
        /// NEOD2VIRDEV_VCANRF40 uses the extended native call. Every other type, CAE_COM included,
        /// returns 0 without sending.
        /// </summary>
        public static int icsneoTxMessageEx(int hObject, ref StructDefine.icsSpyMessage pMsg, uint lNetworkID, uint lNumMessages)
        {
            // Receives the native count of transmitted messages but is then discarded, so callers
            // see only the return code.
            uint pNumTxed = 0;

            //针对CAE-VC02A
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                // Casts the unsigned arguments to int. In the default unchecked context, values
                // above int.MaxValue wrap to negative numbers.
                return CAEAVC02A.icsneoTxMessages(hObject, ref pMsg, (int)lNetworkID, (int)lNumMessages);
            }
            else if(_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.NEOD2VIRDEV_VCANRF40)
                return icsneo.icsneoTxMessagesEx(hObject, ref pMsg, lNetworkID, lNumMessages, ref pNumTxed,0);

            return 0;
        }

        //发送J1850消息
        public static int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessageJ1850 pMsg, int lNetworkID, int lNumMessages)
        {
            // Always sends through icsneo40.dll, whatever device type is open. The J1850 overload
            // of the native import is chosen by the argument's type.
            return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
        }

        //Fire无线卡使用接口
        public static int icsneoGetFireSettings(int hObject, ref StructDefine.SFireSettings pSettings, int iNumBytes)
        {
            // CAE_COM and icsneo devices are served. VC02A returns 0 and leaves pSettings as
            // passed.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);

            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);
        }

        //Fire无线卡使用接口
        public static int icsneoSetFireSettings(int hObject, ref  StructDefine.SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // bSaveToEEPROM is forwarded unchanged to both backends that accept it. VC02A returns
            // 0 without writing anything.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);

            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }

        //VCAN3使用函数
        public static int icsneoGetVCAN3Settings(int hObject, ref  StructDefine.SVCAN3Settings pSettings, int iNumBytes)
        {
            // Same routing as the Fire settings getter. VC02A returns 0 with pSettings untouched.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
        }

        //VCAN4使用函数
        public static int icsneoGetVCAN4Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes)
        {
            // Only icsneo devices report these settings; both CAE types return 0.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return 0;
            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetVCAN412Settings(hObject, ref pSettings, iNumBytes);
        }

        //VCAN3使用函数
        public static int icsneoSetVCAN3Settings(int hObject, ref  StructDefine.SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // CAE_COM and icsneo devices accept VCAN3 settings; VC02A returns 0.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }

        //VCAN4.1使用函数
        public static int icsneoSetVCAN4Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // Only icsneo devices accept these settings; both CAE types return 0 without calling
            // anything.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return 0;
            // 针对VC02A
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetVCAN412Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }

        /// <summary>
        /// The reverse of the Fire and VCAN wrappers: only a VC02A device answers. Every other type
        /// returns 0 and leaves pSettings as passed.
        /// </summary>
        public static int icsneoGetVC02ASetting(int hObject, ref StructDefine.CAEAVC02ASettings pSettings, int iNumBytes)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoGetVC02ASettings(hObject, ref pSettings, iNumBytes);
            else
                return 0;

        }

        //获取算出来的时间戳
        public static int icsneoGetTimeStampForMsg(int hObject, ref  StructDefine.icsSpyMessage pMsg, ref double pTimeStamp)
        {
            // Asks the selected backend for a timestamp for pMsg, which is written into
            // pTimeStamp.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            else

            return icsneo.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
        }

        //针对ExtraData不释放的情况下强制释放gchandle
        public static int icsneoFreeExtraDataGchandle()
        {
            // Only the VC02A backend is called here; for every other type this does nothing. The
            // result is 1 in all cases.
            if(_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
            {
                CAEAVC02A.FreeExtraDataGchandle();
            }

            return 1;
        }

        //LIN帮助函数

        //第一步
        public static int fendarenResetLinSchedule(byte net)
        {
            // Only the two CAE backends implement the LIN schedule helpers; on icsneo devices each
            // helper returns 0 without calling anything. The CAE_COM reset takes no network
            // argument, so net matters only for VC02A.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoResetLinSchedule();
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoResetLinSchedule(net);
            else
                return 0;
        }

        //第二步
        public static int fendarenSetLinScheduleCount(byte num, byte net)
        {
            // Sets how many schedule entries follow; each entry is then written by index through
            // fendarenSetLinScheduleInfo.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleCount(num, net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleCount(num, net);
            else
                return 0;
        }
        //第三步
        public static int fendarenSetLinScheduleInfo(byte index, int MsgId, int delay, byte net)
        {
            // Writes one schedule entry, identified by index, holding a message ID and its delay.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            else
                return 0;
        }
        //第四步 下发数据
        public static int fendarenSetLinScheduleMsgData(StructDefine.icsSpyMessage pMsg, int lNetworkID)
        {
            // Takes a raw message. The overload below takes a RenbeMex.MessageInfo and converts
            // the network enum to its int value instead.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            else
                return 0;
        }

        //第四步 下发数据
        public static int fendarenSetLinScheduleMsgData(RenbeMex.MessageInfo msgInfo, ObneVan.EnumDefine.eNetWorkID net)
        {
            // Same routing as the overload above, with the enum cast to int for both backends.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            else
                return 0;
        }
        //第五步 开始发送
        public static int fendarenSetLinScheduleStart(byte net)
        {
            // Starts the loaded schedule on net; like the other steps, it returns 0 on icsneo
            // devices.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleStart(net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleStart(net);
            else
                return 0;
        }
        //第六步
        public static int fendarenSetLinScheduleStop(byte net)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleStop(net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleStop(net);
            else
                return 0;
        }
        //第七步 不发送
        public static int fendarenSetLinScheduleNotSendID(int MsgId, byte net)
        {
            // Excludes one message ID from sending. fendarenSetLinScheduleSendID below includes it
            // again and takes the same arguments.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleNotSendID(MsgId, net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleNotSendID(MsgId, net);
            else
                return 0;
        }
        //第八步 发送
        public static int fendarenSetLinScheduleSendID(int MsgId, byte net)
        {
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                return FendarenCom.icsneoSetLinScheduleSendID(MsgId, net);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                return CAEAVC02A.icsneoSetLinScheduleSendID(MsgId, net);
            else
                return 0;
        }

        //切换LIN1的Slave/Master模式
        public static int fendarenSwitchSlaver_Master(EnumDefine.eNetWorkID linNetworkID, bool isSlave)
        {
            // Backend results are not returned, and 1 comes back even when no backend is called.
            // So an icsneo device reports success without switching.
            if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_COM)
                FendarenCom.SwitchSlaver_Master(linNetworkID, isSlave);
            else if (_deviceInfo.DeviceType == (uint)ObneVan.EnumDefine.EDeviceType.CAE_VC02A)
                CAEAVC02A.SwitchSlaver_Master(linNetworkID, isSlave);
            return 1;
        }








        //DLL函数说明
       //http://www.intrepidcs.com/support/manuals/npi/docs/API/Basics.html

        public class icsneo
        {

            //查找无线设备，想要什么样的设备就用几号参数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoFindNeoDevices(uint DeviceTypes, ref StructDefine.NeoDevice pNeoDevice, ref int pNumDevices);
            //实验验证Generic USB Device对应DeviceType == 0x00100000

            //设置波特率
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetBitRate(
                int hObject,
                int BitRate,
                int NetworkID
            );

            //打开指定设备
            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenNeoDevice(
                ref StructDefine.NeoDevice pNeoDevice,
                ref int hObject,
                ref byte bNetworkIDs,
                int bConfigRead,
                int bSyncToPC
            );

            //关闭当前设备
            [DllImport("icsneo40.dll")]
            public static extern int icsneoClosePort(
                int hObject,
                ref int pNumberOfErrors
            );

            /// <summary>
            /// Releases a handle. IcsNeo.icsneoClosePort calls it after icsneoClosePort for icsneo
            /// devices, in that order.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern void icsneoFreeObject(int hObject);

            //读消息
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetMessages(
                int hObject,
                ref StructDefine.icsSpyMessage pMsg,
                ref int pNumberOfMessages,
                ref int pNumberOfErrors
            );

            //使用timeout内读取数据
            [DllImport("icsneo40.dll")]
            public static extern int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut);

            //发送消息
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(
                int hObject,
                ref StructDefine.icsSpyMessage pMsg,
                int lNetworkID,
                int lNumMessages
            );

            /// <summary>
            /// Transmit call with unsigned counts. icsneoTxMessageEx passes 0 for reserved and
            /// discards the value returned in NumTxed.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessagesEx(
             int hObject,
             ref StructDefine.icsSpyMessage pMsg,
             UInt32 lNetworkID,
             UInt32 lNumMessages,
             ref UInt32 NumTxed,
             UInt32 reserved
         );

            //发送J1850消息
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(
                int hObject,
                ref StructDefine.icsSpyMessageJ1850 pMsg,
                int lNetworkID,
                int lNumMessages
            );

            //数据传输允许使能
            [DllImport("icsneo40.dll")]
            public static extern int icsneoEnableNetworkRXQueue(
                int hObject,
                int iEnable
            );

            //读取时间戳
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetTimeStampForMsg(
                int hObject,
                ref StructDefine.icsSpyMessage pMsg,
                ref double pTimeStamp
            );

            //读取多帧模式状态
            [DllImport("icsneo40.dll")]
            public static extern void icsneoGetISO15765Status(
                int hObject,
                int lNetwork,
                int lClearTxStatus,
                int lClearRxStatus,
                ref int lTxStatus,
                ref int lRxStatus
            );

            //读配置数据
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetConfiguration(
                int hObject,
                ref byte pData,
                ref int lNumBytes
            );

            //下发配置数据
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSendConfiguration(
                int hObject,
                ref byte pData,
                int lNumBytes
            );

            //Fire使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetFireSettings(
                int hObject,
                ref StructDefine.SFireSettings pSettings,
                int iNumBytes
            );

            //Fire使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetFireSettings(
                int hObject,
                ref  StructDefine.SFireSettings pSettings,
                int iNumBytes,
                int bSaveToEEPROM
            );

            //VCAN3使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN3Settings(
                int hObject,
                ref  StructDefine.SVCAN3Settings pSettings,
                int iNumBytes
            );

            //VCAN4使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN412Settings(
                int hObject,
                ref StructDefine.SVCAN412Settings pSettings,
                int iNumBytes
            );

            //VCAN3使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN3Settings(
                int hObject,
                ref  StructDefine.SVCAN3Settings pSettings,
                int iNumBytes,
                int bSaveToEEPROM
            );

            //VCAN4.1使用函数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN412Settings(
                int hObject,
                ref StructDefine.SVCAN412Settings pSettings,
                int iNumBytes,
                int bSaveToEEPROM
            );


            //读取设备参数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDeviceParameters(
                int hObject,
                ref char pParameter,
                ref char pValues,
                short ValuesLength
            );

            //设置设备参数
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetDeviceParameters(
                int hObject,
                ref char pParmValue,
                ref int pErrorIndex,
                int bSaveToEEPROM
            );

            //返回最近的API错误
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetLastAPIError(
                int hObject,
                ref UInt32 pErrorNumber
            );

            //读取设备错误消息
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorMessages(
                int hObject,
                ref int pErrorMsgs,
                ref int pNumberOfErrors
            );

            //根据错误码读取错误消息
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorInfo(
                int iErrorNumber,
                StringBuilder sErrorDescriptionShort,
                StringBuilder sErrorDescriptionLong,
                ref int iMaxLengthShort,
                ref int iMaxLengthLong,
                ref int lErrorSeverity,
                ref int lRestartNeeded
            );

            //验证句柄是否有效
            [DllImport("icsneo40.dll")]
            public static extern int icsneoValidateHObject(int hObject);

            //获取动态库版本
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDLLVersion();

            //开启套接字服务器
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStartSockServer(
                int hObject,
                int iPort
            );

            //停止套接字服务器
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStopSockServer(
                int hObject
            );

            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenPortEx(
                int lPortNumber,
                int lPortType,
                int lDriverID,
                int lIPAddressMSB,
                int lIPAddressLSBOrBaudRate,
                int lForceConfigRead,
                ref byte bNetworkID,
                ref int hObject
            );
        }
    }

    //在线程里面发送消息的结构体
    public class TxWorkArg
    {
        /// <summary>
        /// Tells the sending thread what to do with this object: TxMsg is set by the frame
        /// constructor and Sleep by the wait constructor.
        /// </summary>
        public TxOp txOp;

        /// <summary>
        /// The frame fields follow icsSpyMessage's ArbIDOrHeader and Data1 to Data8. They keep
        /// their zero defaults in a Sleep job.
        /// </summary>
        public int ArbIDOrHeader = 0;
        public byte Data1 = 0;
        public byte Data2 = 0;
        public byte Data3 = 0;
        public byte Data4 = 0;
        public byte Data5 = 0;
        public byte Data6 = 0;
        public byte Data7 = 0;
        public byte Data8 = 0;
        public byte[] MoreData = null;//CANFD才使用

        public bool IsCanFD = false;
        public bool FdSwitch = false;

        public bool IsLinFrame = false;

        /// <summary>
        /// Payload length. It defaults to 8 in the frame constructor and stays 0 in a Sleep job.
        /// </summary>
        public byte NumberBytesData = 0;
        /// <summary>
        /// The pause in milliseconds. It is set only by the wait constructor and stays 0 for
        /// frames.
        /// </summary>
        public int SleepTime = 0;
        /// <summary>
        /// Both constructors start from CAN1; only the frame constructor can change it, through
        /// net.
        /// </summary>
        public ObneVan.EnumDefine.eNetWorkID Net = ObneVan.EnumDefine.eNetWorkID.CAN1;
        /// <summary>
        /// Builds a send job. The optional parameters default to an 8-byte frame on CAN1 that is
        /// neither LIN nor CAN FD. MoreD is stored by reference, so later changes the caller makes
        /// to that array are seen by the sender.
        /// </summary>
        public TxWorkArg(int ID, byte D1, byte D2, byte D3, byte D4, byte D5, byte D6, byte D7, byte D8, byte[] MoreD, byte NumberBytes = 8, bool isLinFrame = false, ObneVan.EnumDefine.eNetWorkID net = ObneVan.EnumDefine.eNetWorkID.CAN1, bool isCanFD = false, bool fdSwitch = false)
        {
            Net = net;
            txOp = TxOp.TxMsg;
            ArbIDOrHeader = ID;
            Data1 = D1;
            Data2 = D2;
            Data3 = D3;
            Data4 = D4;
            Data5 = D5;
            Data6 = D6;
            Data7 = D7;
            Data8 = D8;

            MoreData = MoreD;

            IsCanFD = isCanFD;
            FdSwitch = fdSwitch;

            NumberBytesData = NumberBytes;
            IsLinFrame = isLinFrame;
        }

        //需要休眠多少毫秒的时候用
        public TxWorkArg(int WaitTime)
        {
            txOp = TxOp.Sleep;

            // NeoDeviceManager.instance is only evaluated when IsLinFrame is true, because &&
            // short-circuits. The condition then also requires the current device's LIN network to
            // be LIN1 or LIN2.
            if (IsLinFrame && (NeoDeviceManager.instance.CurDevice.LinNetWorkID == EnumDefine.eNetWorkID.LIN1 || NeoDeviceManager.instance.CurDevice.LinNetWorkID == EnumDefine.eNetWorkID.LIN2))
            {
                // The baud value is cast to int and divides 1000000 in integer arithmetic. For an
                // int value of 19200 and 8 data bytes: 1000000 / 19200 = 52, (44 + 80) * 52 =
                // 6448, and 1.4 * 6448 / 1000 = 9.03, truncated to 9. A cast value of 0 would
                // throw DivideByZeroException.
                int timeStraw = (int)(1.4 * ((44 + 10 * NumberBytesData) * (1000000/ (int)NeoDeviceManager.instance.CurDevice.LinBaudRateTypes))/1000.0);
                // Adds the computed time only when the requested wait is shorter. With timeStraw
                // 9, a wait of 5 becomes 14, while 20 stays 20.
                if (WaitTime<timeStraw)
                    WaitTime = WaitTime + timeStraw;
            }

            // This is the only field the wait constructor sets besides txOp; Net and the frame
            // fields keep their defaults.
            SleepTime = WaitTime;
        }
    }


}
