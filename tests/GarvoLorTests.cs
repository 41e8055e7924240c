using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using FendarenCommon;
using GarvoLor;
using GarvoLor.ViewModel;
using ObneVan;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using WpfClassLibrary.DataModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// This class shares the one loopback device with ObneVanTests. Tests in one xUnit collection
    /// never run in parallel.
    /// </summary>
    [Collection("ObneVan device")]
    public class GarvoLorTests
    {
        private readonly ObneVanDevice _dev;

        public GarvoLorTests(ObneVanDevice dev)
        {
            _dev = dev;
        }

        [Fact]
        public void ReceivedFrames_KeepTheLatestOfEachIdForTheSignalMonitor()
        {
            var model = new MainViewModel();
            model.CurDevice = _dev.Device;
            _dev.Device.TxMsg(0x3A1, 1, 0, 0, 0, 0, 0, 0, 0, null, 8, false, eNetWorkID.CAN1, false, false);
            _dev.Device.TxMsg(0x3A2, 2, 0, 0, 0, 0, 0, 0, 0, null, 8, false, eNetWorkID.CAN1, false, false);
            _dev.Device.TxMsg(0x3A1, 3, 0, 0, 0, 0, 0, 0, 0, null, 8, false, eNetWorkID.CAN1, false, false);
            // ID >> 4 == 0x3A keeps only 0x3A0 to 0x3AF, so frames sent by other tests on the
            // shared device are left out.
            Func<MessageDetail[]> mine = () => model.IdMsgItems.Where(x => x.ID >> 4 == 0x3A).ToArray();
            // This waits up to 100 rounds of 20 ms, about 2 s, until the later 0x3A1 frame with B1
            // = 3 has replaced the first one.
            for (int i = 0; i < 100 && mine().FirstOrDefault()?.B1 != 3; i++)
            {
                Thread.Sleep(20);
                // Pushing a frame that ends at Background priority lets work queued on this
                // thread's dispatcher run before the next check.
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
            // There is one entry per ID, in the order first seen, holding the latest payload:
            // 0x3A1 shows 3, not 1.
            Assert.Equal(new[] { 0x3A1, 0x3A2 }, mine().Select(x => x.ID));
            Assert.Equal(new byte[] { 3, 2 }, mine().Select(x => x.B1));
        }

        [Fact]
        public void LoadDbc_AddsTheDbcXmlToTheDecodeList()
        {
            var file = new OldDbcFileHandle { DbcFileName = "body" };
            var tx = new OldDbcMessage { MessageId = 0x120, MessageName = "Cmd" };
            tx.SignalGroup.Add("Lamp", new DbcSignal { SignalName = "Lamp", StartBit = 7, SignalSize = 1 });
            file.TxMessageItems.Add(tx);
            file.RxMessageItems.Add(new OldDbcMessage { MessageId = 0x121, MessageName = "State" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            XmlSerializerHelper.Save(file, path);

            // The decode list belongs to the shared manager, so it is cleared before counting.
            NeoDeviceManager.instance.MessagesDbcList.Clear();
            // Each load appends the Tx then the Rx messages and keeps duplicates, so two loads
            // give 0x120, 0x121, 0x120, 0x121.
            new MainViewModel().LoadDbc(path);
            OldDbcFileHandle loaded = new MainViewModel().LoadDbc(path);
            Assert.Equal("body", loaded.DbcFileName);
            Assert.Equal(new[] { 0x120, 0x121, 0x120, 0x121 }, NeoDeviceManager.instance.MessagesDbcList.Select(x => x.MessageId));
            Assert.Equal("Lamp", NeoDeviceManager.instance.MessagesDbcList[0].SignalGroup["Lamp"].SignalName);
        }

        [Fact]
        public void LoadLdf_FillsTheDecodeListAndThatPagesScheduleNames()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ldf");
            File.WriteAllText(path, @"Signals {
  Req: 8, 0, GW, ECU;
}
Frames {
  GW_Req: 0x2A, GW, 1 {
    Req, 0;
  }
}
Schedule_tables {
  Fast {
    GW_Req delay 5 ms;
  }
  Slow {
    GW_Req delay 50 ms;
  }
}
Signal_encoding_types {
  Req_Enc {
    physical_value, 0, 255, 1, 0;
  }
}
Signal_representation {
  Req_Enc: Req;
}
");
            NeoDeviceManager.instance.MessagesLdfList.Clear();
            // Page 2 sends the schedule table names to List_LDF2_ScheduleName, in file order.
            WelreTia.LdfFileHandle ldf = new MainViewModel().LoadLdf(path, 2);
            Assert.Equal(0x2A, Assert.Single(ldf.TxMessageItems).MessageId);
            Assert.Equal(0x2A, Assert.Single(NeoDeviceManager.instance.MessagesLdfList).MessageId);
            Assert.Equal(new[] { "Fast", "Slow" }, NeoDeviceManager.instance.List_LDF2_ScheduleName);
            // "delay 5 ms" is read as 5.
            Assert.Equal(5m, ldf.LdfScheduleGroup["Fast"].ScheMsgItems.Single().DelayMs);
        }

        [Fact]
        public void SubIdItems_ListTheSubFunctionsInHex()
        {
            var all = new eSubIDItems();
            // The default list has 128 entries, "$00" to "$7F", as two uppercase hex digits after
            // "$". The count argument shortens it, and 0 gives an empty list.
            Assert.Equal(128, all.Count);
            Assert.Equal("$00", all.First());
            Assert.Equal("$7F", all.Last());
            Assert.Equal(new[] { "$00", "$01", "$02" }, new eSubIDItems(3));
            Assert.Empty(new eSubIDItems(0));
        }
    }
}
