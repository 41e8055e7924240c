using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObneVan;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in device as NeoDeviceManager.RefreshDevice makes it current: found by
    /// IcsNeo's search and opened by FendarenNeoDevice.
    /// </summary>
    public class ObneVanDevice : IDisposable
    {
        public readonly NeoDevice[] Found = Enumerable.Repeat(new NeoDevice(), 255).ToArray();
        public readonly int FoundCount = 1;
        public readonly int SearchResult;
        public readonly FendarenNeoDevice Device;
        private readonly List<MessageDetail> _received = new List<MessageDetail>();

        public ObneVanDevice()
        {
            // uint.MaxValue sets every device type bit, so the search leaves out no type.
            SearchResult = IcsNeo.icsneoFindNeoDevices(uint.MaxValue, ref Found, ref FoundCount);
            Device = new FendarenNeoDevice(Found[0]);
            // The device is made current on the manager so the tests that go through
            // NeoDeviceManager send on it.
            NeoDeviceManager.instance.CurDevice = Device;
            // The handler runs on the receive loop, not on the test thread, so the list is locked
            // both here and in Received.
            Device.RxEventHandler += md => { lock (_received) _received.Add(md); };
        }

        public MessageDetail[] Received(int id)
        {
            lock (_received) return _received.Where(x => x.ID == id).ToArray();
        }

        public MessageDetail[] WaitFor(int id, int count)
        {
            // This waits at most 100 × 20 ms, about 2 s, then returns whatever has arrived, even
            // if that is fewer than count.
            for (int i = 0; i < 100 && Received(id).Length < count; i++) Thread.Sleep(20);
            return Received(id);
        }

        public void Dispose()
        {
            Device.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one ObneVanDevice for every class in this collection and disposes it after the
    /// last test.
    /// </summary>
    [CollectionDefinition("ObneVan device")]
    public class ObneVanDeviceCollection : ICollectionFixture<ObneVanDevice>
    {
    }

    [Collection("ObneVan device")]
    public class ObneVanTests
    {
        private readonly ObneVanDevice _dev;

        public ObneVanTests(ObneVanDevice dev)
        {
            _dev = dev;
        }

        [Fact]
        public void Search_ReportsTheLoopbackDeviceAndItOpens()
        {
            Assert.Equal(1, _dev.SearchResult);
            Assert.Equal(1, _dev.FoundCount);
            Assert.Equal((int)EDeviceType.CAE_COM, _dev.Found[0].DeviceType);
            Assert.True(_dev.Device.OpenFlag);
        }

        [Fact]
        public void QueuedAndDirectFrames_ComeBackThroughTheReceiveLoop()
        {
            var hooked = new List<MessageDetail>();
            NeoDeviceManager.instance.Handler_ReceiveMsg = md => { lock (hooked) hooked.Add(md); };
            _dev.Device.PushTxWork(new TxWorkArg(0x321, 1, 2, 3, 4, 5, 6, 7, 8, null));
            // The single-argument work item sits between the two queued frames. The check below
            // expects at least 0.05 s between them.
            _dev.Device.PushTxWork(new TxWorkArg(60));
            _dev.Device.PushTxWork(new TxWorkArg(0x321, 9, 9, 9, 9, 9, 9, 9, 9, null));
            _dev.Device.SetTxEvent();
            // Length 3 sends only the first three bytes, so the echo reads "11 22 33 ".
            _dev.Device.TxMsg(0x322, 0x11, 0x22, 0x33, 0, 0, 0, 0, 0, null, 3, false, eNetWorkID.CAN1, false, false);

            MessageDetail[] queued = _dev.WaitFor(0x321, 2);
            Assert.Equal(2, queued.Length);
            // Each byte is shown as two uppercase hex digits followed by a space, trailing space
            // included.
            Assert.Equal("01 02 03 04 05 06 07 08 ", queued[0].DataBytes);
            Assert.Equal(eNetWorkID.CAN1, queued[0].Network);
            // The loopback returns sent frames through the receive loop with TxFlag set.
            Assert.True(queued[0].TxFlag);
            Assert.True(queued[1].AbsTime - queued[0].AbsTime >= 0.05);
            MessageDetail direct = Assert.Single(_dev.WaitFor(0x322, 1));
            Assert.Equal(3, direct.Len);
            Assert.Equal("11 22 33 ", direct.DataBytes);
            lock (hooked) Assert.Contains(hooked, x => x.ID == 0x322);
            // The hook is cleared so later tests on the shared manager do not feed this list.
            NeoDeviceManager.instance.Handler_ReceiveMsg = null;
        }

        [Fact]
        public void PeriodicSend_RepeatsAtItsPeriodAndStops()
        {
            Assert.True(NeoDeviceManager.instance.StartPeriodMessage(0x400, 1, 2, 3, 4, 5, 6, 7, 8, null, 8, 40, false));
            // At a 40 ms period, 400 ms gives about 10 frames. The range 5 to 15 leaves room for
            // timer jitter.
            Thread.Sleep(400);
            int running = _dev.Received(0x400).Length;
            Assert.InRange(running, 5, 15);
            NeoDeviceManager.instance.StopPeriodMessage(0x400);
            // The 100 ms pause lets a frame already in flight at stop arrive before the baseline
            // is taken.
            Thread.Sleep(100);
            int stopped = _dev.Received(0x400).Length;
            Thread.Sleep(200);
            Assert.Equal(stopped, _dev.Received(0x400).Length);
        }

        [Fact]
        public void PeriodicCanFdSend_TakesTheNewPayloadWhenRestarted()
        {
            byte[] more = { 0xA9, 0xAA, 0xAB, 0xAC };
            NeoDeviceManager.instance.StartPeriodMessage(0x401, 1, 2, 3, 4, 5, 6, 7, 8, more, 12, 20, false, true, eNetWorkID.CAN1, true);
            // This call differs from the first in one flag and is refused while 0x401 runs, so the
            // first payload stays.
            Assert.False(NeoDeviceManager.instance.StartPeriodMessage(0x401, 0, 0, 0, 0, 0, 0, 0, 0, new byte[4], 12, 20, false, false, eNetWorkID.CAN1, true));
            Thread.Sleep(100);
            // With the first call's flags, a new start replaces the running payload. The last
            // frames then carry B9 to BC.
            NeoDeviceManager.instance.StartPeriodMessage(0x401, 1, 2, 3, 4, 5, 6, 7, 8, new byte[] { 0xB9, 0xBA, 0xBB, 0xBC }, 12, 20, false, true, eNetWorkID.CAN1, true);
            Thread.Sleep(100);
            NeoDeviceManager.instance.StopPeriodMessage(0x401);
            MessageDetail[] frames = _dev.Received(0x401);
            Assert.Equal(more, frames[0].ExtraByte);
            Assert.Equal(new byte[] { 0xB9, 0xBA, 0xBB, 0xBC }, frames.Last().ExtraByte);
            // Len 12 counts the 8 data bytes plus the 4 extra bytes.
            Assert.All(frames, x => Assert.Equal(12, x.Len));
        }

        [Fact]
        public void LivePatchBits_AcceptAFieldEndingAtBit63()
        {
            // An 8-bit field from bit 56 fills byte 7. A 9-bit field would pass bit 63, so the
            // result is null. 0x234 in 12 bits from bit 0 gives 0x34, then 0x02 in the low nibble
            // of byte 1.
            Assert.Equal(0xAB, NeoDeviceManager.SetBits_Intel(new byte[8], 8, 56, 0xAB)[7]);
            Assert.Null(NeoDeviceManager.SetBits_Intel(new byte[8], 9, 56, 1));
            Assert.Equal(new byte[] { 0x34, 0x02, 0, 0, 0, 0, 0, 0 }, NeoDeviceManager.SetBits_Intel(new byte[8], 12, 0, 0x234));

            // The start bit is the field's top bit. Bit 63 down 8 bits fills byte 7, and 9 bits
            // would leave the frame, giving null. 0xABC in 12 bits from bit 7 gives 0xAB, then 0xC
            // in the high nibble of byte 1.
            Assert.Equal(0xA5, NeoDeviceManager.SetBits_MSB(new byte[8], 8, 63, 0xA5)[7]);
            Assert.Null(NeoDeviceManager.SetBits_MSB(new byte[8], 9, 63, 1));
            Assert.Equal(new byte[] { 0xAB, 0xC0, 0, 0, 0, 0, 0, 0 }, NeoDeviceManager.SetBits_MSB(new byte[8], 12, 7, 0xABC));
        }
    }
}
