/*
 * Routes device operations either to one of five vendor drivers or to the icsneo40.dll native
 * library, picking the target from the device type stored when a device was last opened.
 * IceNeo_dllimport keeps one instance of each vendor driver and a copy of the opened NeoDevice.
 * Nearly every public method compares that stored type with eDeviceType values and forwards to the
 * matching driver. When no branch matches, a method either falls through to the native entry point
 * or returns a fixed value such as 0, 1, false, an empty string, -1 or null. Device discovery is
 * different: it runs every vendor driver in turn, then lets the native search append its result
 * after them in the same array. The nested icsneo class holds the raw native declarations, and the
 * outer methods add dispatch, fixed open flags and exception handling around them.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ExceptionRecords;
using WelreTia.StructDefine;
using WelreTia.EnumDefine;

namespace WelreTia
{
    /// <summary>
    /// One instance serves one open device at a time, because every dispatching method reads the
    /// single stored _deviceInfo. Opening another device on the same instance replaces that stored
    /// type, so later calls made for the first device's handle are routed by the second device's
    /// type.
    /// </summary>
    class IceNeo_dllimport
    {
        /// <summary>
        /// Plain P/Invoke declarations with no handling of their own. A missing icsneo40.dll or
        /// entry point raises DllNotFoundException or EntryPointNotFoundException at the first
        /// call. Of the outer methods, only icsneoSetBitRate and icsneoFindNeoDevices catch those
        /// exceptions; the other forwarding methods let them reach the caller.
        /// </summary>
        public class icsneo
        {
            #region Find and Open and Close
            [DllImport("icsneo40.dll")]
            public static extern int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice pNeoDevice, ref int pNumDevices);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC);
            /// <summary>
            /// For native devices, the outer icsneoClosePort calls this function and then
            /// icsneoFreeObject on the same handle, in that order.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoClosePort(int hObject, ref int pNumberOfErrors);
            [DllImport("icsneo40.dll")]
            public static extern void icsneoFreeObject(int hObject);
            #endregion

            #region Tx and Read
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetMessages(int hObject, ref icsSpyMessage pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors);
            /// <summary>
            /// The two icsneoTxMessages overloads share one entry point and differ only in the
            /// struct that is marshalled. C# picks the overload from the argument type, so an
            /// icsSpyMessageJ1850 built by ConvertCANtoJ1850Message goes through this form.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(int hObject, ref icsSpyMessageJ1850 pMsg, int lNetworkID, int lNumMessages);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages);
            /// <summary>
            /// The outer icsneoTxMessageEx passes 0 for reserved and ignores the NumTxed count
            /// written back here.
            /// </summary>
            [DllImport("icsneo40.dll")]            
            public static extern int icsneoTxMessagesEx(int hObject, ref icsSpyMessage pMsg, uint lNetworkID, uint lNumMessages, ref uint NumTxed, uint reserved);            
            [DllImport("icsneo40.dll")]
            public static extern int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoEnableNetworkRXQueue(int hObject, int iEnable);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp);
            [DllImport("icsneo40.dll")]
            public static extern void icsneoGetISO15765Status(int hObject, int lNetwork, int lClearTxStatus, int lClearRxStatus, ref int lTxStatus, ref int lRxStatus);
            #endregion

            #region Firmware
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetConfiguration(int hObject, ref byte pData, ref int lNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSendConfiguration(int hObject, ref byte pData, int lNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM);            
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetVCAN412Settings(int hObject, ref SVCAN412Settings pSettings, int iNumBytes);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetVCAN412Settings(int hObject, ref SVCAN412Settings pSettings, int iNumBytes, int bSaveToEEPROM);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetBitRate(int hObject, int BitRate, int NetworkID);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDeviceParameters(int hObject, ref char pParameter, ref char pValues, short ValuesLength);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoSetDeviceParameters(int hObject, ref char pParmValue, ref int pErrorIndex, int bSaveToEEPROM);
            #endregion

            #region Error
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetLastAPIError(int hObject, ref uint pErrorNumber);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorMessages(int hObject, ref int pErrorMsgs, ref int pNumberOfErrors);
            /// <summary>
            /// Both StringBuilder arguments are marshalled as ANSI text buffers, because none of
            /// these DllImport attributes sets a CharSet. The two lengths, the severity and the
            /// restart flag all travel by ref.
            /// </summary>
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetErrorInfo(int iErrorNumber, StringBuilder sErrorDescriptionShort, StringBuilder sErrorDescriptionLong,
              ref int iMaxLengthShort, ref int iMaxLengthLong, ref int lErrorSeverity, ref int lRestartNeeded);
            #endregion

            #region DLL Version & App Version
            [DllImport("icsneo40.dll")]
            public static extern int icsneoValidateHObject(int hObject);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoGetDLLVersion();
            #endregion

            #region Socket Server
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStartSockServer(int hObject, int iPort);
            [DllImport("icsneo40.dll")]
            public static extern int icsneoStopSockServer(int hObject);
            #endregion

            [DllImport("icsneo40.dll")]
            public static extern int icsneoOpenPortEx(int lPortNumber, int lPortType, int lDriverID, int lIPAddressMSB, int lIPAddressLSBOrBaudRate, int lForceConfigRead, ref byte bNetworkID, ref int hObject);
        }
        #region Import User32.dll
        /// <summary>
        /// The two scroll-bar imports take the window handle as different types, IntPtr in
        /// SetScrollPos and int in GetScrollPos, so each caller has to convert the handle to the
        /// type its import expects.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
        [DllImport("user32.dll")]
        public static extern int GetScrollPos(int hwnd, int nBar);
        #endregion
        /// <summary>
        /// Copies a CAN-style message into the J1850 layout field by field. Every field maps one to
        /// one except ArbIDOrHeader, which is split into three header bytes, and TimeSystem2, which
        /// is cast to Int32. The destination is passed by ref, so the caller's struct is updated in
        /// place.
        /// </summary>
        public static void ConvertCANtoJ1850Message(ref icsSpyMessage icsCANStruct, ref icsSpyMessageJ1850 icsJ1850Struct)
        {
            icsJ1850Struct.StatusBitField = icsCANStruct.StatusBitField;
            icsJ1850Struct.StatusBitField2 = icsCANStruct.StatusBitField2;
            icsJ1850Struct.TimeHardware = icsCANStruct.TimeHardware;
            icsJ1850Struct.TimeHardware2 = icsCANStruct.TimeHardware2;
            icsJ1850Struct.TimeSystem = icsCANStruct.TimeSystem;
            icsJ1850Struct.TimeSystem2 = (Int32)icsCANStruct.TimeSystem2;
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
            // Header1, Header2 and Header3 take bytes 0, 1 and 2 of ArbIDOrHeader, lowest byte
            // first. Masking before the division keeps each result within 0..255, so
            // Convert.ToByte does not overflow. Example: 0x123456 gives Header1 0x56, Header2 0x34
            // and Header3 0x12, and any fourth byte is dropped.
            icsJ1850Struct.Header1 = Convert.ToByte(icsCANStruct.ArbIDOrHeader & 0xFF);
            icsJ1850Struct.Header2 = Convert.ToByte((0xFF00 & icsCANStruct.ArbIDOrHeader) / 0x100);
            icsJ1850Struct.Header3 = Convert.ToByte((0xFF0000 & icsCANStruct.ArbIDOrHeader) / 0x10000);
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
        /// Parses sInput as a decimal unsigned integer and returns it as lowercase hex with at
        /// least two digits. For example "10" gives "0a", "255" gives "ff" and "4096" gives "1000".
        /// </summary>
        public static string ConvertToHex(string sInput)
        {
            string TempStr;
            uint TempInt = 0;
            try
            {
                // Convert.ToUInt32 returns 0 for a null string, so null yields "00". Negative or
                // too-large input such as "-1" or "4294967296" throws OverflowException, which is
                // recorded and turned into the text "Overflow". Non-numeric text throws
                // FormatException, which is not caught here and reaches the caller.
                TempInt = Convert.ToUInt32(sInput);
            }
            catch (OverflowException ex)
            {
                ExceptionRecord.RecordException(ex);
                TempStr = "Overflow";
                return TempStr;
            }
            TempStr = String.Format("{0:x2}", TempInt);
            return TempStr;
        }

        /// <summary>
        /// Calls the native library directly, with no device-type dispatch. Any exception, such as
        /// a missing DLL, becomes the return value 0 and is not recorded; otherwise the native
        /// result is returned unchanged.
        /// </summary>
        public int icsneoSetBitRate(int hObject, int BitRate, int NetworkID)
        {
            try
            {
                return icsneo.icsneoSetBitRate(hObject, BitRate, NetworkID);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// One driver per vendor device family, created together with this object and kept for its
        /// lifetime. Discovery calls all five drivers, each dispatching method calls at most one of
        /// them, and the CAEACT01B helpers at the end call their drivers with no type check.
        /// </summary>
        FendarenCom _caeadriver = new FendarenCom();
        CAEAVC02A _caeavc02adriver = new CAEAVC02A();
        CAEAVS01 _caeavs01driver = new CAEAVS01();
        CAEACT01B _caeact01bdriver = new CAEACT01B();
        CAEACT01B_RS485 _caeact01b_rs485driver = new CAEACT01B_RS485();

        /// <summary>
        /// Assigned only in icsneoOpenNeoDevice, so icsneoOpenNeoDevice has to run before any
        /// dispatching method for calls to reach the intended driver.
        /// </summary>
        private NeoDevice _deviceInfo;
        #region 开放的API调用接口
        /// <summary>
        /// Searches the vendor drivers in a fixed order and then the native library, with all of
        /// them sharing one array and one running count. Because pNeoDevice and pNumDevices are
        /// passed by ref, each search sees the entries and the count the previous one left, and any
        /// search may even replace the array. A driver that throws is logged through
        /// ExceptionRecord.RecordException, and the remaining searches still run.
        /// </summary>
        public int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices)
        {
            try
            {
                _caeadriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            // Pauses 200 ms after the first, second, third and fifth driver searches, but not
            // between the CAEACT01B and CAEACT01B_RS485 searches. That adds 800 ms to every call,
            // even when nothing is found.
            System.Threading.Thread.Sleep(200);
            try
            {
                _caeavc02adriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            System.Threading.Thread.Sleep(200);
            try
            {
                _caeavs01driver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            System.Threading.Thread.Sleep(200);
            try
            {
                _caeact01bdriver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            try
            {
                _caeact01b_rs485driver.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice, ref pNumDevices);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            System.Threading.Thread.Sleep(200);
            // temp goes in as 1, and the native search receives the slot just past the vendor
            // results, pNeoDevice[pNumDevices]. If that slot does not exist, the indexing throws
            // IndexOutOfRangeException inside the try. For example, drivers that fill a
            // five-element array leave pNumDevices at 5. In that case, or when the DLL is missing,
            // temp becomes 0 and nothing is added.
            int temp = 1;
            try
            {
                icsneo.icsneoFindNeoDevices(DeviceTypes, ref pNeoDevice[pNumDevices], ref temp);
            }
            catch
            {
                temp = 0;
            }
            // The native call's return value is ignored, and only the value left in temp is added.
            // Example: drivers leave pNumDevices at 2 and temp comes back as 1, so the count
            // becomes 3 and the method returns 1. With no vendor devices and a failing native
            // call, the count stays 0 and the method returns 0.
            pNumDevices += temp;
            if (pNumDevices > 0)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Always goes to the native library, whatever the device type. For native devices,
        /// icsneoClosePort has already passed the handle to this same call.
        /// </summary>
        public void icsneoFreeObject(int hObject)
        {
            icsneo.icsneoFreeObject(hObject);
        }

        /// <summary>
        /// 获取通信错误信息
        /// </summary>
        /// <param name="iErrorNumber"></param>
        /// <param name="sErrorDescriptionShort"></param>
        /// <param name="sErrorDescriptionLong"></param>
        /// <param name="iMaxLengthShort"></param>
        /// <param name="iMaxLengthLong"></param>
        /// <param name="lErrorSeverity"></param>
        /// <param name="lRestartNeeded"></param>
        /// <returns></returns>
        public int icsneoGetErrorInfo(int iErrorNumber, StringBuilder sErrorDescriptionShort, StringBuilder sErrorDescriptionLong,
              ref int iMaxLengthShort, ref int iMaxLengthLong, ref int lErrorSeverity, ref int lRestartNeeded)
        {
            // No device-type dispatch: every error number, from any device, is looked up in the
            // native library.
            return icsneo.icsneoGetErrorInfo(iErrorNumber, sErrorDescriptionShort, sErrorDescriptionLong, ref iMaxLengthShort, ref iMaxLengthLong, ref lErrorSeverity, ref lRestartNeeded);
        }

        public int icsneoGetErrorMessages(int hObject, ref int pErrorMsgs, ref int pNumberOfErrors)
        {
            // Also forwarded to the native library without dispatch. pErrorMsgs is a single ref
            // int, so the caller supplies the first element of its own buffer.
            return icsneo.icsneoGetErrorMessages(hObject, ref pErrorMsgs, ref pNumberOfErrors);
        }

        /// <summary>
        /// Stores the device before choosing a driver, so later calls are routed by this type even
        /// if the open fails. The caller's bConfigRead and bSyncToPC are ignored; every branch
        /// sends 1 and 0. Any type not listed, including unknown ones, goes to the native open.
        /// </summary>
        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC)
        {
            _deviceInfo = pNeoDevice;
            // This first test reads pNeoDevice and the later ones read _deviceInfo. Both hold the
            // same DeviceType at this point, because the assignment just above copied it.
            if (pNeoDevice.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return _caeavc02adriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEACT01BV11)
            {
                return _caeact01bdriver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN485BV10)
            {
                return _caeact01b_rs485driver.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
            }
            else
                return icsneo.icsneoOpenNeoDevice(ref pNeoDevice, ref hObject, ref bNetworkIDs, 1, 0);
        }

        /// <summary>
        /// Vendor drivers return their own close result. _deviceInfo is not cleared, so calls made
        /// after the close are still dispatched to the last opened type.
        /// </summary>
        public int icsneoClosePort(int hObject, ref int pNumberOfErrors)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
            {
                return _caeadriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return _caeavc02adriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEACT01BV11)
            {
                return _caeact01bdriver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN485BV10)
            {
                return _caeact01b_rs485driver.icsneoClosePort(hObject, ref pNumberOfErrors);
            }            
            else
            {
                // The native path closes the port first and then frees the handle. It reports 1
                // whatever either native call returned, so a failed close is not visible to the
                // caller.
                icsneo.icsneoClosePort(hObject, ref pNumberOfErrors);
                icsneo.icsneoFreeObject(hObject);
                return 1;
            }
        }

        /// <summary>
        /// FENDAREN, CAEAVC02A and CAEAVS01 receive the whole array by ref and may reallocate it.
        /// Every other type, including CAEACT01BV11 and FENDAREN485BV10, reaches the native
        /// library.
        /// </summary>
        public int icsneoGetMessages(int hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
            {
                return _caeadriver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return _caeavc02adriver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoGetMessages(hObject, ref pMsg, ref pNumberOfMessages, ref pNumberOfErrors);
            }
            else
            {
                // Only element 0 is passed. A null or empty pMsg therefore throws before the
                // native call is made, and the caller's array is never replaced on this path.
                return icsneo.icsneoGetMessages(hObject, ref pMsg[0], ref pNumberOfMessages, ref pNumberOfErrors);
            }
        }

        /// <summary>
        /// Uses the same three-way split as icsneoGetMessages, so CAEACT01B devices and unknown
        /// types wait through the native library.
        /// </summary>
        public int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return _caeavc02adriver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
            }
            else
                return icsneo.icsneoWaitForRxMessagesWithTimeOut(hObject, iTimeOut);
        }

        /// <summary>
        /// Add for LIN bus checksum error
        /// </summary>
        /// <param name="hObject"></param>
        /// <param name="pMsg"></param>
        /// <param name="lNetworkID"></param>
        /// <param name="lNumMessages"></param>
        /// <param name="linChecksumErr"></param>        
        public int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages ,bool linChecksumErr = false)
        {
            // Only the FENDAREN driver receives linChecksumErr. The flag is dropped for every other
            // device type.
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages , linChecksumErr);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                // CAEAVC02A and CAEAVS01 receive only the message and the counts. CAEACT01B types
                // and unknown types use the native overload for icsSpyMessage.
                return _caeavc02adriver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else
                return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
        }

        /// <summary>
        /// Unlike icsneoTxMessages, FENDAREN and every unlisted vendor type return 0 here without
        /// sending anything. Only the CAEAVC02A and CAEAVS01 drivers, and a device type equal to
        /// the literal 4194304, reach a send.
        /// </summary>
        public int icsneoTxMessageEx(int hObject, ref icsSpyMessage pMsg, uint lNetworkID, uint lNumMessages)
        {
            // Receives the count written by the native Ex call. It is not returned; the method
            // returns the call's own result instead.
            uint pNumTxed = 0;
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                // The uint arguments are cast to int in the default unchecked context. A value
                // above int.MaxValue, such as 2147483648, therefore arrives as -2147483648.
                return _caeavc02adriver.icsneoTxMessages(hObject, ref pMsg, (int)lNetworkID, (int)lNumMessages);
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoTxMessages(hObject, ref pMsg, (int)lNetworkID, (int)lNumMessages);
            }
            else if (_deviceInfo.DeviceType == 4194304)
                return icsneo.icsneoTxMessagesEx(hObject, ref pMsg, lNetworkID, lNumMessages, ref pNumTxed, 0);
            else
                return 0;
        }

        /// <summary>
        /// Only CAEAVS01 supports receiving through this method. Every other type returns 0 without
        /// touching pMsg.
        /// </summary>
        public int icsneoRxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoRxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
            }
            else
                return 0;
        }

        /// <summary>
        /// No dispatch: the J1850 form always goes to the native library, whatever device is open.
        /// </summary>
        public int icsneoTxMessages(int hObject, ref icsSpyMessageJ1850 pMsg, int lNetworkID, int lNumMessages)
        {
            return icsneo.icsneoTxMessages(hObject, ref pMsg, lNetworkID, lNumMessages);
        }

        /// <summary>
        /// FENDAREN uses its own driver, CAEAVC02A and CAEAVS01 return 0 without filling pSettings,
        /// and all other types, including the CAEACT01B ones, go to the native library. The Set
        /// method and the VCAN3 pair below follow the same split.
        /// </summary>
        public int icsneoGetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes)
        {
            //Get  FireSettings
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetFireSettings(hObject, ref pSettings, iNumBytes);
        }
        public int icsneoSetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetFireSettings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }

        public int icsneoGetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetVCAN3Settings(hObject, ref pSettings, iNumBytes);
        }
        public int icsneoSetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetVCAN3Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }
        /// <summary>
        /// Although the public name says VCAN4, this calls the native VCAN412 settings entry with
        /// the SVCAN412Settings layout. The Set method below pairs with it.
        /// </summary>
        public int icsneoGetVCAN4Settings(int hObject, ref SVCAN412Settings pSettings, int iNumBytes)
        {
            // FENDAREN has no VCAN4 settings either, so only vendor devices reach the DLL here.
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return 0;
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoGetVCAN412Settings(hObject, ref pSettings, iNumBytes);
        }
        public int icsneoSetVCAN4Settings(int hObject, ref SVCAN412Settings pSettings, int iNumBytes, int bSaveToEEPROM)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return 0;
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                return 0;
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return 0;
            }
            else
                return icsneo.icsneoSetVCAN412Settings(hObject, ref pSettings, iNumBytes, bSaveToEEPROM);
        }

        /// <summary>
        /// Only a CAEAVC02A device fills CAEAVC02ASettings. All other types return 0, which the
        /// caller cannot tell apart from a driver result of 0.
        /// </summary>
        public int icsneoGetVC02ASetting(int hObject, ref CAEAVC02ASettings pSettings, int iNumBytes)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoGetVC02ASettings(hObject, ref pSettings, iNumBytes);
            else
                return 0;
        }

        /// <summary>
        /// Each of the three vendor drivers computes its own timestamp. CAEACT01B types and unknown
        /// types ask the native library.
        /// </summary>
        public int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
            }
            else
                return icsneo.icsneoGetTimeStampForMsg(hObject, ref pMsg, ref pTimeStamp);
        }

        /// <summary>
        /// Releases handles held by the CAEAVC02A or CAEAVS01 driver; other types release nothing.
        /// The method returns 1 in every case.
        /// </summary>
        public int icsneoFreeExtraDataGchandle()
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                _caeavc02adriver.FreeExtraDataGchandle();
            }
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                _caeavs01driver.FreeExtraDataGchandle();
            }
            return 1;
        }

        #region VC0AC methods 
        /// <summary>
        /// FENDAREN resets its LIN schedule without the network argument; only CAEAVC02A gets net.
        /// </summary>
        public int fendarenResetLinSchedule(byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoResetLinSchedule();
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoResetLinSchedule(net);
            else
                return 0;
        }
        /// <summary>
        /// Like the other LIN schedule calls here, this uses one split: the FENDAREN and CAEAVC02A
        /// drivers receive the call, and every other type gets 0 with nothing sent.
        /// </summary>
        public int fendarenSetLinScheduleCount(byte num, byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleCount(num, net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleCount(num, net);
            else
                return 0;
        }
        public int fendarenSetLinScheduleInfo(byte index, int MsgId, int delay, byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleInfo(index, MsgId, delay, net);
            else
                return 0;
        }
        public int fendarenSetLinScheduleMsgData(icsSpyMessage pMsg, int lNetworkID)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleMsgData(pMsg, lNetworkID);
            else
                return 0;
        }
        /// <summary>
        /// eNetWorkID is cast to int, so both overloads hand the driver the network in the same
        /// form.
        /// </summary>
        public int fendarenSetLinScheduleMsgData(MessageInfo msgInfo, eNetWorkID net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleMsgData(msgInfo, (int)net);
            else
                return 0;
        }
        public int fendarenSetLinScheduleStart(byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleStart(net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleStart(net);
            else
                return 0;
        }
        public int fendarenSetLinScheduleStop(byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleStop(net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleStop(net);
            else
                return 0;
        }

        public int fendarenSetLinScheduleNotSendID(int MsgId, byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleNotSendID(MsgId, net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleNotSendID(MsgId, net);
            else
                return 0;
        }
        public int fendarenSetLinScheduleSendID(int MsgId, byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.icsneoSetLinScheduleSendID(MsgId, net);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.icsneoSetLinScheduleSendID(MsgId, net);
            else
                return 0;
        }

        /// <summary>
        /// Only CAEAVC02A is handled. The 1 means the call was forwarded, because the driver's
        /// SetNetStatus gives back nothing that is checked here.
        /// </summary>
        public int fendarenSetNetStatus(eNetWorkID net, bool enable)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
            {
                _caeavc02adriver.SetNetStatus(net, enable);
                return 1;
            }
            else
                return 0;
        }

        //设置非Fire System 设备的波特和总线协议
        public int fendarenSetBaudLIN(uint setType, uint baud)
        {
            // Returns 1 for every device type, even when nothing is sent because the device is not
            // FENDAREN. The baud methods below return 1 the same way, each for its own type.
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                _caeadriver.SetBaudLIN(setType, baud);
            return 1;
        }
        public int caeavc02aSetBaudLIN(eNetWorkID net, uint baud)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                _caeavc02adriver.SetBaudLIN(net, baud);
            return 1;
        }
        /// <summary>
        /// mode and ackmode default to 0 and open defaults to true. All five values go to the
        /// FENDAREN driver unchanged.
        /// </summary>
        public int fendarenSetBaudCAN(byte type, uint baud, byte mode = 0, byte ackmode = 0 , bool open =true)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                _caeadriver.SetBaudCAN(type, baud, mode, ackmode,open);
            return 1;
        }

        public int caeavc02aSetBaudCAN(eNetWorkID net, uint baud, byte mode = 0, byte ackmode = 0)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                _caeavc02adriver.SetBaudCAN(net, baud, mode, ackmode);
            return 1;
        }
        /// <summary>
        /// The CAN FD bitrate is set only on CAEAVC02A, through the driver's SetBaudFDCAN.
        /// </summary>
        public int caeavc02aSetBaudCANFD(eNetWorkID net, uint baud)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                _caeavc02adriver.SetBaudFDCAN(net, baud);
            return 1;
        }

        /// <summary>
        /// Reports 1 even when the open device is neither FENDAREN nor CAEAVC02A and no switch is
        /// made.
        /// </summary>
        public int fendarenSwitchSlaver_Master(eNetWorkID linNetworkID, bool isSlave)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                _caeadriver.SwitchSlaver_Master(linNetworkID, isSlave);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                _caeavc02adriver.SwitchSlaver_Master(linNetworkID, isSlave);
            return 1;
        }

        /// <summary>
        /// Calls the FENDAREN driver without checking the open device type; the same applies to the
        /// time-span, terminal-resistor status, lead-command and interrupt calls below.
        /// </summary>
        public int fendarenBusOffSendMessage(byte[] buffer)
        {
            _caeadriver.BusOffSendMessage(buffer);
            return 1;
        }

        public int fendarenSetTimeSpan(List<long> value)
        {
            _caeadriver.SetTimeSpan(value);
            return 1;
        }

        public List<long> fendarenGetTimeSpan()
        {
            return _caeadriver.GetTimeSpan();
        }

        /// <summary>
        /// Returns nothing, so a device type other than FENDAREN or CAEAVC02A is ignored with no
        /// sign to the caller.
        /// </summary>
        public void fendarenSwitchTerminalRes(eNetWorkID networkID, bool value)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                _caeadriver.SwitchTerminalRes(networkID, value);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                _caeavc02adriver.SwitchTerminalRes(networkID, value);
        }

        public bool[] fendarenAskTerminalResStatus()
        {
            return _caeadriver.AskTerminalResStatus();
        }

        /// <summary>
        /// CAEAVS01 answers through Ask4SoftVision, while FENDAREN and CAEAVC02A use Ask4Vision.
        /// Unlisted types get an empty string.
        /// </summary>
        public string fendarenAsk4Vision()
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.Ask4Vision();
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.Ask4Vision();
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
                return _caeavs01driver.Ask4SoftVision();
            else
                return "";
        }
        /// <summary>
        /// Despite VC02 in the name, only the FENDAREN driver is asked. A CAEAVC02A device gets an
        /// empty string.
        /// </summary>
        public string fendarenAsk4Vision_VC02()
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.Ask4Vision_VC02();
            else
                return "";
        }
        /// <summary>
        /// Each vendor driver reports its own hardware string. CAEACT01B types and unknown types
        /// get an empty string.
        /// </summary>
        public string fendarenAsk4HardVision()
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.Ask4HardVision();
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.Ask4HardVision();
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
                return _caeavs01driver.Ask4HardVision();
            else
                return "";
        }

        public bool fendarenIsSendLeadCommand()
        {
            return _caeadriver.IsSendLeadCommand();
        }

        //对模块烧录Bin文件
        public bool fendarenLoadBin(byte[] bins, bool flash = false)
        {
            // The flash flag is forwarded only for FENDAREN and CAEAVC02A. CAEAVS01 takes no flag,
            // and CAEACT01BV11 always receives false. FENDAREN485BV10 and other types return false
            // without loading anything.
            if (_deviceInfo.DeviceType == (long)eDeviceType.FENDAREN)
                return _caeadriver.LoadBin(bins, flash);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVC02A)
                return _caeavc02adriver.LoadBin(bins, flash);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
                return _caeavs01driver.LoadBin(bins);
            else if (_deviceInfo.DeviceType == (long)eDeviceType.CAEACT01BV11)
                return _caeact01bdriver.LoadBin(bins, false);
            else
                return false;
        }
        #endregion

        public int caseSetExternalInterrupt(byte mode)
        {
            return _caeadriver.SetExternalInterrupt(mode);
        }
        #region Fendaren_VS01
        /// <summary>
        /// CAEAVS01-only operations. Each method checks the stored type first and, on any other
        /// device, returns 0, false, an empty string, -1 or null (or simply returns if it is void)
        /// without calling the driver.
        /// </summary>
        public int caeavs01ReadCmdIDReq_For_S700(byte net)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                // The 1 only reports that the request was forwarded; the driver's outcome is not
                // passed back.
                _caeavs01driver.ReadCmdIDReq_For_S700(net);
                return 1;
            }
            else
                return 0;
        }

        public int caeavs01ChangeCommandIdInfo_For_S700(int commandID, byte len)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                _caeavs01driver.ChangeCommandIdInfo_For_S700(commandID, len);
                return 1;
            }
            else
                return 0;
        }

        public int caeavs01SetBaudrate(byte type, uint baud)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                _caeavs01driver.SetBaudrate_VS01(type, baud);
                return 1;
            }
            else
                return 0;
        }

        public bool caeavs01SetIOtype(byte ioNum, int type)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.setIOtype(ioNum, type);
            }
            else
                return false;
        }

        public bool caeavs01SetIOStatus(byte ioNum, bool status)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.setIOStatus(ioNum, status);
            }
            else
                return false;
        }

        public string caeavs01GetIOStatus(byte ioNum)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.getIOStatus(ioNum);
            }
            else
                return "";
        }

        public bool caeavs01SetIO_PWM(byte ioNum, int frequence, byte duty)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.setIO_PWM(ioNum, frequence, duty);
            }
            else
                return false;
        }

        public string caeavs01GetIO_ADvalue(byte ioNum)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.getIO_ADvalue(ioNum);
            }
            else
                return "";
        }

        public bool caeavs01SetInterruptIOnum_Maxi(byte ioNum)
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.setInterruptIOnum_Maxi(ioNum);
            }
            else
                return false;
        }

        /// <summary>
        /// Returns -1 for every device type other than CAEAVS01; for CAEAVS01 it returns the
        /// driver's value as is.
        /// </summary>
        public int caeavs01GetInterruptIOnum_Maxi()
        {
            if (_deviceInfo.DeviceType == (long)eDeviceType.CAEAVS01)
            {
                return _caeavs01driver.getInterruptIOnum_Maxi();
            }
            else
                return -1;
        }

        public void caeavs01SetInterruptEvent_RxMsg(byte interruptNum, byte eventNum, int cmdID, byte len, byte netID)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetInterruptEvent_RxMsg(interruptNum, eventNum, cmdID, len, netID);
        }

        public void caeavs01SetInterruptEvent_RxMsg_S700(byte interruptNum, byte eventNum, byte netID)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetInterruptEvent_RxMsg_S700(interruptNum, eventNum, netID);
        }

        public void caeavs01SetInterruptEvent_TxMsg(byte interruptNum, byte eventNum, int cmdID, string data, byte netID)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetInterruptEvent_TxMsg(interruptNum, eventNum, cmdID, data, netID);
        }

        public void caeavs01SetInterruptEvent_None(byte interruptNum, byte eventNum)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetInterruptEvent_None(interruptNum, eventNum);
        }

        public void caeavs01SetInterruptEventIO(byte eventNum, byte ioNum, bool open, bool highTrigger)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetInterruptEventIO(eventNum, ioNum, open, highTrigger);
        }

        public void caeavs01SetTouchInterruptIO(byte eventNum)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetTouchInterruptIO(eventNum);
        }

        public void caeavs01SetScheduleCount(byte len)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetScheduleCount_VS01(len);
        }

        public void caeavs01SetScheduleStart()
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetScheduleState_VS01(true);
        }

        public void caeavs01SetScheduleStop()
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetScheduleState_VS01(false);
        }

        /// <summary>
        /// Unused delay slots default to 0. All five values are forwarded on every call, whether or
        /// not the caller set them.
        /// </summary>
        public void caeavs01SetScheduleDelay(int delay1, int delay2 = 0, int delay3 = 0, int delay4 = 0, int delay5 = 0)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetScheduleDelay_VS01(delay1, delay2, delay3, delay4, delay5);
        }

        /// <summary>
        /// cmdID, len and data default to 0, 0 and an empty string, and are forwarded as given
        /// whatever the command type is.
        /// </summary>
        public void caeavs01SetScheduleEvent(byte eventNum, eCommandType type, byte netID, int cmdID = 0, int len = 0, string data = "")
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetScheduleEvent_VS01(eventNum, type, netID, cmdID, len, data);
        }

        public void caeavs01SetDeviceTriggerStart()
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerState(true);
        }

        public void caeavs01SetDeviceTriggerStop()
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerState(false);
        }

        public void caeavs01SetDeviceTriggerCount(byte cnt)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerCount(cnt);
        }

        public void caeavs01SetDeviceTriggerContent(byte triggerNum, string pattern, byte triggerNetId, int triggerCmdId)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerContent(triggerNum, pattern, triggerNetId, triggerCmdId);
        }

        /// <summary>
        /// index and offset default to 0. offset is an sbyte, so it is limited to -128..127 before
        /// it reaches the driver.
        /// </summary>
        public void caeavs01SetDeviceTriggerType(byte triggerNum, eTriggerEventType type, byte triggerEventNum, byte index = 0, sbyte offset = 0)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerType(triggerNum, type, triggerEventNum, index, offset);
        }

        public void caeavs01SetDeviceTriggerEvent_SpecialRead(byte triggerNum, byte eventNetId, int eventCmdId)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerEvent_SpecialRead(triggerNum, eventNetId, eventCmdId);
        }

        public void caeavs01SetDeviceTriggerEvent_Normal(byte triggerNum, eCommandType type, byte netID, int cmdID = 0, int len = 0, string data = "")
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerEvent_Normal(triggerNum, type, netID, cmdID, len, data);
        }

        public void caeavs01SetDeviceTriggerEvent_EX(byte triggerNum, byte[] cmd)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetDeviceTriggerEvent_EX(triggerNum, cmd);
        }

        public void caeavs01TxCanMessage(int id, string data)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.TxCanMessage_VS01(id, data);
        }

        /// <summary>
        /// Returns null, not an empty list, for other device types, so callers must check for null
        /// before iterating. For CAEAVS01, the list comes straight from ReadTouchPoint without a
        /// copy.
        /// </summary>
        public List<TouchPointInfo> caeavs01GetTouchPoints(eTouchChip chiptype)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return null;
            }
            List<TouchPointInfo> temp = _caeavs01driver.ReadTouchPoint(chiptype);
            return temp;
        }

        /// <summary>
        /// The acquire type defaults to Polling, so callers that omit it get polling.
        /// </summary>
        public void caeavs01SetTouchSwith(eTouchChip touchchip, bool state, eTouchAcquireType touchacquiretype = eTouchAcquireType.Polling)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetTouchSwith(touchchip, state, touchacquiretype);
        }

        public void caeavs01SetProductProtocol(eProductProtocol p)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            _caeavs01driver.SetProductProtocol(p);
        }

        public void caeavs01SetBootCmdIdForV71(List<string> bootIdList)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            // The list is cleared before parsing, so if an item fails to parse the driver keeps
            // only the items that came before it. Each string is read as bare hex: "7E0" gives
            // 2016 and "FFFFFFFF" gives -1, while a "0x" prefix, spaces or non-hex text throw
            // FormatException.
            _caeavs01driver.listBootId_ForV71.Clear();
            foreach (string item in bootIdList)
                _caeavs01driver.listBootId_ForV71.Add(Int32.Parse(item, System.Globalization.NumberStyles.AllowHexSpecifier));
        }

        public void caeavs01SetAppCmdIdForV71(List<string> appIdList)
        {
            if (_deviceInfo.DeviceType != (long)eDeviceType.CAEAVS01)
            {
                return;
            }
            // Uses the same clear-then-parse rules as the boot list above, so a bad entry leaves a
            // partial list.
            _caeavs01driver.listAppId_ForV71.Clear();
            foreach (string item in appIdList)
                _caeavs01driver.listAppId_ForV71.Add(Int32.Parse(item, System.Globalization.NumberStyles.AllowHexSpecifier));
        }
        #endregion

        /// <summary>
        /// The CAEACT01B helpers from here on call their drivers with no device-type check. ToList
        /// copies the returned bytes into a new list, so changes to the result do not affect what
        /// the driver returned.
        /// </summary>
        public List<byte> caeact01brxValues()
        {
            return _caeact01bdriver.ReadBFunc().ToList();
        }
        /// <summary>
        /// Clears through the CAEACT01B driver's ReadBFuncClear, whatever device is currently
        /// stored.
        /// </summary>
        public void caeact01brxValuesClear()
        {
             _caeact01bdriver.ReadBFuncClear();
        }

        public List<byte> caeact01brxlastValues()
        {
            return _caeact01bdriver.LastReadB().ToList();
        }

        /// <summary>
        /// Same as caeact01brxlastValues, but for the RS485 driver, again returning a copied list.
        /// </summary>
        public List<byte> caeact01b_rs485rxlastValues()
        {
            return _caeact01b_rs485driver.LastReadB().ToList();
        }        
        /// <summary>
        /// Returns 0 in every case, whatever the driver's send does. isautocrc defaults to true and
        /// is passed on unchanged.
        /// </summary>
        public int caeact01bTx(byte[] b ,bool isautocrc =true)
        {
            int temp = 0;
            _caeact01bdriver.icsneoTxMessages(b , isautocrc);
            return temp;
        }
        /// <summary>
        /// Works like caeact01bTx, but for the RS485 driver, and also returns 0 in every case.
        /// </summary>
        public int caeact01b_rs485Tx(byte[] b, bool isautocrc = true)
        {
            int temp = 0;
            _caeact01b_rs485driver.icsneoTxMessages(b, isautocrc);
            return temp;
        }        
    }
    #endregion
}
