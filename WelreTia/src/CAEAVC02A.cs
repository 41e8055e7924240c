/*
 * Drives a serial-port device as a multi-channel CAN, LIN and Ethernet-style bus interface behind
 * icsneo-named methods that mostly return 1 on success and 0 on failure. Every command travels as
 * a frame of 0xAA, a two-byte big-endian total length, the payload and a one-byte checksum from
 * getChecksum; sendBuffer wraps a bare payload this way, while icsneoTxMessages and LoadBin
 * assemble whole frames themselves. Queries that need an answer go through SendBufferSync, which
 * waits on _waitEvent before the caller reads _VC02Aconfig or _VC02Asettings. Outgoing bus
 * messages are queued in _listMsgPenddingSend and flushed in batches by a background thread
 * started at open, and isseting makes the transmit and LIN schedule methods refuse while a baud
 * change is running. Firmware download in LoadBin steps through erase, request, data and finish
 * commands, each waiting on _flashEvent, which RxEvent sets when a received string starts with the
 * expected text.
 */
using FendarenCommon;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using static WelreTia.CAEAVC02A;

namespace WelreTia
{
    public partial class CAEAVC02A
    {
        /// <summary>
        /// Cleared whenever a port is opened or probed and set by icsneoClosePort, which puts it
        /// back to false if closing throws.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Raised by icsneoGetMessages for the whole time it copies and clears RecieveMsgsList, and
        /// lowered on both of its return paths.
        /// </summary>
        private bool isgeting = false;
        /// <summary>
        /// True while _funcSendMessage writes the batched frames; icsneoTxMessages waits for it to
        /// drop before enqueueing, and the sender thread skips a cycle while it is set.
        /// </summary>
        private bool _issending = false;
        /// <summary>
        /// Raised only around the locked add in icsneoTxMessages.
        /// </summary>
        private bool _isadding = false;
        //转换成Neo SDK 数据格式的CAEAVC02A配置信息
        private CAEAVC02ASettings _VC02Asettings = new CAEAVC02ASettings();
        //从CAEAVC02A获取的设备信息
        private VC02A_ConfigInfo _VC02Aconfig = new VC02A_ConfigInfo();

        /// <summary>
        /// Ends a SendBufferSync wait when signaled; SendBufferSync resets it before each send so a
        /// signal left from an earlier reply cannot end the new wait early.
        /// </summary>
        AutoResetEvent _waitEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by RxEvent; LoadBin resets it before each bootloader command and then waits on it
        /// with a per-step timeout.
        /// </summary>
        AutoResetEvent _flashEvent = new AutoResetEvent(false);
        /// <summary>
        /// The single port shared by every method; its name is set to "COM" plus a device's
        /// SerialNumber just before opening.
        /// </summary>
        public SerialPort Sp = new SerialPort();
        public List<Int32> SlaverHeaderList = new List<int>();
        //发送缓冲器
        List<byte[]> _listMsgPenddingSend = new List<byte[]>();
        /// <summary>
        /// Received messages that icsneoGetMessages hands to the caller and then empties; opening,
        /// probing and closing the port also clear it.
        /// </summary>
        List<icsSpyMessage> RecieveMsgsList = new List<icsSpyMessage>();
        /// <summary>
        /// Background thread from _InitTxMsgThread that flushes the send queue while the port is
        /// open; icsneoClosePort aborts it if it is still alive.
        /// </summary>
        Thread _threadTimerSend;
        /// <summary>
        /// Cleared together with RecieveMsgsList whenever the port is opened, probed or closed.
        /// </summary>
        string RecievedString = "";
        List<string> reslist = new List<string>();
        /// <summary>
        /// Text the next bootloader reply must start with; LoadBin sets it before each command
        /// write so it always matches the step being waited on.
        /// </summary>
        string ExceptString = "";
        /// <summary>
        /// Starts at 16777215, which is 2^24 - 1, the largest 24-bit value; LoadBin sets it back to
        /// the same value on each call.
        /// </summary>
        private int CurPackNum = 16777215;

        /// <summary>
        /// Sets fixed link parameters (500000 baud, DTR and RTS on, 1 s read timeout, 4 KB buffers)
        /// but no port name, which is only known once a device SerialNumber is chosen; RxEvent is
        /// attached to RxHandler here, once per instance.
        /// </summary>
        public CAEAVC02A()
        {

            Sp.DtrEnable = true;
            Sp.RtsEnable = true;
            Sp.ReadTimeout = 1000;
            Sp.BaudRate = 500000;
            Sp.ReadBufferSize = 4096;
            Sp.WriteBufferSize = 4096;
            RxHandler += ((new RxEventHandler(RxEvent)));
        }


        /// <summary>
        /// Wraps a payload into a wire frame and writes it at once, bypassing the batched send
        /// queue; nothing is written when the port is closed. Example: payload 00 0A 00 (3 bytes)
        /// gives total length 7 and the frame AA 00 07 00 0A 00 44, where 0x44 is getChecksum over
        /// the first six bytes.
        /// </summary>
        private void sendBuffer(List<byte> buff)
        {
            if (!Sp.IsOpen)
            {
                return;
            }
            byte[] buf = new byte[buff.Count + 4];
            buf[0] = 0xAA;
            // The length counts the whole frame, start byte and checksum included, high byte
            // first; it only fits the two bytes for payloads up to 65531 bytes.
            buf[1] = (byte)((buff.Count + 4) >> 8);
            buf[2] = (byte)((buff.Count + 4) & 0xFF);
            for (int a = 0; a < buff.Count; a++)
            {
                buf[a + 3] = buff[a];
            }
            // The checksum covers every byte before it, including the 0xAA start byte and the
            // length bytes.
            buf[buff.Count + 3] = getChecksum(buf, buff.Count + 3);
            Sp.Write(buf, 0, buff.Count + 4);
        }

        private void ResetWaitEvent()
        {
            _waitEvent.Reset();
        }

        private bool WaitforEventSet(int timeout = 100)
        {
            return _waitEvent.WaitOne(timeout);
        }

