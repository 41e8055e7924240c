using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendarenCommon;
using GarvoLor;
using GarvoLor.ViewModel;
using GarvoLor.Windows;
using ObneVan;
using ObneVan.EnumDefine;
using WpfClassLibrary.DataModel;
using Xunit;

namespace Tests
{
    public class GarvoLorTests
    {
        [Fact]
        public void LoadDbc_FillsTheDecodeListFromTheDbcXml()
        {
            var file = new OldDbcFileHandle { DbcFileName = "body" };
            var tx = new OldDbcMessage { MessageId = 0x120, MessageName = "Cmd" };
            tx.SignalGroup.Add("Lamp", new DbcSignal { SignalName = "Lamp", StartBit = 7, SignalSize = 1 });
            file.TxMessageItems.Add(tx);
            file.RxMessageItems.Add(new OldDbcMessage { MessageId = 0x121, MessageName = "State" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            XmlSerializerHelper.Save(file, path);

            OldDbcFileHandle loaded = new MainViewModel().LoadDbc(path);
            Assert.Equal("body", loaded.DbcFileName);
            Assert.Equal(new[] { 0x120, 0x121 }, NeoDeviceManager.instance.MessagesDbcList.Select(x => x.MessageId));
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
            WelreTia.LdfFileHandle ldf = new MainViewModel().LoadLdf(path, 2);
            Assert.Equal(0x2A, Assert.Single(ldf.TxMessageItems).MessageId);
            Assert.Equal(0x2A, Assert.Single(NeoDeviceManager.instance.MessagesLdfList).MessageId);
            Assert.Equal(new[] { "Fast", "Slow" }, NeoDeviceManager.instance.List_LDF2_ScheduleName);
            Assert.Equal(5m, ldf.LdfScheduleGroup["Fast"].ScheMsgItems.Single().DelayMs);
        }

        [Fact]
        public void SubIdItems_ListTheSubFunctionsInHex()
        {
            var all = new eSubIDItems();
            Assert.Equal(128, all.Count);
            Assert.Equal("$00", all.First());
            Assert.Equal("$7F", all.Last());
            Assert.Equal(new[] { "$00", "$01", "$02" }, new eSubIDItems(3));
            Assert.Empty(new eSubIDItems(0));
        }

        [Fact]
        public void Nexworkcontent_RaisesItsChangeEvents()
        {
            var content = new Nexworkcontent("LIN1", eNetWorkID.LIN1);
            var changed = new List<string>();
            content.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            content.NWid = eNetWorkID.LIN2;
            content.value = "LIN2";
            Assert.Equal(new[] { "NWid", "value" }, changed);
            Assert.Equal(eNetWorkID.LIN2, content.NWid);
        }
    }
}
