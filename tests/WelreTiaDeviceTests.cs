using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using WelreTia;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in device as NeoDeviceManager.RefreshDevice and the port configuration join it:
    /// found by the driver search, opened, and named CAN1 and LIN1.
    /// </summary>
    public class WelreTiaDevice : IDisposable
    {
        /// <summary>
        /// Both fields are overwritten in the constructor with what the driver search writes back.
        /// </summary>
        public readonly NeoDevice[] Found = new NeoDevice[255];
        public readonly int FoundCount = 1;
        public readonly FendarenNeoDevice Device;
        public readonly CurdDevice Curd;

        public WelreTiaDevice()
        {
            // IceNeo_dllimport is internal to WelreTia: the search RefreshDevice runs, called as it calls it.
            Type driver = typeof(NeoDeviceManager).Assembly.GetType("WelreTia.IceNeo_dllimport");
            // Reflection writes by-ref results back into this array, so Found and FoundCount are
            // read from args after the call.
            object[] args = { 0xFFFFFFFFu, Found, FoundCount };
            // Passing true lets Activator use a non-public constructor.
            Assert.Equal(1, driver.GetMethod("icsneoFindNeoDevices").Invoke(Activator.CreateInstance(driver, true), args));
            Found = (NeoDevice[])args[1];
            FoundCount = (int)args[2];

            Device = new FendarenNeoDevice(Found[0]);
            Assert.Equal(1, Device.Open());
            // The device is opened before it is registered, so every lookup below finds an open
            // device.
            NeoDeviceManager.instance.CurDevice = new ObservableCollection<FendarenNeoDevice> { Device };
            Curd = new CurdDevice { CurDevice = Device };
            FireConfigMode.instance.CuDevi.Add(Curd);
            // Tests pick their channel by these names ("CAN1", "LIN1"), and both map to the one
            // device.
            FireConfigMode.instance.DeFCuDevi["CAN1"] = new DefinitionCurChann { _cd = Curd, CurCanNetWorkID = eNetWorkID.CAN1 };
            FireConfigMode.instance.DeFCuDevi["LIN1"] = new DefinitionCurChann { _cd = Curd, CurLinNetWorkID = eNetWorkID.LIN1 };
        }

        public MessageDetail[] Received(Func<MessageDetail, bool> which)
        {
            // Copies under the list's lock, so callers get a snapshot while received frames keep
            // being added.
            lock (Device.RxMsgItems) return Device.RxMsgItems.Where(which).ToArray();
        }

        public void Dispose()
        {
            Device.Dispose();
            // Clears the shared singletons so no later fixture finds this disposed device.
            FireConfigMode.instance.CuDevi.Clear();
            FireConfigMode.instance.DeFCuDevi.Clear();
        }
    }

    /// <summary>
    /// One device serves every test in the class, while this constructor runs before each test.
    /// </summary>
    public class WelreTiaDeviceTests : IClassFixture<WelreTiaDevice>
    {
        private readonly WelreTiaDevice _dev;

        public WelreTiaDeviceTests(WelreTiaDevice dev)
        {
            _dev = dev;
            // Clearing per test makes Received count only the frames of the running test.
            dev.Device.ClearMessage();
        }

        [Fact]
        public void DriverSearch_ReportsTheLoopbackDevice()
        {
            Assert.Equal(1, _dev.FoundCount);
            Assert.Equal(HardwareTypes.VCOMBOX_ONE_CH, (HardwareTypes)_dev.Found[0].DeviceType);
            Assert.True(_dev.Curd.CurDevOpenFlag);
        }

        [Fact]
        public void PeriodicCanSend_RepeatsUntilStopped()
        {
            NeoDeviceManager.instance.StartPeriodMessage(0x123, 1, 2, 3, 4, 5, 6, 7, 8, null, 8, 40, false, false, "CAN1");
            Thread.Sleep(400);
            int running = _dev.Received(x => x.ArbId == "123").Length;
            // A range rather than an exact count leaves room for scheduler timing.
            Assert.InRange(running, 4, 20);
            NeoDeviceManager.instance.StopPeriodMessage(0x123);
            // Counted right after stopping and again 300 ms later; an equal count shows nothing
            // was sent after the stop.
            int stopped = _dev.Received(x => x.ArbId == "123").Length;
            Thread.Sleep(300);
            Assert.Equal(stopped, _dev.Received(x => x.ArbId == "123").Length);
            MessageDetail frame = _dev.Received(x => x.ArbId == "123")[0];
            Assert.Equal(eNetWorkID.CAN1, frame.Network);
            Assert.Equal("01 02 03 04 05 06 07 08", frame.DataBytes);
        }

        [Fact]
        public void LinHeaderSchedule_SendsItsEntriesInOrder()
        {
            var table = new ObservableCollection<MessageInfo>
            {
                new MessageInfo { ArbId = 0x10, Dlc = 2, B0 = 0xA1, B1 = 0xA2, DelayTime = 20 },
                new MessageInfo { ArbId = 0x11, Dlc = 1, B0 = 0xB1, DelayTime = 20 },
            };
            NeoDeviceManager.instance.ChangeLinHeaderScheduleOc(table, "LIN1");
            NeoDeviceManager.instance.StartLinHeaderSchedule("LIN", "LIN1");
            Thread.Sleep(200);
            NeoDeviceManager.instance.StopLinSchedule("LIN1");
            MessageDetail[] lin = _dev.Received(x => x.Network == eNetWorkID.LIN1);
            // Four frames mean at least two passes, so the check also covers wrapping back to the
            // first entry.
            Assert.True(lin.Length >= 4);
            Assert.Equal(new[] { "10", "11", "10", "11" }, lin.Take(4).Select(x => x.ArbId));
            Assert.Equal("A1 A2", lin[0].DataBytes);
            Assert.Equal("50", lin[0].Npid);
            // The first wait lets frames already in flight arrive, so the second count shows the
            // schedule has really stopped.
            Thread.Sleep(100);
            int after = _dev.Received(x => x.Network == eNetWorkID.LIN1).Length;
            Thread.Sleep(100);
            Assert.Equal(after, _dev.Received(x => x.Network == eNetWorkID.LIN1).Length);
        }

        [Fact]
        public void TxDiagMessage_MatchesTheReplyFromRxId()
        {
            var ctl = new FireTRControl();
            Assert.Equal(0, ctl.Init());
            // The ECU's answer, sent by the loopback device itself on CAN1.
            NeoDeviceManager.instance.StartPeriodMessage(0x7E8, 0x02, 0x50, 0x03, 0, 0, 0, 0, 0, null, 8, 5, false, false, "CAN1");
            try
            {
                FireMessage request = ctl.OperationMes("0x7E0 02 10 03", true, out string er);
                Assert.Equal(0, ctl.TxDiagMessage(request, "7E8", "50 03"));
                Assert.NotEmpty(ctl.GetedMessageList.Where(x => x.ArbId == "7E0" && x.DataBytes.StartsWith("02 10 03")));
                // Every frame from 7E8 after the match is taken once.
                Assert.Equal(ctl.GetedMessageList.Count(x => x.ArbId == "7E8"), ctl.ResdMessageList.Count);
                // More than one match shows the repeating reply was collected, not just the first
                // hit.
                Assert.True(ctl.ResdMessageList.Count > 1);
                // A reply that does not start with the expected bytes gives -1.
                Assert.Equal(-1, ctl.TxDiagMessage(request, "7E8", "51 03"));
            }
            finally
            {
                NeoDeviceManager.instance.StopPeriodMessage(0x7E8);
            }
        }

        [Fact]
        public void TxDiagMessage_MatchesAMultiFrameReplyFrameByFrame()
        {
            var ctl = new FireTRControl();
            Assert.Equal(0, ctl.Init());
            // The ECU: its first frame answers the read request, its consecutive frame the flow control.
            Action<byte[]> answer = d => _dev.Device.TxMessages(new icsSpyMessage { ArbIDOrHeader = 0x7E8, NumberBytesData = 8,
                Data1 = d[0], Data2 = d[1], Data3 = d[2], Data4 = d[3], Data5 = d[4], Data6 = d[5], Data7 = d[6], Data8 = d[7] }, 1, false, eNetWorkID.CAN1);
            // Each answer waits for the frame it replies to. After the 3000 ms timeout it is sent
            // anyway, and the assertions below then fail.
            var ecu = new Thread(() =>
            {
                SpinWait.SpinUntil(() => _dev.Received(x => x.ArbId == "7E0" && x.DataBytes.StartsWith("03 22 F1 90")).Any(), 3000);
                answer(new byte[] { 0x10, 0x0A, 0x62, 0xF1, 0x90, 0x41, 0x42, 0x43 });
                SpinWait.SpinUntil(() => _dev.Received(x => x.ArbId == "7E0" && x.DataBytes.StartsWith("30")).Any(), 3000);
                answer(new byte[] { 0x21, 0x44, 0x45, 0x46, 0x47, 0, 0, 0 });
            });
            ecu.Start();
            FireMessage request = ctl.OperationMes("0x7E0 03 22 F1 90", true, out string er);
            Assert.Equal(0, ctl.TxDiagMessage(request, "7E8", "0A 62 F1 90 41 42 43 44 45 46 47"));
            // Joined before checking, so both answers are on record.
            ecu.Join();
            // Both frames are kept in arrival order, with their 00 fill bytes as sent.
            Assert.Equal(new[] { "10 0A 62 F1 90 41 42 43", "21 44 45 46 47 00 00 00" }, ctl.ResdMessageList.Select(x => x.DataBytes));
        }
    }
}