        /// <summary>
        /// Sends a query and blocks for up to timeout ms (100 by default) until _waitEvent is
        /// signaled; returns false when the port is closed, the wait times out or the write throws.
        /// </summary>
        private bool SendBufferSync(List<byte> buff, int timeout = 100)
        {
            if (!Sp.IsOpen)
            {
                return false;
            }
            try
            {
                // Reset must come before the send: resetting after it could wipe out a reply that
                // arrived in between, and resetting not at all could let an old signal pass the
                // wait.
                ResetWaitEvent();
                sendBuffer(buff);
                return WaitforEventSet(timeout);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>  
        /// 根据WMI类名的属性名，遍历此类，获取需求属性的值  
        /// </summary>  
        /// <param name="propKey">要获取的属性的名称</param>  
        /// <returns>返回此属性值的集合</returns>  
        public string[] MulGetHardwareInfo(string propKey)
        {
            List<string> result = new List<string>();
            try
            {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from " + HardwareEnum.Win32_PnPEntity))
                {
                    var moc = mos.Get();
                    foreach (ManagementObject mo in moc)
                    {
                        if (mo.Properties[propKey].Value != null)
                        {
                            if (mo.Properties[propKey].Value.ToString().Contains("COM"))
                            {
                                result.Add(mo.Properties[propKey].Value.ToString());
                            }
                        }
                    }
                    mos.Dispose();
                }
                // Setting result to null in finally does not touch the returned array, which
                // ToArray has already created.
                return result.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                result = null;
            }
        }
        /// <summary>
        /// Probes each matching virtual COM port and appends a NeoDevice entry for each one whose
        /// hardware-version reply starts with "VC02A-". pNumDevices is read as the count of entries
        /// already filled and written back as the new count; ports whose number is already present
        /// are skipped, and pNeoDevice must have room for the new entries. The port number doubles
        /// as SerialNumber, and each probe closes and disposes the port in a finally block before
        /// the loop moves on.
        /// </summary>
        public int icsneoFindNeoDevices(UInt32 DeviceTypes, ref NeoDevice[] pNeoDevice, ref Int32 pNumDevices)
        {
            string[] usbnames;
            usbnames = MulGetHardwareInfo("Name");
            int num = pNumDevices;
            foreach (string name in usbnames)
            {
                if (name.Contains("STMicroelectronics Virtual COM Port"))
                {
                    // Strips the fixed prefix and the closing parenthesis, so a name ending
                    // "(COM7)" gives SN 7; a name with any other leftover text makes Int32.Parse
                    // throw.
                    int SN = Int32.Parse(name.Replace("STMicroelectronics Virtual COM Port (COM", "").Replace(")", ""));
                    bool f = false;
                    // Checks the entries counted so far, including ones added earlier in this
                    // loop, so a port listed twice is probed once.
                    for (int i = 0; i < num; i++)
                    {
                        if (pNeoDevice[i].SerialNumber == SN)
                        {
                            f = true;
                            break;
                        }
                    }
                    if (!f)
                    {
                        // The new entry is written at slot num before it is known whether the port
                        // qualifies; if it does not, num stays the same and the next port
                        // overwrites the slot.
                        pNeoDevice[num].SerialNumber = Int32.Parse(name.Replace("STMicroelectronics Virtual COM Port (COM", "").Replace(")", ""));
                        pNeoDevice[num].DeviceType = 1024;
                        Sp.PortName = "COM" + pNeoDevice[num].SerialNumber;
                        RecieveMsgsList.Clear();
                        RecievedString = "";
                        if (!Sp.IsOpen)
                        {
                            try
                            {
                                Sp.Open();
                            }
                            catch { continue; }
                        }
                        Sp.DiscardInBuffer();
                        _closing = false;
                        Sp.DiscardOutBuffer();
                        // Thread th is started before the query is sent, so it is already running
                        // while SendBufferSync waits.
                        Com_SerialPort_t();
                        // Payload 00 0A 00 is the same hardware-version query that Ask4HardVision
                        // sends.
                        List<byte> sendbytebuff = new List<byte> { 0x00, 0x0A, 0x00 };
                        try
                        {
                            bool b = SendBufferSync(sendbytebuff);
                            if (b)
                            {
                                // Only a version starting with "VC02A-" advances num; any other
                                // answer leaves NumberOfClients at 0 and the slot unclaimed.
                                if (_VC02Aconfig.HardwareVersion.StartsWith("VC02A-"))
                                {
                                    pNeoDevice[num].NumberOfClients = 4;//支持四通道
                                    num++;
                                }
                                else
                                {
                                    pNeoDevice[num].NumberOfClients = 0;
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            // Sp is one shared port, so each candidate is opened, queried and
                            // closed in turn before the next is tried.
                            if (Sp.IsOpen)
                            {
                                th.Abort();
                                Sp.DiscardInBuffer();
                                Sp.DiscardOutBuffer();
                                Sp.Close();
                                Sp.Dispose();
                                RecieveMsgsList.Clear();
                                RecievedString = "";
                            }
                        }
                    }


                }
            }
            pNumDevices = num;
            // Returns 1 whether or not any device was found; the count in pNumDevices carries the
            // result.
            return 1;
        }
        /// <summary>
        /// Opens Sp on "COM" plus pNeoDevice.SerialNumber and starts both the batched-send thread
        /// and thread th; hObject is always set to 1 and bNetworkIDs to 0. When the port is already
        /// open nothing is reopened and 1 is still returned, so the port already in use stays the
        /// one in use.
        /// </summary>
        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref Int32 hObject, ref byte bNetworkIDs, Int32 bConfigRead, Int32 bSyncToPC)
        {
            bNetworkIDs = 0;
            hObject = 1;
            try
            {
                if (!Sp.IsOpen)
                {
                    RecieveMsgsList.Clear();
                    RecievedString = "";
                    Sp.PortName = "COM" + pNeoDevice.SerialNumber;
                    Sp.Open();
                    Sp.RtsEnable = true;
                    Sp.DiscardInBuffer();
                    // _InitTxMsgThread must follow Sp.Open, because its loop runs only while
                    // Sp.IsOpen and would exit at once on a closed port.
                    _InitTxMsgThread();
                    _closing = false;
                    Sp.DiscardOutBuffer();
                    Com_SerialPort_t();
                }
                return 1;
            }
            catch
            {
                // Any exception from opening or setting up the port returns 0.
                return 0;
            }

        }

        /// <summary>
        /// Raises _closing, aborts thread th, closes and disposes Sp, empties the receive state and
        /// aborts the send thread if it is alive; pNumberOfErrors is always 0. If the port was not
        /// open it only raises _closing and returns 1; if any step throws, _closing is lowered
        /// again, the receive state is cleared, Sp is disposed and 0 is returned.
        /// </summary>
        public int icsneoClosePort(Int32 hObject, ref Int32 pNumberOfErrors)
        {
            _closing = true;
            pNumberOfErrors = 0;
            try
            {
                if (Sp.IsOpen)
                {
                    th.Abort();
                    Sp.DiscardInBuffer();
                    Sp.DiscardOutBuffer();
                    Sp.Close();
                    Sp.Dispose();
                    RecieveMsgsList.Clear();
                    RecievedString = "";
                    if (_threadTimerSend.IsAlive)
                    {
                        _threadTimerSend.Abort();
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                _closing = false;
                RecieveMsgsList.Clear();
                RecievedString = "";
                Sp.Dispose();
                return 0;
            }
        }
        /// <summary>
        /// Handles released oldest first by FreeExtraDataGchandle under a lock on this list.
        /// </summary>
        List<GCHandle> _listGchandle = new List<GCHandle>();

        /// <summary>
        /// Copies every pending message from RecieveMsgsList into pMsg starting at index 0, reports
        /// the count in pNumberOfMessages and empties the list; pMsg must be at least that long or
        /// CopyTo throws. An empty list returns 1 with a count of 0 and leaves pMsg untouched.
        /// </summary>
        public int icsneoGetMessages(Int32 hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors)
        {
            // isgeting is raised before the spin on ising, which loops without sleeping until
            // ising is false, and stays raised through the copy.
            isgeting = true;//开始读取数据了
            while (ising) ;
            pNumberOfErrors = 0;
            pNumberOfMessages = RecieveMsgsList.Count;
            if (pNumberOfMessages == 0)
            {
                isgeting = false;
                return 1;
            }
            RecieveMsgsList.CopyTo(pMsg, 0);

            // Clearing right after the copy means each message is returned to the caller once.
            RecieveMsgsList.Clear();
            isgeting = false;
            return 1;
        }
        /// <summary>
        /// Does not watch for messages: it always sleeps the full iTimeOut milliseconds and returns
        /// 1.
        /// </summary>
        public int icsneoWaitForRxMessagesWithTimeOut(Int32 hObject, UInt32 iTimeOut)
        {
            Thread.Sleep((Int32)iTimeOut);
            return 1;
        }

        /// <summary>
        /// Builds a LIN protected identifier: bits 0-5 of ID are kept, any bits 6-7 passed in are
        /// replaced by the two parity bits, and the bits are summed back into a byte. Example: ID
        /// 0x01 gives bit6 = 1 and bit7 = NOT(0) = 1, so 0xC1; ID 0x3C (bits 2-5 set) gives bit6 =
        /// 1^1 = 0 and bit7 = NOT(1^1^1) = 0, so 0x3C.
        /// </summary>
        private byte GetProtectedIDFromID(byte ID)
        {
            bool[] num = new bool[8];
            for (int i = 0; i <= 7; i++)
            {
                int temp = Convert.ToInt32(Math.Pow(2, i));
                num[i] = !((ID & temp) == 0);
            }
            //计算奇偶校验位，根据LIN J2602协议，虽然协议中只写明Bit6和Bit7为奇偶校验位，但是并没有提到是什么校验，
            //因此根据网上相关代码推荐，采用偶校验，偶校验位由Bit0 Bit1 Bit2 Bit4计算得来，奇校验位有Bit1 Bit3 Bit4 Bit5计算得来
            num[6] = num[0] ^ num[1] ^ num[2] ^ num[4];
            // The negation makes bit 7 equal 1 exactly when an even number of bits 1, 3, 4 and 5
            // are set.
            num[7] = !(num[1] ^ num[3] ^ num[4] ^ num[5]);
            int number = 0;
            for (int i = 0; i <= 7; i++)
            {
                number += Convert.ToByte(num[i]) * Convert.ToInt32(Math.Pow(2, i));
            }
            return Convert.ToByte(number);
        }
        /// <summary>
        /// Turns one icsSpyMessage into a complete wire frame, appends it to _listMsgPenddingSend
        /// and returns; the background sender thread writes it later, or it goes out at once when
        /// five or more frames are queued. Returns 0 while isseting is true, when the port is
        /// closed, for an unknown Protocol or for a network ID the protocol does not map.
        /// </summary>
        public int icsneoTxMessages(Int32 hObject, ref icsSpyMessage pMsg, Int32 lNetworkID, Int32 lNumMessages)
        {

            if (isseting)
            {
                return 0;
            }

            if (!Sp.IsOpen)
            {

                return 0;
            }
            List<byte> buf = new List<byte>();
            byte[] extdata;
            // Each layout below includes the 0xAA start and the total length itself and ends with
            // six zero bytes, the last of which becomes the checksum, so the payload-plus-20 or
            // plus-16 length matches the list size exactly.
            switch (pMsg.Protocol)
            {
                case (byte)eSingleWireCANProtocols.SWCAN:
                    // CAN frame: AA, length, type 01, channel at byte 4 (set below), 10, 0, 0,
                    // flags at byte 8, ArbIDOrHeader as four big-endian bytes, DLC, data. Example:
                    // 8 data bytes give 14 + 8 + 6 = 28 bytes, matching the length 8 + 20.
                    buf = new List<byte> { 0xAA, (byte)((pMsg.NumberBytesData + 20) >> 8), (byte)((pMsg.NumberBytesData + 20) & 0xFF), 0x01, 0x01, 0x10, 0, 0, 0x00,
                    (byte)(pMsg.ArbIDOrHeader >> 24), (byte)(pMsg.ArbIDOrHeader >> 16), (byte)(pMsg.ArbIDOrHeader >> 8), (byte)(pMsg.ArbIDOrHeader),pMsg.NumberBytesData};
                    for (int f = 0; f < pMsg.NumberBytesData; f++)
                    {
                        // Data bytes are read by reflection from fields named Data1, Data2 and so
                        // on, one per NumberBytesData.
                        buf.Add((byte)pMsg.GetType().GetField("Data" + (f + 1)).GetValue(pMsg));
                    }
                    for (int x = 0; x < 6; x++)
                    {
                        buf.Add(0);
                    }
                    // Channel byte 4 is 1-5 for the five CAN network IDs; any other network ID
                    // rejects the message with 0 before anything is queued.
                    switch (lNetworkID)
                    {
                        case (int)eNetWorkID.NETID_CAEACAN1:
                            buf[4] = 1;
                            break;
                        case (int)eNetWorkID.NETID_CAEACAN2:
                            buf[4] = 2;
                            break;
                        case (int)eNetWorkID.CAN3:
                            buf[4] = 3;
                            break;
                        case (int)eNetWorkID.CAN4:
                            buf[4] = 4;
                            break;
                        case (int)eNetWorkID.CAN5:
                            buf[4] = 5;
                            break;
                        default:
                            return 0;
                    }
                    if ((pMsg.StatusBitField & (UInt32)eSWCANFlags.SWCAN_BUSERROR_ENABLED_FLAG) != 0)
                    {
                        // Bit 0x04 of byte 8 carries the bus-error-enabled flag.
                        buf[8] |= 0x04;
                    }
                    break;
                // LIN frame: AA, length, type 02, channel at byte 4, 10, 0, 0, then a one-byte ID
                // and DLC, so the header is 10 bytes and the length is payload + 16; the channel
                // is 1-4 for LIN1-LIN4.
                case (byte)NLinProtocols.NLIN:
                    //LIN send
                    buf = new List<byte> { 0xAA,(byte)((pMsg.NumberBytesData + 16) >> 8), (byte)((pMsg.NumberBytesData + 16) & 0xFF), 0x02,0x01,0x10,0x00,0x00,
                    (byte)pMsg.ArbIDOrHeader,pMsg.NumberBytesData};
                    for (int i = 0; i < pMsg.NumberBytesData; i++)
                    {
                        buf.Add((byte)pMsg.GetType().GetField("Data" + (i + 1)).GetValue(pMsg));
                    }
                    for (int x = 0; x < 6; x++)
                    {
                        buf.Add(0);
                    }
                    switch (lNetworkID)
                    {
                        case (int)eNetWorkID.LIN1:
                            buf[4] = 1;
                            break;
                        case (int)eNetWorkID.LIN2:
                            buf[4] = 2;
                            break;
                        case (int)eNetWorkID.LIN3:
                            buf[4] = 3;
                            break;
                        case (int)eNetWorkID.LIN4:
                            buf[4] = 4;
                            break;
                        default:
                            return 0;
                    }
                    break;
                // Uses the same 14-byte header and type 01 as the CAN branch, but fixes byte 8 to
                // 0x02 and adds flag bits from the Ethernet flag fields; CAN5 is refused here.
                case (byte)eProtocols.ETH:
                    buf = new List<byte> { 0xAA,(byte)((pMsg.NumberBytesData + 20) >> 8), (byte)((pMsg.NumberBytesData + 20) & 0xFF), 0x01,0x01,0x10,0x00,0x00,00,
                    (byte)(pMsg.ArbIDOrHeader>>24),(byte)(pMsg.ArbIDOrHeader>>16),(byte)(pMsg.ArbIDOrHeader>>8),(byte)(pMsg.ArbIDOrHeader),pMsg.NumberBytesData};
                    // With ExtraDataPtrEnabled equal to 1 the data is copied from unmanaged memory
                    // at iExtraDataPtr, NumberBytesData bytes long, instead of from the Data
                    // fields.
                    if (pMsg.ExtraDataPtrEnabled == 1)
                    {

                        extdata = new byte[pMsg.NumberBytesData];
                        Marshal.Copy(pMsg.iExtraDataPtr, extdata, 0, (int)pMsg.NumberBytesData);
                        buf.AddRange(extdata);
                    }
                    else
                    {
                        for (int index = 0; index < pMsg.NumberBytesData; index++)
                        {
                            buf.Add((byte)pMsg.GetType().GetField("Data" + (index + 1)).GetValue(pMsg));
                        }
                    }
                    for (int x = 0; x < 6; x++)
                    {
                        buf.Add(0);
                    }

                    switch (lNetworkID)
                    {
                        case (int)eNetWorkID.NETID_CAEACAN1:
                            buf[4] = 1;
                            break;
                        case (int)eNetWorkID.NETID_CAEACAN2:
                            buf[4] = 2;
                            break;
                        case (int)eNetWorkID.CAN3:
                            buf[4] = 3;
                            break;
                        case (int)eNetWorkID.CAN4:
                            buf[4] = 4;
                            break;
                        case (int)eNetWorkID.CAN5:
                            return 0;
                        default:
                            return 0;
                    }
                    // Byte 8 is assigned rather than OR-ed, and the two flag tests below build on
                    // 0x02: both flags set give 0x07.
                    buf[8] = 0x02;
                    if ((pMsg.StatusBitField & (uint)eETHERNETFlags.ETHERNET_BUSERROR_ENABLED_FLAG) != 0)
                    {
                        buf[8] |= 0x04;
                    }
                    // The multispeed flag in StatusBitField3 adds bit 0x01.
                    if (!((pMsg.StatusBitField3 & (uint)eETHERNETFlags3.ETHERNET_FDMULTISPEED_ENABLED_FLAG) == 0))
                    {
                        buf[8] |= 0x01;
                    }
                    break;
                default:
                    return 0;
            }

            byte[] sendbytes = buf.ToArray();
            // The checksum overwrites the last padding zero and covers every byte before it.
            sendbytes[sendbytes.Length - 1] = getChecksum(sendbytes, sendbytes.Length - 1);
            try
            {
                // Waits while a flush is writing, sleeping 1 ms per check, before taking the lock
                // to add the frame.
                while (_issending)
                {
                    Thread.Sleep(1);
                }
                _isadding = true;
                lock (_listMsgPenddingSend)
                {
                    _listMsgPenddingSend.Add(sendbytes);
                }
                _isadding = false;
                // Five or more queued frames are flushed on the calling thread instead of waiting
                // for the sender thread's next 1 ms cycle.
                if (_listMsgPenddingSend.Count >= 5)
                {
                    _funcSendMessage();

                }
                return 1;
            }
            catch { return 0; }
        }
        /// <summary>
        /// isseting is raised by the baud setters for the length of their send and pause; the LIN
        /// schedule methods, vc02aSetLinProtocol and icsneoTxMessages return 0 while it is true.
        /// icsneoGetMessages spins on ising.
        /// </summary>
        bool isseting = false, ising = false;
        /// <summary>
        /// Sends the same LIN version setting to all four LIN channels as payload 00, channel
        /// 06-09, 03, version: "1.3" maps to 0, "2.0" to 1, "2.1" to 2, and any other text falls
        /// back to 1. Frames go out directly with 1 ms between them and no reply is awaited, so 1
        /// only means the writes did not throw.
        /// </summary>
        public int vc02aSetLinProtocol(string protocol)
        {

            try
            {
                if (isseting || !Sp.IsOpen)
                {

                    return 0;
                }

                List<byte> linchannel = new List<byte> { 0x00, 0x06, 0x03, 0x01 };
                switch (protocol)
                {
                    case "1.3":
                        linchannel[3] = 0;
                        break;
                    case "2.0":
                        linchannel[3] = 1;
                        break;
                    case "2.1":
                        linchannel[3] = 2;
                        break;
                    default:
                        linchannel[3] = 1;
                        break;
                }
                for (int i = 0; i < 4; i++)
                {
                    linchannel[1] = (byte)(6 + i);
                    sendBuffer(linchannel);
                    Thread.Sleep(1);
                }
            }
            catch
            {
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// LIN schedule payloads start with 04; this one is 04 01 00 ch, with ch 1-4 for LIN1-LIN4,
        /// and any other net returns 0 without sending.
        /// </summary>
        public int icsneoResetLinSchedule(byte net)
        {
            List<byte> linschedule;
            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x01, 0x00, 0x00 };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Payload 04 01 02 ch num; num is passed through unchanged as the count byte.
        /// </summary>
        public int icsneoSetLinScheduleCount(byte num,byte net)
        {
            List<byte> linschedule;
            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x01, 0x02, 0x00, num };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Payload 04 01 03 ch index id delayHi delayLo; MsgId keeps only its low byte and delay
        /// its low 16 bits, high byte first, so delay 1000 is sent as 03 E8.
        /// </summary>
        public int icsneoSetLinScheduleInfo(byte index, int MsgId, int delay, byte net)
        {
            List<byte> linschedule;
            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x01, 0x03, 0x00, index, (byte)MsgId, (byte)(delay >> 8), (byte)(delay) };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Payload 04 01 01 ch id AA 00 dlc data, where id is the low byte of ArbIDOrHeader and dlc
        /// is NumberBytesData; at most eight data bytes follow, even if dlc is larger.
        /// </summary>
        public int icsneoSetLinScheduleMsgData(icsSpyMessage pMsg, int lNetworkID)
        {
            List<byte> linschedule;
            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x01, 0x01, 0x00, (byte)pMsg.ArbIDOrHeader, 0xAA, 0x00, pMsg.NumberBytesData};
                switch (lNetworkID)
                {
                    case (int)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (int)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (int)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (int)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                for (int a = 0; a < pMsg.NumberBytesData && a < 8; a++)
                {
                    linschedule.Add((byte)pMsg.GetType().GetField("Data" + (a + 1)).GetValue(pMsg));
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Same payload as the icsSpyMessage overload, built from MessageInfo: the low byte of
        /// ArbId, Dlc, then B0 to B7 added one by one while Dlc exceeds their index, so Dlc 3 sends
        /// B0-B2 and any Dlc above 8 still sends eight bytes.
        /// </summary>
        public int icsneoSetLinScheduleMsgData(MessageInfo msgInfo, int lNetworkID)
        {
            List<byte> linschedule;
            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x01, 0x01, 0x00, (byte)msgInfo.ArbId, 0xAA, 0x00, msgInfo.Dlc };
                switch (lNetworkID)
                {
                    case (int)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (int)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (int)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (int)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                if (msgInfo.Dlc > 0)
                {
                    linschedule.Add((byte)msgInfo.B0);
                }
                if (msgInfo.Dlc > 1)
                {
                    linschedule.Add((byte)msgInfo.B1);
                }
                if (msgInfo.Dlc > 2)
                {
                    linschedule.Add((byte)msgInfo.B2);
                }
                if (msgInfo.Dlc > 3)
                {
                    linschedule.Add((byte)msgInfo.B3);
                }
                if (msgInfo.Dlc > 4)
                {
                    linschedule.Add((byte)msgInfo.B4);
                }
                if (msgInfo.Dlc > 5)
                {
                    linschedule.Add((byte)msgInfo.B5);
                }
                if (msgInfo.Dlc > 6)
                {
                    linschedule.Add((byte)msgInfo.B6);
                }
                if (msgInfo.Dlc > 7)
                {
                    linschedule.Add((byte)msgInfo.B7);
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Payload 04 00 00 ch 01; icsneoSetLinScheduleStop sends the same frame with 00 as the
        /// last byte.
        /// </summary>
        public int icsneoSetLinScheduleStart(byte net)
        {
            List<byte> linschedule;

            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x00, 0x00, 0x00, 0x01 };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Same frame as the start command, with last byte 00.
        /// </summary>
        public int icsneoSetLinScheduleStop(byte net)
        {
            List<byte> linschedule;

            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x00, 0x00, 0x00, 0x00 };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Payload 04 00 01 ch id 01, id being the low byte of MsgId; icsneoSetLinScheduleSendID
        /// differs only in the last byte, 00.
        /// </summary>
        public int icsneoSetLinScheduleNotSendID(int MsgId, byte net)
        {
            List<byte> linschedule;

            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x00, 0x01, 0x00, (byte)MsgId, 0x01 };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Last byte 00 here against 01 in icsneoSetLinScheduleNotSendID.
        /// </summary>
        public int icsneoSetLinScheduleSendID(int MsgId, byte net)
        {
            List<byte> linschedule;

            try
            {
                if (isseting || !Sp.IsOpen)
                {
                    return 0;
                }
                linschedule = new List<byte> { 0x04, 0x00, 0x01, 0x00, (byte)MsgId, 0x00 };
                switch (net)
                {
                    case (byte)eNetWorkID.LIN1:
                        linschedule[3] = 1;
                        break;
                    case (byte)eNetWorkID.LIN2:
                        linschedule[3] = 2;
                        break;
                    case (byte)eNetWorkID.LIN3:
                        linschedule[3] = 3;
                        break;
                    case (byte)eNetWorkID.LIN4:
                        linschedule[3] = 4;
                        break;
                    default:
                        return 0;
                }
                sendBuffer(linschedule);
            }
            catch { return 0; }
            return 1;
        }
        /// <summary>
        /// Concatenates every queued frame, in queue order, into one buffer and writes it with a
        /// single Sp.Write, then empties the queue; holding the list lock throughout keeps any
        /// frame from being added between the write and the clear and then lost. If the write
        /// throws, Clear is skipped so the frames stay queued, and _issending is still lowered in
        /// finally so icsneoTxMessages is not blocked.
        /// </summary>
        void _funcSendMessage()
        {

            _issending = true;
            try
            {
                lock (_listMsgPenddingSend)
                {
                    if (_listMsgPenddingSend.Count > 0)
                    {

                        List<byte> sendbytelistlist = new List<byte>();
                        foreach (var itemlist in _listMsgPenddingSend)
                        {
                            sendbytelistlist.AddRange(itemlist);
                        }
                        byte[] sendbytes = sendbytelistlist.ToArray();
                        Sp.Write(sendbytes, 0, sendbytes.Length);
                        _listMsgPenddingSend.Clear();
                    }
                }
            }
            finally
            {
                _issending = false;
            }
        }
        /// <summary>
        /// Starts a background thread that checks about every 1 ms and flushes the queue unless a
        /// flush is already running; write errors are swallowed so the loop carries on. The loop
        /// ends by itself once Sp is closed, and IsBackground keeps it from holding the process
        /// open.
        /// </summary>
        void _InitTxMsgThread()
        {
            _threadTimerSend = new Thread(() =>
            {
                while (Sp.IsOpen)
                {
                    Thread.Sleep(1);
                    if (!_issending)
                    {
                        try
                        {
                            _funcSendMessage();
                        }
                        catch { }
                    }
                }

            });
            _threadTimerSend.IsBackground = true;
            _threadTimerSend.Start();

        }
        /// <summary>
        /// Enables or disables one channel with payload 00 ch sub value: CAN1-CAN4 use ch 1-4, sub
        /// 00 and value 02 when enabled; CAN5 uses ch 5 with value 01; LIN1-LIN4 use ch 6-9, sub 04
        /// and value 01. Disabled is 00 for every channel, and the method pauses 100 ms and clears
        /// isseting afterwards.
        /// </summary>
        public void SetNetStatus(eNetWorkID net, bool enable)
        {
            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            List<byte> buf = new List<byte> { 0x00, 0x01, 0x00, 0x00 };

            try
            {
                switch (net)
                {
                    case eNetWorkID.NETID_CAEACAN1:
                        buf[1] = 1;
                        buf[3] = (byte)((enable) ? 0x02 : 0x00);
                        break;
                    case eNetWorkID.NETID_CAEACAN2:
                        buf[1] = 2;
                        buf[3] = (byte)((enable) ? 0x02 : 0x00);
                        break;
                    case eNetWorkID.CAN3:
                        buf[1] = 3;
                        buf[3] = (byte)((enable) ? 0x02 : 0x00);
                        break;
                    case eNetWorkID.CAN4:
                        buf[1] = 4;
                        buf[3] = (byte)((enable) ? 0x02 : 0x00);
                        break;
                    case eNetWorkID.CAN5:
                        buf[1] = 5;
                        buf[3] = (byte)((enable) ? 0x01 : 0x00);
                        break;
                    case eNetWorkID.LIN1:
                        buf[1] = 6;
                        buf[2] = 4;
                        buf[3] = (byte)((enable) ? 0x01 : 0x00);
                        break;
                    case eNetWorkID.LIN2:
                        buf[1] = 7;
                        buf[2] = 4;
                        buf[3] = (byte)((enable) ? 0x01 : 0x00);
                        break;
                    case eNetWorkID.LIN3:
                        buf[1] = 8;
                        buf[2] = 4;
                        buf[3] = (byte)((enable) ? 0x01 : 0x00);
                        break;
                    case eNetWorkID.LIN4:
                        buf[1] = 9;
                        buf[2] = 4;
                        buf[3] = (byte)((enable) ? 0x01 : 0x00);
                        break;
                    default:
                        isseting = false;
                        return;
                }
                sendBuffer(buf);
            }
            catch { }
            Thread.Sleep(100);
            isseting = false;
        }
        /// <summary>
        /// Turns the eCanBaudRateTypes member into a number by its name: a member named Baud_500
        /// gives 500, sent as the three big-endian bytes 00 01 F4 in payload 00 ch 01 b2 b1 b0, and
        /// a name without that prefix sends 999. baudtype must be a defined member, since
        /// Enum.GetName returns null otherwise and StartsWith throws before isseting is raised.
        /// </summary>
        public void SetBaudCAN(eNetWorkID net, UInt32 baudtype, byte mode = 0, byte ackmode = 0)
        {

            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            int b = 999;
            if (Enum.GetName(typeof(eCanBaudRateTypes), baudtype).StartsWith("Baud_"))
            {
                b = int.Parse(Enum.GetName(typeof(eCanBaudRateTypes), baudtype).Replace("Baud_", ""));
            }
            // isseting stays true through the send and the 300 ms pause after it, so the transmit
            // and LIN schedule methods refuse to run during a rate change.
            isseting = true;
            List<byte> buf = new List<byte> { 0x00, 0x01, 0x01, 0x00, 0x00, 0x00 };
            try
            {
                switch (net)
                {
                    case eNetWorkID.NETID_CAEACAN1:
                        buf[1] = 1;
                        break;
                    case eNetWorkID.NETID_CAEACAN2:
                        buf[1] = 2;
                        break;
                    case eNetWorkID.CAN3:
                        buf[1] = 3;
                        break;
                    case eNetWorkID.CAN4:
                        buf[1] = 4;
                        break;
                    case eNetWorkID.CAN5:
                        buf[1] = 5;
                        break;
                    default:
                        // An unknown network clears isseting again before returning, so the flag
                        // is not left raised.
                        isseting = false;
                        return;
                }
                buf[3] = (byte)((b >> 16));
                buf[4] = (byte)((b >> 8));
                buf[5] = (byte)((b));
                sendBuffer(buf);
            }
            catch { }
            Thread.Sleep(300);
            isseting = false;

        }
        /// <summary>
        /// Same name-to-number conversion and frame layout as SetBaudCAN, with sub-command 02
        /// instead of 01; only CAN1-CAN4 are accepted.
        /// </summary>
        public void SetBaudFDCAN(eNetWorkID net, UInt32 baudtype)
        {
            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            int b = 999;
            if (Enum.GetName(typeof(eCanBaudRateTypes), baudtype).StartsWith("Baud_"))
            {
                b = int.Parse(Enum.GetName(typeof(eCanBaudRateTypes), baudtype).Replace("Baud_", ""));
            }
            isseting = true;
            List<byte> buf = new List<byte> { 0x00, 0x01, 0x02, 0x00, 0x00, 0x00 };
            try
            {
                switch (net)
                {
                    case eNetWorkID.NETID_CAEACAN1:
                        buf[1] = 1;
                        break;
                    case eNetWorkID.NETID_CAEACAN2:
                        buf[1] = 2;
                        break;
                    case eNetWorkID.CAN3:
                        buf[1] = 3;
                        break;
                    case eNetWorkID.CAN4:
                        buf[1] = 4;
                        break;
                    default:
                        isseting = false;
                        return;
                }
                buf[3] = (byte)((b >> 16));
                buf[4] = (byte)((b >> 8));
                buf[5] = (byte)((b));
                sendBuffer(buf);
            }
            catch { }
            Thread.Sleep(300);
            isseting = false;
        }
        /// <summary>
        /// Payload 00 ch 02 hi lo with ch 6-9 for LIN1-LIN4; baud is sent as its low 16 bits, high
        /// byte first, so 19200 becomes 4B 00. Like the CAN setters it holds isseting through a 300
        /// ms pause.
        /// </summary>
        public void SetBaudLIN(eNetWorkID net, UInt32 baud)
        {

            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            isseting = true;
            List<byte> buf = new List<byte> { 0x00, 0x06, 0x02, 0x00, 0x00 };
            try
            {
                switch (net)
                {
                    case eNetWorkID.LIN1:
                        buf[1] = 6;
                        break;
                    case eNetWorkID.LIN2:
                        buf[1] = 7;
                        break;
                    case eNetWorkID.LIN3:
                        buf[1] = 8;
                        break;
                    case eNetWorkID.LIN4:
                        buf[1] = 9;
                        break;
                    default:
                        isseting = false;
                        return;
                }
                buf[3] = (byte)(baud >> 8);
                buf[4] = (byte)(baud);
                sendBuffer(buf);
            }
            catch { }
            Thread.Sleep(300);
            isseting = false;
        }
        /// <summary>
        /// Issues three synchronous queries, 00 0B 00, 00 0B 01 and 00 0B 02, each waiting up to
        /// 100 ms, then hands back CopyHelper.DeepCopy of _VC02Asettings. The wait results are not
        /// checked, so a timed-out query still yields 1 with whatever _VC02Asettings already held.
        /// </summary>
        public int icsneoGetVC02ASettings(Int32 hObject, ref CAEAVC02ASettings pSettings, int iNumBytes)
        {
            List<byte> buf = new List<byte> { 0x00, 0x0B, 0x00 };
            SendBufferSync(buf);
            buf = new List<byte> { 0x00, 0x0B, 0x01 };
            SendBufferSync(buf);
            buf = new List<byte> { 0x00, 0x0B, 0x02 };
            SendBufferSync(buf);
            pSettings = CopyHelper.DeepCopy(_VC02Asettings);
            return 1;
        }
        /// <summary>
        /// Computes TimeStampHardwareID times 3600 plus TimeSystem2 divided by one million: values
        /// 2 and 1500000 give 7200 + 1.5 = 7201.5.
        /// </summary>
        public int icsneoGetTimeStampForMsg(Int32 hObject, ref icsSpyMessage pMsg, ref double pTimeStamp)
        {
            pTimeStamp = pMsg.TimeStampHardwareID * 3600 + (pMsg.TimeSystem2) / 1000000.0;
            return 1;
        }
        /// <summary>
        /// Payload 00 ch 01 mode on LIN1-LIN4 (ch 6-9): mode is 01 when isSlaver is false and 00
        /// when it is true. Other networks send nothing.
        /// </summary>
        public void SwitchSlaver_Master(eNetWorkID net, bool isSlaver)
        {
            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            List<byte> buf = new List<byte> { 0x00, 0x06, 0x01, 0x00 };
            switch (net)
            {
                case eNetWorkID.LIN1:
                    buf[1] = 6;
                    break;
                case eNetWorkID.LIN2:
                    buf[1] = 7;
                    break;
                case eNetWorkID.LIN3:
                    buf[1] = 8;
                    break;
                case eNetWorkID.LIN4:
                    buf[1] = 9;
                    break;
                default:
                    return;
            }
            if (!isSlaver)
            {
                buf[3] = 1;
            }
            try
            {
                sendBuffer(buf);
            }
            catch { }

        }
        /// <summary>
        /// Payload 00 ch sub on: CAN1-CAN4 use sub 03, CAN5 uses sub 02, and on is 01 when
        /// terminalRes is true; any other network sends nothing.
        /// </summary>
        public void SwitchTerminalRes(eNetWorkID net, bool terminalRes)
        {
            if (Sp == null)
            {
                return;
            }
            if (!Sp.IsOpen)
            {
                return;
            }
            List<byte> buf = new List<byte> { 0x00, 0x01, 0x03, 0x00 };
            switch (net)
            {
                case eNetWorkID.NETID_CAEACAN1:
                    buf[1] = 1;
                    buf[2] = 3;
                    break;
                case eNetWorkID.NETID_CAEACAN2:
                    buf[1] = 2;
                    buf[2] = 3;
                    break;
                case eNetWorkID.CAN3:
                    buf[1] = 3;
                    buf[2] = 3;
                    break;
                case eNetWorkID.CAN4:
                    buf[1] = 4;
                    buf[2] = 3;
                    break;
                case eNetWorkID.CAN5:
                    buf[1] = 5;
                    buf[2] = 2;
                    break;
                default:
                    return;
            }
            if (terminalRes)
            {
                buf[3] = 0x01;
            }
            try
            {
                sendBuffer(buf);
            }
            catch { }
        }
        /// <summary>
        /// Sends query 00 0A 01 and, on a signaled reply within 100 ms, returns
        /// _VC02Aconfig.SoftwareVersion; a null or closed port, a timeout or an exception all
        /// return the placeholder "-.-.-.------".
        /// </summary>
        public string Ask4Vision()
        {
            if (Sp == null)
            {
                return "-.-.-.------";
            }
            if (!Sp.IsOpen)
            {
                return "-.-.-.------";
            }
            List<byte> buf = new List<byte> { 0x00, 0x0A, 0x01 };
            try
            {
                bool res = SendBufferSync(buf);
                if (res)
                {
                    return _VC02Aconfig.SoftwareVersion;
                }
                return "-.-.-.------";
            }
            catch
            {
                return "-.-.-.------";
            }



        }
        /// <summary>
        /// Sends 00 0A 00 and returns _VC02Aconfig.HardwareVersion on a reply, or the placeholder
        /// "****-*" in every other case.
        /// </summary>
        public string Ask4HardVision()
        {
            if (Sp == null)
            {
                return "****-*";
            }
            if (!Sp.IsOpen)
            {
                return "****-*";
            }
            List<byte> buf = new List<byte> { 0x00, 0x0A, 0x00 };
            try
            {
                bool res = SendBufferSync(buf);
                if (res)
                {
                    return _VC02Aconfig.HardwareVersion;
                }
                return "****-*";
            }
            catch
            {
                return "****-*";
            }
        }
        Thread th;
        /// <summary>
        /// Reset to 0 by LoadBin when it starts and when it catches an exception.
        /// </summary>
        int cccc = 0;
        /// <summary>
        /// Creates a new thread on each call and stores it in th, replacing the previous reference;
        /// icsneoClosePort and the device probe abort it through that field.
        /// </summary>
        void Com_SerialPort_t()
        {
            th = new Thread(ce);
            th.Start();
        }

        public RxEventHandler RxHandler { get; set; }
        /// <summary>
        /// Sets _flashEvent when rx begins with exp and ignores anything else.
        /// </summary>
        void RxEvent(string rx, string exp)
        {
            if (rx.StartsWith(exp))
            {

                _flashEvent.Set();
            }
        }

        //以文件方式下载
        public bool LoadBin(byte[] bins, bool flash = false)
        {
            // Sends the image in 128-byte packets after an optional bootloader switch; each
            // command is a fixed frame AA 00 len FF cmd ... checksum, and each step sets
            // ExceptString to the reply text it expects, resets _flashEvent, writes the frame and
            // waits a bounded time (100 ms for most steps, 10 s for erase, 3 s for the finish).
            // Any failed wait shows a message for 3 s, closes the progress form and returns false.
            CurPackNum = (1 << 24) - 1;
            int maxpacklength = 128;
            if (Sp == null)
            {
                return false;
            }
            if (!Sp.IsOpen)
            {
                return false;
            }
            cccc = 0;
            DownloadProgressForm progressForm = new DownloadProgressForm();
            bool b = false;
            int timeout = 3;
            try
            {
                // The packet count is the length divided by 128, rounded up: 300 bytes give 2 full
                // packets plus 1 partial, 3 in all.
                int packs = bins.Length / maxpacklength;
                if (bins.Length % maxpacklength > 0)
                {
                    packs++;
                }
                progressForm.Show();
                progressForm.setmax(packs);
                // With flash set, command FF 00 goes out first and FF 01 follows only if FF 00 is
                // answered; either way the port is then closed, and after a 2 s pause Sp.Open is
                // retried up to 10 times, 100 ms apart.
                if (flash)
                {
                    progressForm.settext("请求引导...");
                    byte[] sendbuff = new byte[] { 0xAA, 0x00, 0x07, 0xFF, 0x00, 0x00, 0xBB };
                    sendbuff[6] = getChecksum(sendbuff, 6);
                    ExceptString = "SystemMode:App";
                    _flashEvent.Reset();
                    Sp.Write(sendbuff, 0, 7);
                    b = _flashEvent.WaitOne(100);
                    if (b)
                    {
                        sendbuff = new byte[] { 0xAA, 0x00, 0x07, 0xFF, 0x01, 0x00, 0xBB };
                        sendbuff[6] = getChecksum(sendbuff, 6);
                        ExceptString = "Boot_App jump completed";
                        _flashEvent.Reset();
                        Sp.Write(sendbuff, 0, 7);
                        b = _flashEvent.WaitOne(100);
                    }
                    progressForm.settext("等待重连...");
                    try
                    {
                        if (Sp.IsOpen)
                        {
                            Sp.Close();
                        }
                    }
                    catch { }
                    finally
                    {
                        Thread.Sleep(2000);
                        timeout = 10;
                        while (!Sp.IsOpen && timeout > 0)
                        {
                            Thread.Sleep(100);
                            try
                            {
                                Sp.Open();
                            }
                            catch { }
                            timeout--;
                        }
                    }


                    // timeout reaching 0 means every reopen attempt has been used, and the
                    // download stops with false.
                    if (timeout <= 0)
                    {
                        progressForm.settext("重连失败...请刷新设备重试");
                        Thread.Sleep(3000);
                        progressForm.Close();
                        return false;
                    }
                    else
                    {
                        progressForm.settext("重连完成...bin文件开始写入");
                    }
                }
                else
                {
                    progressForm.settext("bin文件开始写入");
                }
                int len = bins.Length;
                // Erase command FF 02 carries the image length as four big-endian bytes in bytes
                // 6-9, so 300 bytes give 00 00 01 2C; erase gets the longest wait, 10 s.
                byte[] buff = new byte[] { 0xAA, 0x00, 0x0B, 0xFF, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0xBB };
                buff[6] = (byte)(len >> 24);
                buff[7] = (byte)(len >> 16);
                buff[8] = (byte)(len >> 8);
                buff[9] = (byte)(len >> 0);
                ExceptString = "Erase memory completed";
                buff[10] = getChecksum(buff, 10);
                _flashEvent.Reset();
                Sp.Write(buff, 0, 11);
                b = _flashEvent.WaitOne(10000);
                if (!b)
                {
                    progressForm.settext("内存擦除失败");
                    Thread.Sleep(3000);
                    progressForm.Close();
                    
                    return false;
                }
                // FF 03 asks the device to accept data and must be answered within 100 ms.
                buff = new byte[] { 0xAA, 0x00, 0x07, 0xFF, 0x03, 0x00, 0xBB };
                buff[6] = getChecksum(buff, 6);
                ExceptString = "Request data completed";
                _flashEvent.Reset();
                Sp.Write(buff, 0, 7);
                b = _flashEvent.WaitOne(100);
                if (!b)
                {
                    progressForm.settext("请求下载失败");
                    Thread.Sleep(3000);
                    progressForm.Close();
                    return false;
                }
                int l = bins.Length;
                int olen = l;
                // index is the one-byte packet counter sent in byte 5 and wraps from 255 to 0,
                // while packindex keeps counting to locate each packet's data in bins.
                byte index = 0;
                int packindex = 0;
                do
                {
                    progressForm.setvalue(packindex);
                    int sendslength = 0;
                    // A full packet is 128 data bytes plus 7 framing bytes, 135 in all, which fits
                    // the one-byte length in byte 2 with byte 1 fixed at 0.
                    if (olen >= maxpacklength)
                    {
                        sendslength = maxpacklength + 7;
                        buff = new byte[sendslength];
                        buff[0] = 0xAA;
                        buff[1] = 0x00;
                        buff[2] = (byte)(maxpacklength + 7);//总长度
                        buff[3] = 0xFF;
                        buff[4] = 0x04;
                        buff[5] = index;
                        for (var i = 0; i < maxpacklength; i++)
                        {
                            buff[6 + i] = bins[i + maxpacklength * packindex];
                        }
                        buff[maxpacklength + 6] = getChecksum(buff, maxpacklength + 6);
                        olen -= maxpacklength;
                    }
                    else
                    {
                        // The last, shorter packet takes the remaining olen bytes; an empty bins
                        // still runs the loop once and sends a 7-byte packet with no data.
                        sendslength = olen + 7;
                        buff = new byte[sendslength];
                        buff[0] = 0xAA;
                        buff[1] = 0x00;
                        buff[2] = (byte)(sendslength);//总长度
                        buff[3] = 0xFF;
                        buff[4] = 0x04;
                        buff[5] = index;
                        for (var i = 0; i < olen; i++)
                        {
                            buff[i + 6] = bins[i + maxpacklength * packindex];
                        }
                        buff[sendslength - 1] = getChecksum(buff, sendslength - 1);
                        olen = 0;
                    }
                    // The expected reply names the packet index as two hex digits, so the packet
                    // with index 10 waits for "Transmit data 0A completed".
                    ExceptString = "Transmit data " + index.ToString("X2") + " completed";
                    _flashEvent.Reset();
                    Sp.Write(buff, 0, sendslength);
                    b = _flashEvent.WaitOne(100);
                    if (!b)
                    {
                        progressForm.settext("bin文件写入失败");
                        Thread.Sleep(3000);
                        progressForm.Close();
                        return false;
                    }
                    packindex++;
                    index++;

                } while (olen > 0);
                progressForm.settext("bin文件写入完成 运行App...");
                // Finish command FF 05 repeats the image length in the same layout as erase, with
                // a 3 s wait.
                buff = new byte[] { 0xAA, 0x00, 0x0B, 0xFF, 0x05, 0x00, 0x00, 0x00, 0x00, 0x00, 0xBB };
                buff[6] = (byte)(l >> 24);
                buff[7] = (byte)(l >> 16);
                buff[8] = (byte)(l >> 8);
                buff[9] = (byte)(l >> 0);
                buff[10] = getChecksum(buff, 10);
                ExceptString = "Update completed";
                _flashEvent.Reset();
                Sp.Write(buff, 0, 11);
                b = _flashEvent.WaitOne(3000);
                if (!b)
                {
                    progressForm.settext("刷新失败");
                    Thread.Sleep(3000);
                    progressForm.Close();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception during the download is shown in a message box and turns into
                // false.
                MessageBox.Show(ex.Message.ToString());
                cccc = 0;
                progressForm.Close();
                return false;
            }
            // On success the port is closed, so the device has to be found and opened again before
            // further use.
            progressForm.settext("升级完成，请刷新重连...");
            try
            {
                if (Sp.IsOpen)
                {
                    Sp.Close();
                }
            }
            catch { }
            finally
            {
                Thread.Sleep(1000);
            }
            progressForm.Close();
            return true;
        }

        /// <summary>
        /// Adds the first len bytes into a 16-bit sum, brings it into 0-255 by subtracting 255
        /// while it exceeds 255, and returns the bitwise complement of the result as a byte.
        /// Example: AA 00 07 00 0A 00 sums to 187, needs no reduction and gives 0x44; a sum of 300
        /// reduces to 45 and gives 0xD2. The sum wraps past 65535, which takes more than 257 bytes
        /// of 0xFF, and any exception, such as len beyond the buffer, yields 0.
        /// </summary>
        byte getChecksum(byte[] buff, int len)
        {
            byte sum = 0;
            ushort sum0 = 0;
            try
            {
                for (int i = 0; i < len; i++)
                {
                    sum0 += (ushort)buff[i];
                }
                while (sum0 > 0xff)
                {
                    sum0 -= 0xff;
                }
                sum = (byte)~sum0;
            }
            catch
            {
            }
            return sum;
        }
        /// <summary>
        /// Returns a copy of len bytes starting at index, shortened to what remains when it would
        /// run past the end: a 10-byte buff with index 8 and len 5 gives 2 bytes. An index at or
        /// beyond the end returns null.
        /// </summary>
        byte[] byteSplit(int index, int len, byte[] buff)
        {
            if (index >= buff.Length)
            {
                return null;
            }
            if (index + len >= buff.Length)
            {
                len = buff.Length - index;
            }
            byte[] newbuff = new byte[len];
            for (int i = 0; i < len; i++)
            {
                newbuff[i] = buff[index + i];
            }
            return newbuff;
        }

        /// <summary>
        /// Frees and removes the oldest handle in _listGchandle, one per call; an empty list is
        /// left as it is.
        /// </summary>
        public void FreeExtraDataGchandle()
        {
            lock (_listGchandle)
            {
                if (_listGchandle.Count > 0)
                {
                    _listGchandle[0].Free();
                    _listGchandle.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Its only member, Win32_PnPEntity, supplies the WMI class name in the query
        /// MulGetHardwareInfo builds by string concatenation.
        /// </summary>
        enum HardwareEnum
        {
            // 硬件
            Win32_PnPEntity,//all device
        }
        /// <summary>
        /// Signature of RxHandler; RxEvent takes the received text first and the expected prefix
        /// second.
        /// </summary>
        public delegate void RxEventHandler(string a, string b);
    }
}
