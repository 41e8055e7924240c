/*
 * Exercises the LIN description parser, the XML and JSON round trips of settings and messages, and
 * the diagnostic frame helpers, all against fixed inputs. The three LDF tests write one shared
 * description text, some with string replacements, to a temp file with a unique name. Each then
 * sets the parser's static node names, and in one case the padding, before building the handler
 * and loading the file. The frame tests pass space-separated hex strings through a FireTRControl
 * and compare the produced strings exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendarenCommon;
using WelreTia;
using WelreTia.EnumDefine;
using WelreTia.JsonHandle;
using WelreTia.Setting;
using Xunit;

namespace Tests
{
    public class WelreTiaSettingsTests
    {
        /// <summary>
        /// One master, BCM, and one slave, WIPER. BCM_Cmd (0x1A) carries WiperMode at bit 0 and
        /// WiperSpeed at bit 8, and WIPER_Status (0x21) carries MotorTemp. Temp_Enc's physical
        /// range 0 to 250, with factor 0.5 and offset -40, is expected back as Maximum, Factor and
        /// Offset. The inline // comment after WiperMode stays in the text, so the parse has to run
        /// over it.
        /// </summary>
        private const string Ldf = @"LIN_description_file;
LIN_protocol_version = ""2.1"";
Nodes {
  Master: BCM, 5 ms, 0.1 ms;
  Slaves: WIPER;
}
Signals {
  WiperMode: 2, 0, BCM, WIPER; // the mode
  WiperSpeed: 8, 0xF, BCM, WIPER;
  MotorTemp: 8, 0, WIPER, BCM;
}
Frames {
  BCM_Cmd: 0x1A, BCM, 2 {
    WiperMode, 0;
    WiperSpeed, 8;
  }
  WIPER_Status: 0x21, WIPER, 1 {
    MotorTemp, 0;
  }
}
Schedule_tables {
  Normal {
    BCM_Cmd delay 10 ms;
    WIPER_Status delay 20 ms;
  }
}
Signal_encoding_types {
  Mode_Enc {
    logical_value, 0, ""Off"";
    logical_value, 1, ""Slow"";
  }
  Temp_Enc {
    physical_value, 0, 250, 0.5, -40, ""degC"";
  }
}
Signal_representation {
  Mode_Enc: WiperMode;
  Temp_Enc: MotorTemp, WiperSpeed;
}
";

        [Fact]
        public void LoadLdfFile_SortsFramesAndReadsSignalsAndSchedules()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ldf");
            File.WriteAllText(path, Ldf);
            // NodeNameItems and PaddingValue are static, so they are assigned before the handler
            // is built and stay in force for later loads. With WIPER as the node, this test
            // expects 0x1A in Tx and 0x21 in Rx.
            LdfFileHandle.NodeNameItems = new HashSet<string> { "WIPER" };
            LdfFileHandle.PaddingValue = "FF";
            var ldf = new LdfFileHandle();
            ldf.LoadLdfFile(path);

            LdfMessage tx = Assert.Single(ldf.TxMessageItems);
            Assert.Equal(0x1A, tx.MessageId);
            Assert.Equal("FF", tx.PaddingValue);
            var mode = tx.SignalGroup["WiperMode"];
            // The descriptions are trimmed, so the comparison does not depend on spaces kept
            // around the quoted text.
            Assert.Equal(new[] { "Off", "Slow" }, mode.ValueItems.Select(x => x.Description.Trim()));
            // Bit offsets 0 and 8 in the frame are expected to come back as start bits 7 and 15,
            // with ByteOrderFlag false.
            Assert.Equal(7, mode.StartBit);
            Assert.False(mode.ByteOrderFlag);
            Assert.Equal(new[] { "WIPER" }, mode.ReceiveNodes);
            Assert.Equal(15, tx.SignalGroup["WiperSpeed"].StartBit);

            LdfMessage rx = Assert.Single(ldf.RxMessageItems);
            Assert.Equal(0x21, rx.MessageId);
            var temp = rx.SignalGroup["MotorTemp"];
            Assert.Equal(0.5m, temp.Factor);
            Assert.Equal(-40m, temp.Offset);
            Assert.Equal(250m, temp.Maximum);

            Assert.Equal(new[] { "Normal" }, ldf.ScheduleNameList);
            Assert.Equal(new[] { "BCM_Cmd", "WIPER_Status" }, ldf.LdfScheduleGroup["Normal"].ScheMsgItems.Select(x => x.Message));
            // ScheMsgItems keeps the order of the table, and the second entry's 20 ms is read as
            // decimal 20.
            Assert.Equal(20m, ldf.LdfScheduleGroup["Normal"].ScheMsgItems[1].DelayMs);
        }

        [Fact]
        public void LoadLdfFile_ReadsHexValuesAndIdsAndNamesLyingWithinOthers()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ldf");
            // Each replacement covers one case. A logical value written 0x01 must read as 1, and
            // WIPER_Alarms replaces WIPER_Status. The id is written 0X21, and MotorTemp becomes
            // Mode, a name that also lies inside WiperMode and Mode_Enc.
            File.WriteAllText(path, Ldf.Replace("WIPER_Status", "WIPER_Alarms").Replace("logical_value, 1,", "logical_value, 0x01,")
                .Replace("0x21, WIPER", "0X21, WIPER").Replace("MotorTemp", "Mode"));
            LdfFileHandle.NodeNameItems = new HashSet<string> { "WIPER" };
            var ldf = new LdfFileHandle();
            ldf.LoadLdfFile(path);
            Assert.Equal(new uint[] { 0, 1 }, ldf.TxMessageItems[0].SignalGroup["WiperMode"].ValueItems.Select(x => x.Value));
            Assert.Equal(new[] { "BCM_Cmd", "WIPER_Alarms" }, ldf.LdfScheduleGroup["Normal"].ScheMsgItems.Select(x => x.Message));
            // An uppercase 0X id, and a signal named within another: its own definition and encoding.
            LdfMessage rx = Assert.Single(ldf.RxMessageItems);
            Assert.Equal(0x21, rx.MessageId);
            // Mode must get MotorTemp's 8-bit size and Temp_Enc's 0.5 factor, not WiperMode's 2
            // bits or Mode_Enc.
            Assert.Equal(8, rx.SignalGroup["Mode"].SignalSize);
            Assert.Equal(0.5m, rx.SignalGroup["Mode"].Factor);
        }

        [Fact]
        public void LoadLdfFile_LeavesAFrameWhoseSignalsOthersPublishOutOfTx()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ldf");
            // Both BCM_Cmd signals now name GW as publisher, and no node names are set, so only
            // WIPER_Status, 0x21, is expected in Tx.
            File.WriteAllText(path, Ldf.Replace("WiperMode: 2, 0, BCM", "WiperMode: 2, 0, GW").Replace("WiperSpeed: 8, 0xF, BCM", "WiperSpeed: 8, 0xF, GW"));
            LdfFileHandle.NodeNameItems = new HashSet<string>();
            var ldf = new LdfFileHandle();
            ldf.LoadLdfFile(path);
            Assert.Equal(new[] { 0x21 }, ldf.TxMessageItems.Select(x => x.MessageId));
        }

        [Fact]
        public void Settings_SurviveAnXmlRoundTrip()
        {
            var spy = new VSpySetting { PhyId = 0x7DF, RxId = 0x7E8, DiagnoseB0 = 0x0A, CypressId = 0xAB, CAN_BaudRate = eCanBaudRateTypes.Baud_250000, NodeNameItems = new HashSet<string> { "BCM" } };
            spy.UnlockInfos = new List<UnlockInfo> { new UnlockInfo { Level = 0x11, Name = "EOL" } };
            var tool = new ToolSetting { HostPlantName = "Plant", ProjectName = "P1", ProductName = "X", IsFillMsg = true, FillByte = "AA" };
            // The test never creates dir itself, so it relies on Save writing into a directory
            // that is not yet there.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            XmlSerializerHelper.Save(spy, Path.Combine(dir, "spy.xml"));
            XmlSerializerHelper.Save(tool, Path.Combine(dir, "tool.xml"));
            // PhyId 0x7DF is expected in the XML as lowercase hex with no prefix.
            Assert.Contains("<PhyId>7df</PhyId>", File.ReadAllText(Path.Combine(dir, "spy.xml")));

            XmlSerializerHelper.Load(out VSpySetting spyBack, Path.Combine(dir, "spy.xml"));
            XmlSerializerHelper.Load(out ToolSetting toolBack, Path.Combine(dir, "tool.xml"));
            Assert.Equal(0x7DF, spyBack.PhyId);
            Assert.Equal(0x7E8, spyBack.RxId);
            Assert.Equal(0x0A, spyBack.DiagnoseB0);
            Assert.Equal(0xAB, spyBack.CypressId);
            Assert.Equal(eCanBaudRateTypes.Baud_250000, spyBack.CAN_BaudRate);
            // LIN_BaudRate was never set, so Baud_19200 is the value expected after the reload.
            Assert.Equal(eLinBaudRateTypes.Baud_19200, spyBack.LIN_BaudRate);
            Assert.Equal(new[] { "BCM" }, spyBack.NodeNameItems);
            Assert.Equal(0x11, Assert.Single(spyBack.UnlockInfos).Level);
            Assert.Equal("P1", toolBack.ProjectName);
            Assert.True(toolBack.IsFillMsg);
            Assert.Equal("AA", toolBack.FillByte);
        }

        [Fact]
        public void Json_RoundTripsAndGivesDefaultOnBadText()
        {
            var msg = new FireMessage { ArbId = "0x7E0", MeData = "02 10 03", Cycle = 100 };
            FireMessage back = msg.ToJSON().FromJSON<FireMessage>();
            Assert.Equal(0x7E0, back.IntArbId);
            Assert.Equal("02 10 03", back.DataBytes);
            Assert.Equal(100, back.Cycle);
            // A null object serialises to null, and unparseable text gives null rather than
            // throwing.
            Assert.Null(((object)null).ToJSON());
            Assert.Null("{ not json".FromJSON<FireMessage>());
        }

        [Fact]
        public void OperationMes_ParsesSingleMultiAndFlowControlFrames()
        {
            var ctl = new FireTRControl();
            // The id 7e0 comes back as 0x7E0, and Dlc counts the three data bytes.
            FireMessage single = ctl.OperationMes("7e0 02 10 03", true, out string er);
            Assert.Equal("", er);
            Assert.Equal("0x7E0", single.ArbId);
            Assert.Equal("02 10 03", single.MeData);
            Assert.Equal(3u, single.Dlc);
            Assert.False(single.IsMultiframe);
            // With false as the second argument, the non-hex byte xx is expected to become 00.
            Assert.Equal("02 10 00", ctl.OperationMes("7e0 02 10 xx", false, out er).MeData);

            // The first byte, 0A, announces ten data bytes, more than one frame holds, so the
            // message is expected to be multiframe.
            FireMessage multi = ctl.OperationMes("0x7E0 0A 2E F1 90 41 42 43 44 45 46 47", true, out er);
            Assert.Equal("", er);
            Assert.True(multi.IsMultiframe);

            // A first byte of 30 marks a flow-control frame, which is expected not to count as
            // multiframe.
            FireMessage flow = ctl.OperationMes("0x7E0 30 00 00 00 00 00 00 00", true, out er);
            Assert.Equal("", er);
            Assert.False(flow.IsMultiframe);

            // 0A announces ten bytes but only two follow, and this is expected to set er.
            ctl.OperationMes("0x7E0 0A 2E F1", true, out er);
            Assert.NotEqual("", er);
            // A one-digit byte with false is also expected to set er.
            ctl.OperationMes("0x7E0 2 10", false, out er);
            Assert.NotEqual("", er);
        }

        [Fact]
        public void ToMulMes_SplitsIntoFramesAndMulMesToStrJoinsThem()
        {
            var ctl = new FireTRControl();
            List<string> frames = ctl.ToMulMes("0A 2E F1 90 41 42 43 44 45 46 47", "AA");
            // Ten data bytes follow 0A. The first frame holds 10, the length and six bytes. The
            // second holds 21 and the remaining four, filled with AA up to eight bytes.
            Assert.Equal(new[] { "10 0A 2E F1 90 41 42 43", "21 44 45 46 47 AA AA AA" }, frames);

            // 14 bytes make exactly two frames, with no empty padding frame after them.
            List<string> whole = ctl.ToMulMes("0D 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D");
            // 0D announces 13 bytes, and six in the first frame plus seven after 21 fill two
            // frames exactly. In the next assertion, 14 announces 20 bytes but only eight follow:
            // 01 to 06 go in the first frame and 07 08 plus fill in the second. That leaves the
            // third frame, 22, all 00, the fill used when none is given.
            Assert.Equal(new[] { "10 0D 01 02 03 04 05 06", "21 07 08 09 0A 0B 0C 0D" }, whole);

            // A length byte that asks for more than the data gives frames of fill.
            Assert.Equal("22 00 00 00 00 00 00 00", ctl.ToMulMes("14 01 02 03 04 05 06 07 08")[2]);

            // The 0x7E8 id prefix and the frame headers are dropped, but the AA fill bytes stay in
            // the joined data.
            Assert.Equal("0A 2E F1 90 41 42 43 44 45 46 47 AA AA AA",
                ctl.MulMesToStr(frames.Select(x => "0x7E8 " + x).ToList()));
        }
    }
}
