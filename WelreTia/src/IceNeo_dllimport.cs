/*
 * Routes CAN, LIN and related device calls either to one of four in-process driver objects or to
 * the native icsneo40.dll, picking the target from the DeviceType of the device most recently
 * opened. icsneoFindNeoDevices asks every driver and then the DLL to fill one shared device array
 * and count. icsneoOpenNeoDevice then stores the chosen entry in _deviceInfo. Most later wrappers
 * choose their branch from that stored type, not from the handle passed in. When a type has no
 * backend for a call, they return a fixed value such as 0, 1, "", false, -1 or null.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace WelreTia
{
    /// <summary>
    /// Apart from the static P/Invoke declarations, all state lives in the instance. Each object
    /// owns its own four driver objects and its own remembered device, so every call about one
    /// opened device has to go through the same instance that opened it.
    /// </summary>
    internal class IceNeo_dllimport
    {
        /// <summary>
        /// Public user32 scroll-bar helpers. SetScrollPos takes the window handle as IntPtr, while
        /// GetScrollPos takes it as a plain int.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
        [DllImport("user32.dll")]
        public static extern int GetScrollPos(int hwnd, int nBar);

        /// <summary>
        /// Backend for DeviceType 2. Several wrappers further down (bus-off send, time span,
        /// terminal-resistor status, LED check, external interrupt) call it whatever device is
        /// open.
        /// </summary>
        private FendarenCom _caeadriver = new FendarenCom();
        /// <summary>
        /// Backend for DeviceType 1024, which is the only type that reaches the VC02A settings,
        /// network on/off and CAN-FD baud calls.
        /// </summary>
        private CAEAVC02A _caeavc02adriver = new CAEAVC02A();
        /// <summary>
        /// Backend for DeviceType 2048. It receives every caeavs01 wrapper call and is the only
        /// backend behind icsneoRxMessages.
        /// </summary>
        private CAEAVS01 _caeavs01driver = new CAEAVS01();
        /// <summary>
        /// Backend for DeviceType 4194305. The caeact01b wrappers at the end of the class call it
        /// without checking the stored type.
        /// </summary>
        private CAEACT01B _caeact01bdriver = new CAEACT01B();
        /// <summary>
        /// Assigned only in icsneoOpenNeoDevice. Every type test in this class reads it, so opening
        /// a second device changes where calls for the first device's handle are routed.
        /// </summary>
        private StructDefine.NeoDevice _deviceInfo;

        /// <summary>
        /// Copies a CAN-layout message field by field into the J1850 layout. The only reshaping is
        /// splitting the CAN arbitration ID into three header bytes; every other field is copied as
        /// it is.
        /// </summary>
        public static void ConvertCANtoJ1850Message(ref StructDefine.icsSpyMessage icsCANStruct, ref StructDefine.icsSpyMessageJ1850 icsJ1850Struct)
        {
            icsJ1850Struct.StatusBitField = icsCANStruct.StatusBitField;
            icsJ1850Struct.StatusBitField2 = icsCANStruct.StatusBitField2;
            icsJ1850Struct.TimeHardware = icsCANStruct.TimeHardware;
            icsJ1850Struct.TimeHardware2 = icsCANStruct.TimeHardware2;
            icsJ1850Struct.TimeSystem = icsCANStruct.TimeSystem;
            // The explicit cast is needed because the source TimeSystem2 and the J1850 TimeSystem2
            // have different types.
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
            // Masking and then dividing takes one byte each, lowest first: ArbIDOrHeader 0x123456
            // gives Header1 0x56, Header2 0x34 and Header3 0x12. Bits above the third byte are
            // dropped, so every Convert.ToByte input stays within 0 to 255.
            icsJ1850Struct.Header1 = System.Convert.ToByte((icsCANStruct.ArbIDOrHeader) & 0xFF);
            icsJ1850Struct.Header2 = System.Convert.ToByte(((0xFF00 & icsCANStruct.ArbIDOrHeader) / 256));
            icsJ1850Struct.Header3 = System.Convert.ToByte(((0xFF0000 & icsCANStruct.ArbIDOrHeader) / 65536));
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

        /// <summary>
        /// Turns a decimal string into lower-case hex with at least two digits. An out-of-range
        /// number such as "-1" or "4294967296" yields the text "Overflow" instead of throwing.
        /// </summary>
        public static string ConvertToHex(string sInput)
        {
            string functionReturnValue = null;
            uint dw = 0;

            try
            {
                // convert string to unsigned integer
                dw = System.Convert.ToUInt32(sInput);
            }

            catch (OverflowException ex)
            {
                // The exception is logged before the "Overflow" text is returned, so callers get a
                // string either way and must compare against "Overflow" to tell a failure apart.
                ExceptionRecords.ExceptionRecord.RecordException(ex);
                //Overflow
                functionReturnValue = "Overflow";
                return functionReturnValue;
            }

            // convert to hex string
            functionReturnValue = string.Format("{0:x2}", dw);
            return functionReturnValue;
        }

        /// <summary>
        /// Calls the DLL for every device type, with no check on _deviceInfo.
        /// </summary>
        public int icsneoSetBitRate(int hObject, int BitRate, int NetworkID)
        {
            try
            {
                int rtn = icsneo.icsneoSetBitRate(hObject, BitRate, NetworkID);
                return rtn;
            }
            catch
            {
                // Any exception, including a missing icsneo40.dll or entry point, becomes 0.
                // Callers therefore cannot tell that apart from a 0 returned by the DLL itself.
                return 0;
            }
        }

        //查找CAE设备
        public int icsneoFindNeoDevices(uint DeviceTypes, ref StructDefine.NeoDevice[] pNeoDevice, ref int pNumDevices)
        {
            // Finds devices across all backends by passing the same array and count, by reference,
            // to each driver in turn. The order is the type-2 driver, the 1024 driver, the 2048
            // driver, the 4194305 driver, and finally icsneo40.dll. A failing backend is logged
            // and skipped, so one absent driver does not stop the search. With four 200 ms pauses
            // the call takes at least 800 ms.
            try
            {
                // The drivers get the caller's array and count directly. Whatever count they leave
                // behind becomes the index the DLL call writes to further down.
                _caeadriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (System.Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }
            // A fixed 200 ms wait follows every driver query, including one that threw.
            Thread.Sleep(200);
            try
            {
                _caeavc02adriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (System.Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }
            Thread.Sleep(200);
            try
            {
                _caeavs01driver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (System.Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }
            Thread.Sleep(200);
            try
            {
                _caeact01bdriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (System.Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }
            Thread.Sleep(200);
            // pt is both input and output for the DLL. Setting it to 1 offers the DLL room for a
            // single device in the one slot passed.
            int pt = 1;
            try
            {
                // Passing pNeoDevice[pNumDevices] by reference hands the DLL the first free slot
                // after the drivers' entries. If pNumDevices equals the array length, the indexer
                // throws before the call and the catch sets pt to 0.
                icsneo.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice[pNumDevices], ref pt);//保持原程序功能
            }
            catch
            {
                // A failed DLL search adds nothing, so the devices the drivers found are still
                // reported.
                pt = 0;
            }
            // The DLL's return value is ignored; only its count is added. Example: the drivers
            // leave 2 and the DLL reports 1, so pNumDevices becomes 3 and the method returns 1.
            pNumDevices = pNumDevices + pt;

            // The result is 1 when any backend found at least one device and 0 when the total is
            // zero, whatever errors were logged on the way.
            if (pNumDevices > 0)
            {
                return 1;
            }
            return 0;
        }

        //断开PC与设备的链接，并释放资源
        public void icsneoFreeObject(int hObject)
        {

            // Always goes to icsneo40.dll, whatever device type is stored.
            icsneo.icsneoFreeObject(hObject);

        }

        //返回设备链接时的故障信息
        public int icsneoGetErrorInfo(int iErrorNumber, StringBuilder sErrorDescriptionShort, StringBuilder sErrorDescriptionLong, ref int iMaxLengthShort, ref int iMaxLengthLong, ref int lErrorSeverity, ref int lRestartNeeded)
        {
            // A direct pass-through to the DLL with no type check. The two StringBuilder arguments
            // are marshalled as writable text buffers for the short and long error descriptions.
            return icsneo.icsneoGetErrorInfo(iErrorNumber, sErrorDescriptionShort, sErrorDescriptionLong, ref iMaxLengthShort, ref iMaxLengthLong, ref lErrorSeverity, ref lRestartNeeded);
        }

        /// <summary>
        /// 读取故障码
        /// </summary>
        public int icsneoGetErrorMessages(int hObject, ref int pErrorMsgs, ref int pNumberOfErrors)
        {
            // A DLL pass-through for every device type, including those served by the driver
            // objects.
            return icsneo.icsneoGetErrorMessages(hObject, ref pErrorMsgs, ref pNumberOfErrors);
        }

        /// <summary>
        /// 与选择的设备建立链接
        /// </summary>
        /// <remarks></remarks>
        public int icsneoOpenNeoDevice(ref StructDefine.NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC)
        {
            // The device is stored before dispatch, so _deviceInfo changes even when the open call
            // that follows fails.
            _deviceInfo = pNeoDevice;
            if (pNeoDevice.DeviceType == 2)
            {
                // The caller's bConfigRead and bSyncToPC are not used. Every branch passes 1 and 0
                // instead.
                return _caeadriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == 4194305)
            {
                return _caeact01bdriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else
            {
                // Any type other than 2, 1024, 2048 and 4194305 is opened through icsneo40.dll,
                // which the other calls also use for such types.
                return icsneo.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
        }

        //关闭设备连接
        public int icsneoClosePort(int hObject, ref int pNumberOfErrors)
        {
            // Closes through the driver matching the stored type. For any other type nothing is
            // called and 1 is returned; releasing a DLL handle is left to icsneoFreeObject.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == 4194305)
            {
                return _caeact01bdriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 接收V-can设备的反馈信息
        /// </summary>
        /// <remarks></remarks>
        public int icsneoGetMessages(int hObject, ref StructDefine.icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors)
        {
            // Types 2, 1024 and 2048 use their drivers. Every other type, including 4194305, goes
            // to the DLL.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else
            {
                // The DLL gets the array's first element by reference, so pMsg must hold at least
                // one element or IndexOutOfRangeException is thrown. pNumberOfMessages and
                // pNumberOfErrors come back through the DLL.
                return icsneo.icsneoGetMessages(hObject, ref pMsg[0], ref pNumberOfMessages, ref pNumberOfErrors);
            }
        }

        public int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut)
        {
            // Same routing as icsneoGetMessages: type 4194305 has no driver branch here and waits
            // through the DLL.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else
            {
                return icsneo.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
        }
        /// <summary>
        /// 发送报文信息到vcan设备对应的网络接口中去 
        /// </summary>
        public int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessage pMsg, int lNetworkID, int lNumMessages, bool linChecksumErr = false)
        {
            // Sends through the stored type's driver, or through the DLL when the type matches
            // none of 2, 1024 and 2048.
            if (_deviceInfo.DeviceType == 2)
            {
                // linChecksumErr reaches only the type-2 driver. The other branches drop it.
                return _caeadriver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages, linChecksumErr);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else
            {
                return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
        }

        public int icsneoTxMessageEx(int hObject, ref StructDefine.icsSpyMessage pMsg, uint lNetworkID, uint lNumMessages)
        {
            // NumTxed only satisfies the ref parameter of icsneoTxMessagesEx. Its value is never
            // read or returned.
            uint NumTxed = 0;
            // The unsigned network ID and count are cast to int for the driver calls. In the
            // default unchecked context, values above int.MaxValue become negative instead of
            // throwing.
            if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoTxMessages(hObject, ref pMsg, (int)lNetworkID, (int)lNumMessages);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoTxMessages(hObject, ref pMsg, (int)lNetworkID, (int)lNumMessages);
            }
            else if (_deviceInfo.DeviceType == 4194304)
            {
                // This branch tests 4194304, not the 4194305 used elsewhere. Any stored type other
                // than 1024, 2048 and 4194304 returns 0 without sending.
                return IceNeo_dllimport.icsneo.icsneoTxMessagesEx(hObject, ref pMsg, lNetworkID, lNumMessages, ref NumTxed, 0);
            }
            else return 0;
        }

        /// <summary>
        /// 接收报文信息到vcan设备对应的网络接口中去 
        /// </summary>
        public int icsneoRxMessages(int hObject, ref StructDefine.icsSpyMessage pMsg, int lNetworkID, int lNumMessages)
        {
            // Receiving by this route exists only for type 2048. For every other type the method
            // returns 0 and pMsg is left untouched.
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoRxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else return 0;
        }

        /// <summary>
        /// 发送报文信息到vcan设备对应的网络接口中去 
        /// </summary>
        /// <remarks></remarks>
        public int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessageJ1850 pMsg, int lNetworkID, int lNumMessages)
        {
            // The J1850 overload never looks at the stored type and always calls the DLL.
            // ConvertCANtoJ1850Message can produce its input.
            return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
        }

        /// <summary>
        /// 增加获取vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoGetFireSettings(int hObject, ref StructDefine.SFireSettings pSettings, int iNumBytes)
        {
            // Fire settings are read from the type-2 driver or the DLL. Types 1024 and 2048 return
            // 0 without reading, so pSettings keeps whatever the caller put in it.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);
            }
        }

        /// <summary>
        /// 增加设置vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoSetFireSettings(int hObject, ref StructDefine.SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // Mirrors the getter's routing. bSaveToEEPROM is passed unchanged to whichever backend
            // handles the write.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            }
        }

        /// <summary>
        /// 增加获取vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoGetVCAN3Settings(int hObject, ref StructDefine.SVCAN3Settings pSettings, int iNumBytes)
        {
            // Same routing as the Fire settings getter, with the VCAN3 layout: driver for type 2,
            // 0 for 1024 and 2048, DLL for every other type.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
            }
        }

        /// <summary>
        /// 增加设置vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoSetVCAN3Settings(int hObject, ref StructDefine.SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // Writes VCAN3 settings with the same type-to-backend mapping as the VCAN3 getter.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            }
        }
        /// <summary>
        /// 增加获取vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoGetVCAN4Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes)
        {
            // No driver serves VCAN4 settings. Types 2, 1024 and 2048 return 0, and every other
            // type maps onto the DLL's VCAN412 export.
            if (_deviceInfo.DeviceType == 2)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoGetVCAN412Settings(hObject, ref pSettings, iNumBytes);
            }
        }

        /// <summary>
        /// 增加设置vcan设备的相关设置
        /// </summary>
        /// <remarks></remarks>
        public int icsneoSetVCAN4Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            // The write side of the VCAN412 mapping, with the same three types returning 0 without
            // writing.
            if (_deviceInfo.DeviceType == 2)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return 0;
            }
            else
            {
                return icsneo.icsneoSetVCAN412Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            }
        }

        public int icsneoGetVC02ASetting(int hObject, ref StructDefine.CAEAVC02ASettings pSettings, int iNumBytes)
        {
            // Only the 1024 driver supplies these settings. For every other type 0 is returned and
            // pSettings is left as the caller passed it.
            if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoGetVC02ASettings(hObject, ref pSettings, iNumBytes);
            }
            return 0;
        }

        /// <summary>
        /// 获取报文时间戳
        /// </summary>
        /// <remarks></remarks>
        public int icsneoGetTimeStampForMsg(int hObject, ref StructDefine.icsSpyMessage pMsg, ref double pTimeStamp)
        {
            // Types 2, 1024 and 2048 get their timestamp from the matching driver. Every other
            // type, 4194305 included, asks the DLL.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            }
            return icsneo.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
        }

        /// <summary>
        /// 释放收数据的固定地址句柄
        /// </summary>
        /// <returns></returns>
        public int icsneoFreeExtraDataGchandle()
        {
            // Only the 1024 and 2048 drivers are asked to release the handle. The method returns 1
            // for every type, so the result does not show whether anything was freed.
            if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.FreeExtraDataGchandle();
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.FreeExtraDataGchandle();
            }
            return 1;
        }

        //Lin log下的lin板设置信息
        public int fendarenResetLinSchedule(byte net)
        {
            // The type-2 driver's reset takes no network, so net matters only on a type-1024
            // device.
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoResetLinSchedule();
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoResetLinSchedule(net);
            }
            return 0;
        }

        /// <summary>
        /// The LIN schedule wrappers below serve only types 2 and 1024. They return the driver's
        /// result, or 0 when the stored type is neither.
        /// </summary>
        public int fendarenSetLinScheduleCount(byte num, byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleCount(num, net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleCount(num, net);
            }
            return 0;
        }

        /// <summary>
        /// index, MsgId, delay and net are forwarded unchanged. This wrapper checks none of them
        /// against the count set by fendarenSetLinScheduleCount.
        /// </summary>
        public int fendarenSetLinScheduleInfo(byte index, int MsgId, int delay, byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            }
            return 0;
        }

        /// <summary>
        /// Takes the message by value, so any change the driver makes to pMsg is not seen by the
        /// caller.
        /// </summary>
        public int fendarenSetLinScheduleMsgData(StructDefine.icsSpyMessage pMsg, int lNetworkID)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            }

            return 0;
        }

        /// <summary>
        /// An overload for MessageInfo input that casts the network enum to its int value before
        /// handing it to the same driver method names.
        /// </summary>
        public int fendarenSetLinScheduleMsgData(MessageInfo msgInfo, EnumDefine.eNetWorkID net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            }
            return 0;
        }

        /// <summary>
        /// Both the start and stop wrappers pass net to the driver for types 2 and 1024 and return
        /// 0 for every other type.
        /// </summary>
        public int fendarenSetLinScheduleStart(byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleStart(net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleStart(net);
            }
            return 0;
        }

        public int fendarenSetLinScheduleStop(byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleStop(net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleStop(net);
            }
            return 0;
        }


        /// <summary>
        /// Excludes one message ID from the schedule of the given network. The routing and the 0
        /// fallback match the other LIN wrappers.
        /// </summary>
        public int fendarenSetLinScheduleNotSendID(int MsgId, byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleNotSendID(MsgId, net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleNotSendID(MsgId, net);
            }

            return 0;
        }


        /// <summary>
        /// The counterpart of fendarenSetLinScheduleNotSendID, with the same two-type routing.
        /// </summary>
        public int fendarenSetLinScheduleSendID(int MsgId, byte net)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.icsneoSetLinScheduleSendID(MsgId, net);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.icsneoSetLinScheduleSendID(MsgId, net);
            }

            return 0;
        }

        /* Fendaren Common */
        // 开关 Network功能接口
        public int fendarenSetNetStatus(EnumDefine.eNetWorkID net, bool enable)
        {
            // Returns 1 only when the call reached the 1024 driver, so the result reports routing
            // and not whether the network actually changed state.
            if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SetNetStatus(net, enable);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 for every type, even when the stored type is not 2 and no baud rate was set.
        /// </summary>
        public int fendarenSetBaudLIN(uint setType, uint baud)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                _caeadriver.SetBaudLIN(setType, baud);
            }
            return 1;
        }

        /// <summary>
        /// The 1024 variant of the LIN baud setter. It likewise returns 1 whether or not the call
        /// was made.
        /// </summary>
        public int caeavc02aSetBaudLIN(EnumDefine.eNetWorkID net, uint baud)
        {
            if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SetBaudLIN(net, baud);
            }
            return 1;
        }

        /// <summary>
        /// The optional mode and ackmode default to 0 and open to true. All of them are forwarded
        /// only to the type-2 driver, and 1 is returned for every type.
        /// </summary>
        public int fendarenSetBaudCAN(byte type, uint baud, byte mode = 0, byte ackmode = 0, bool open = true)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                _caeadriver.SetBaudCAN(type, baud, mode, ackmode, open);
            }
            return 1;
        }

        /// <summary>
        /// Sets CAN baud per network on a 1024 device. There is no open argument, and the result is
        /// always 1.
        /// </summary>
        public int caeavc02aSetBaudCAN(EnumDefine.eNetWorkID net, uint baud, byte mode = 0, byte ackmode = 0)
        {
            if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SetBaudCAN(net, baud, mode, ackmode);
            }
            return 1;
        }

        /// <summary>
        /// CAN-FD 网络波特率配置
        /// </summary>
        /// <param name="net">网络</param>
        /// <param name="baud">波特率:500/1000/1500/2000Kb/s</param>
        public int caeavc02aSetBaudCANFD(EnumDefine.eNetWorkID net, uint baud)
        {
            // Forwarded only for type 1024. The baud value is not checked here, and 1 is returned
            // in every case.
            if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SetBaudFDCAN(net, baud);
            }
            return 1;
        }


        /// <summary>
        /// Both LIN-capable drivers (2 and 1024) accept this call. It returns 1 for every type.
        /// </summary>
        public int fendarenSwitchSlaver_Master(EnumDefine.eNetWorkID linNetworkID, bool isSlave)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                _caeadriver.SwitchSlaver_Master(linNetworkID, isSlave);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SwitchSlaver_Master(linNetworkID, isSlave);
            }
            return 1;
        }

        /// <summary>
        /// Calls the type-2 driver whatever device is open and always returns 1.
        /// </summary>
        public int fendarenBusOffSendMessage(byte[] buffer)
        {
            _caeadriver.BusOffSendMessage(buffer);
            return 1;
        }

        /// <summary>
        /// Like the next two wrappers, this uses the type-2 driver with no type check. The list is
        /// handed over as it is.
        /// </summary>
        public int fendarenSetTimeSpan(System.Collections.Generic.List<long> value)
        {
            _caeadriver.SetTimeSpan(value);
            return 1;
        }

        public System.Collections.Generic.List<long> fendarenGetTimeSpan()
        {
            return _caeadriver.GetTimeSpan();
        }


        /// <summary>
        /// A void wrapper: for types other than 2 and 1024 it does nothing and gives no sign of it.
        /// </summary>
        public void fendarenSwitchTerminalRes(EnumDefine.eNetWorkID networkID, bool value)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                _caeadriver.SwitchTerminalRes(networkID, value);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                _caeavc02adriver.SwitchTerminalRes(networkID, value);
            }
        }

        /// <summary>
        /// Reads the status from the type-2 driver for every device type, even when a different
        /// type was opened.
        /// </summary>
        public bool[] fendarenAskTerminalResStatus()
        {
            return _caeadriver.AskTerminalResStatus();
        }

        /// <summary>
        /// 读取软件版本
        /// </summary>
        public string fendarenAsk4Vision()
        {
            //版本号
            if (_deviceInfo.DeviceType == 2)
            {
                // Type 2048 answers through its driver's Ask4SoftVision. Any type other than 2,
                // 1024 and 2048 gets an empty string.
                return _caeadriver.Ask4Vision();
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.Ask4Vision();
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.Ask4SoftVision();
            }
            return "";
        }

        /// <summary>
        /// 用于固件版本比较是否需要升级用
        /// 2.VC02新版本:  "20170720" FirmRev >= "20170720";  字母在Revision Release  之后 
        /// 5.VC02旧版本:  "201611"
        /// </summary>
        /// <returns></returns>
        public string fendarenAsk4Vision_VC02()
        {
            //版本号
            if (_deviceInfo.DeviceType == 2)
            {
                // Only type 2 is answered. Every other type gets an empty string, which callers
                // comparing version strings receive as a value, not an error.
                return _caeadriver.Ask4Vision_VC02();
            }
            return "";
        }

        /// <summary>
        /// 读取硬件版本
        /// </summary>
        public string fendarenAsk4HardVision()
        {
            //硬版本
            if (_deviceInfo.DeviceType == 2)
            {
                // Hardware version, with the same three-type routing and empty-string fallback as
                // the software version.
                return _caeadriver.Ask4HardVision();
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.Ask4HardVision();
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.Ask4HardVision();
            }
            return "";
        }

        /// <summary>
        /// DXR_CW 器件调试，查询是否包含Led指令
        /// </summary>
        /// <returns></returns>
        public bool fendarenIsSendLeadCommand()
        {
            // Always asks the type-2 driver, whatever device is open.
            return _caeadriver.IsSendLeadCommand();
        }

        /// <summary>
        /// Loads a firmware image through the stored type's driver and returns false for any
        /// unlisted type.
        /// </summary>
        public bool fendarenLoadBin(byte[] bins, bool flash = false)
        {
            if (_deviceInfo.DeviceType == 2)
            {
                return _caeadriver.LoadBin(bins, flash);
            }
            else if (_deviceInfo.DeviceType == 1024)
            {
                return _caeavc02adriver.LoadBin(bins, flash);
            }
            else if (_deviceInfo.DeviceType == 2048)
            {
                // The 2048 driver's LoadBin takes no flash flag, so flash has no effect on a
                // type-2048 device.
                return _caeavs01driver.LoadBin(bins);
            }
            else if (_deviceInfo.DeviceType == 4194305)
            {
                // Type 4194305 is always passed false, ignoring the caller's flash argument.
                return _caeact01bdriver.LoadBin(bins, false);
            }

            return false;
        }

        /* vs01 */
        public int caseSetExternalInterrupt(byte mode)
        {
            // Reaches the type-2 driver regardless of the stored type, despite sitting among the
            // type-2048 wrappers.
            return _caeadriver.SetExternalInterrupt(mode);
        }

        public int caeavs01ReadCmdIDReq_For_S700(byte net)
        {
            // The int-returning 2048 wrappers report 1 once the call was forwarded and 0 for any
            // other type. The driver's own outcome is not returned.
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.ReadCmdIDReq_For_S700(net);
                return 1;
            }
            return 0;
        }

        public int caeavs01ChangeCommandIdInfo_For_S700(int commandID, byte len)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.ChangeCommandIdInfo_For_S700(commandID, len);
                return 1;
            }
            return 0;
        }

        public int caeavs01SetBaudrate(byte type, uint baud)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetBaudrate_VS01(type, baud);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The bool and string IO wrappers return the 2048 driver's answer. For other types they
        /// return false or an empty string without contacting any device.
        /// </summary>
        public bool caeavs01SetIOtype(byte ioNum, int type)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.setIOtype(ioNum, type);
            }
            return false;
        }

        public bool caeavs01SetIOStatus(byte ioNum, bool status)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.setIOStatus(ioNum, status);
            }
            return false;
        }

        public string caeavs01GetIOStatus(byte ioNum)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.getIOStatus(ioNum);
            }
            return "";
        }

        public bool caeavs01SetIO_PWM(byte ioNum, int frequence, byte duty)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.setIO_PWM(ioNum, frequence, duty);
            }
            return false;
        }

        public string caeavs01GetIO_ADvalue(byte ioNum)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.getIO_ADvalue(ioNum);
            }
            return "";
        }

        public bool caeavs01SetInterruptIOnum_Maxi(byte ioNum)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.setInterruptIOnum_Maxi(ioNum);
            }
            return false;
        }

        /// <summary>
        /// -1 marks a type other than 2048, so callers can tell it apart from any interrupt IO
        /// number the driver returns.
        /// </summary>
        public int caeavs01GetInterruptIOnum_Maxi()
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.getInterruptIOnum_Maxi();
            }
            return -1;
        }

        /// <summary>
        /// The void 2048 wrappers from here on do nothing on other device types. Callers get no
        /// result telling them whether the setting was applied.
        /// </summary>
        public void caeavs01SetInterruptEvent_RxMsg(byte interruptNum, byte eventNum, int cmdID, byte len, byte netID)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetInterruptEvent_RxMsg(interruptNum, eventNum, cmdID, len, netID);
            }
        }

        public void caeavs01SetInterruptEvent_RxMsg_S700(byte interruptNum, byte eventNum, byte netID)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetInterruptEvent_RxMsg_S700(interruptNum, eventNum, netID);
            }
        }

        public void caeavs01SetInterruptEvent_TxMsg(byte interruptNum, byte eventNum, int cmdID, string data, byte netID)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetInterruptEvent_TxMsg(interruptNum, eventNum, cmdID, data, netID);
            }
        }

        public void caeavs01SetInterruptEvent_None(byte interruptNum, byte eventNum)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetInterruptEvent_None(interruptNum, eventNum);
            }
        }

        public void caeavs01SetInterruptEventIO(byte eventNum, byte ioNum, bool open, bool highTrigger)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetInterruptEventIO(eventNum, ioNum, open, highTrigger);
            }
        }

        public void caeavs01SetTouchInterruptIO(byte eventNum)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetTouchInterruptIO(eventNum);
            }
        }

        public void caeavs01SetScheduleCount(byte len)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetScheduleCount_VS01(len);
            }
        }

        /// <summary>
        /// Start and stop share one driver call and differ only in the true or false they pass.
        /// </summary>
        public void caeavs01SetScheduleStart()
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetScheduleState_VS01(true);
            }
        }

        public void caeavs01SetScheduleStop()
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetScheduleState_VS01(false);
            }
        }

        /// <summary>
        /// Only delay1 is required. The four later delays default to 0 and are always passed, so
        /// the driver always receives five values.
        /// </summary>
        public void caeavs01SetScheduleDelay(int delay1, int delay2 = 0, int delay3 = 0, int delay4 = 0, int delay5 = 0)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetScheduleDelay_VS01(delay1, delay2, delay3, delay4, delay5);
            }
        }

        /// <summary>
        /// Optional cmdID, len and data default to 0, 0 and an empty string. They are forwarded
        /// unchanged whatever command type is given.
        /// </summary>
        public void caeavs01SetScheduleEvent(byte eventNum, eCommandType type, byte netID, int cmdID = 0, int len = 0, string data = "")
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetScheduleEvent_VS01(eventNum, type, netID, cmdID, len, data);
            }
        }

        /// <summary>
        /// Trigger start and stop map onto the driver's SetDeviceTriggerState with true and false,
        /// mirroring the schedule pair above.
        /// </summary>
        public void caeavs01SetDeviceTriggerStart()
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerState(true);
            }
        }

        public void caeavs01SetDeviceTriggerStop()
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerState(false);
            }
        }

        public void caeavs01SetDeviceTriggerCount(byte cnt)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerCount(cnt);
            }
        }

        /// <summary>
        /// Sets the content of one trigger: pattern, network and command ID are forwarded under
        /// triggerNum for a 2048 device only.
        /// </summary>
        public void caeavs01SetDeviceTriggerContent(byte triggerNum, string pattern, byte triggerNetId, int triggerCmdId)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerContent(triggerNum, pattern, triggerNetId, triggerCmdId);
            }
        }

        /// <summary>
        /// index and offset default to 0. The offset is signed (sbyte), so it can hold values from
        /// -128 to 127.
        /// </summary>
        public void caeavs01SetDeviceTriggerType(byte triggerNum, eTriggerEventType type, byte triggerEventNum, byte index = 0, sbyte offset = 0)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerType(triggerNum, type, triggerEventNum, index, offset);
            }
        }

        public void caeavs01SetDeviceTriggerEvent_SpecialRead(byte triggerNum, byte eventNetId, int eventCmdId)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerEvent_SpecialRead(triggerNum, eventNetId, eventCmdId);
            }
        }

        public void caeavs01SetDeviceTriggerEvent_Normal(byte triggerNum, eCommandType type, byte netID, int cmdID = 0, int len = 0, string data = "")
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerEvent_Normal(triggerNum, type, netID, cmdID, len, data);
            }
        }

        /// <summary>
        /// Passes a raw command byte array to the driver for the given trigger. Neither the array
        /// nor its length is checked here.
        /// </summary>
        public void caeavs01SetDeviceTriggerEvent_EX(byte triggerNum, byte[] cmd)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetDeviceTriggerEvent_EX(triggerNum, cmd);
            }
        }

        public void caeavs01TxCanMessage(int id, string data)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.TxCanMessage_VS01(id, data);
            }
        }


        /// <summary>
        /// Returns null for any type other than 2048, so callers must check the result before using
        /// it as a list.
        /// </summary>
        public System.Collections.Generic.List<TouchPointInfo> caeavs01GetTouchPoints(eTouchChip chiptype)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                return _caeavs01driver.ReadTouchPoint(chiptype);
            }
            return null;
        }

        /// <summary>
        /// 扩展host与maxi_A60之间支持多种通讯方式
        /// </summary>
        /// <param name="touchchip"></param>
        /// <param name="state"></param>
        /// <param name="touchacquiretype"></param>
        public void caeavs01SetTouchSwith(eTouchChip touchchip, bool state, eTouchAcquireType touchacquiretype = eTouchAcquireType.Polling)
        {
            // The acquire type defaults to polling. The chip, state and acquire type all go to the
            // 2048 driver, and nothing happens for other types.
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetTouchSwith(touchchip, state, touchacquiretype);
            }
        }

        /// <summary>
        /// 设置MAXI_S700设备的协议类型
        /// </summary>
        /// <param name="p"></param>
        public void caeavs01SetProductProtocol(eProductProtocol p)
        {
            // Forwards the protocol choice only to a type-2048 device; other types ignore the
            // call.
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.SetProductProtocol(p);
            }
        }

        /// <summary>
        /// Replaces the driver's boot ID list, not extends it. bootIdList must not be null, because
        /// the foreach would throw.
        /// </summary>
        public void caeavs01SetBootCmdIdForV71(System.Collections.Generic.List<string> bootIdList)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.listBootId_ForV71.Clear();
                foreach (string id in bootIdList)
                {
                    // AllowHexSpecifier reads plain hex digits without a "0x" prefix: "7E0"
                    // becomes 2016 and "0x7E0" throws FormatException. Because the list was
                    // cleared first, a bad entry leaves only the IDs parsed before it.
                    _caeavs01driver.listBootId_ForV71.Add(int.Parse(id, System.Globalization.NumberStyles.AllowHexSpecifier));
                }
            }
        }

        /// <summary>
        /// Same clear-then-parse behaviour as the boot ID setter, applied to the driver's
        /// application ID list.
        /// </summary>
        public void caeavs01SetAppCmdIdForV71(System.Collections.Generic.List<string> appIdList)
        {
            if (_deviceInfo.DeviceType == 2048)
            {
                _caeavs01driver.listAppId_ForV71.Clear();
                foreach (string id in appIdList)
                {
                    _caeavs01driver.listAppId_ForV71.Add(int.Parse(id, System.Globalization.NumberStyles.AllowHexSpecifier));
                }
            }
        }


        public System.Collections.Generic.List<byte> caeact01brxValues()
        {
            // No type check. ToList copies the driver's values into a new list, so changing the
            // returned list does not change the driver's data.
            return _caeact01bdriver.ReadBFunc().ToList();
        }
        public void caeact01brxValuesClear()
        {
            // Like the other caeact01b wrappers, this reaches the 4194305 driver whatever type is
            // stored.
            _caeact01bdriver.ReadBFuncClear();
        }

        public System.Collections.Generic.List<byte> caeact01brxlastValues()
        {
            // Returns a new list copied from the driver's latest values.
            return _caeact01bdriver.LastReadB().ToList();
        }
        /// <summary>
        /// isautocrc defaults to true and is passed on with the bytes.
        /// </summary>
        public int caeact01bTx(byte[] b, bool isautocrc = true)
        {
            int result = 0; 

            _caeact01bdriver.icsneoTxMessages(b,  isautocrc);

            // result is never reassigned, so this method always returns 0 whatever the driver did
            // with the bytes.
            return result;
        }


        /* Encapsulate DLL */
        public class icsneo
        {
            /// <summary>
            /// The nested icsneo class declares P/Invoke entry points into icsneo40.dll. The DLL is
            /// loaded on the first call, so a missing file or export shows up then as
            /// DllNotFoundException or EntryPointNotFoundException.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoFindNeoDevices(uint DeviceTypes, ref StructDefine.NeoDevice pNeoDevice, ref int pNumDevices);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenNeoDevice(ref StructDefine.NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoClosePort(int hObject, ref int pNumberOfErrors);
            [DllImport("icsneo40.dll")]
            public static extern void icsneoFreeObject(int hObject);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetMessages(int hObject, ref StructDefine.icsSpyMessage pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors);
            /// <summary>
            /// The two icsneoTxMessages overloads bind to the same export and differ only in the
            /// struct layout marshalled for pMsg.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessageJ1850 pMsg, int lNetworkID, int lNumMessages);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(int hObject, ref StructDefine.icsSpyMessage pMsg, int lNetworkID, int lNumMessages);
            /// <summary>
            /// The extended send reports the number of messages sent through NumTxed and takes a
            /// final reserved argument, which the wrapper above passes as 0.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessagesEx(int hObject, ref StructDefine.icsSpyMessage pMsg, uint lNetworkID, uint lNumMessages, ref uint NumTxed, uint reserved);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoEnableNetworkRXQueue(int hObject, int iEnable);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetTimeStampForMsg(int hObject, ref StructDefine.icsSpyMessage pMsg, ref double pTimeStamp);
            [DllImport("icsneo40.dll")]
            public static extern void icsneoGetISO15765Status(int hObject, int lNetwork, int lClearTxStatus, int lClearRxStatus, ref int lTxStatus, ref int lRxStatus);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetConfiguration(int hObject, ref byte pData, ref int lNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSendConfiguration(int hObject, ref byte pData, int lNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetFireSettings(int hObject, ref StructDefine.SFireSettings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetFireSettings(int hObject, ref StructDefine.SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN3Settings(int hObject, ref StructDefine.SVCAN3Settings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN3Settings(int hObject, ref StructDefine.SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN412Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN412Settings(int hObject, ref StructDefine.SVCAN412Settings pSettings, int iNumBytes, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetBitRate(int hObject, int BitRate, int NetworkID);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDeviceParameters(int hObject, ref char pParameter, ref char pValues, short ValuesLength);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetDeviceParameters(int hObject, ref char pParmValue, ref int pErrorIndex, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetLastAPIError(int hObject, ref uint pErrorNumber);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorMessages(int hObject, ref int pErrorMsgs, ref int pNumberOfErrors);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorInfo(int iErrorNumber, System.Text.StringBuilder sErrorDescriptionShort, System.Text.StringBuilder sErrorDescriptionLong, ref int iMaxLengthShort, ref int iMaxLengthLong, ref int lErrorSeverity, ref int lRestartNeeded);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoValidateHObject(int hObject);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDLLVersion();
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStartSockServer(int hObject, int iPort);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStopSockServer(int hObject);

            /// <summary>
            /// Opens a port by number, type and driver, passing the address or baud rate as
            /// separate int arguments. The network ID and the handle come back by reference.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenPortEx(int lPortNumber, int lPortType, int lDriverID, int lIPAddressMSB, int lIPAddressLSBOrBaudRate, int lForceConfigRead, ref byte bNetworkID, ref int hObject);
        }
    }
}
