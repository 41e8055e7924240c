using System;
using System.IO;
using ExceptionRecords;
using FendarenCommon;
using WpfClassLibrary;
using WpfClassLibrary.DataModel;
using Xunit;

namespace Tests
{
    public class BasePartsTests
    {
        [Fact]
        public void RecordException_AppendsItsEntryToTheLog()
        {
            // RecordException appends to this file under the base directory, so earlier entries
            // stay in it.
            string path = AppDomain.CurrentDomain.BaseDirectory + @"Log\exceptionLog.log";
            // A fresh GUID separates this run's entry from the ones already in the log.
            string marker = "marker " + Guid.NewGuid();
            // The exception is created but never thrown, so it has no stack trace, and its
            // location is logged as null.
            ExceptionRecord.RecordException(new Exception(marker));
            string log = File.ReadAllText(path, System.Text.Encoding.Default);
            Assert.Contains("【异常信息：" + marker + "】", log);
            Assert.Contains("【异常位置：null】", log);
        }

        /// <summary>
        /// Speed has a value item and Gear has none, so the round trip and conversion tests cover
        /// both cases. The two keys also test that order is kept.
        /// </summary>
        private static OldDbcMessage Message()
        {
            var msg = new OldDbcMessage { MessageId = 0x1A3, MessageName = "EngineData", MessageSize = 8, Transmitter = "ECU", IsCANFD = true };
            var speed = new DbcSignal { SignalName = "Speed", StartBit = 7, SignalSize = 16, Factor = 0.5m, Offset = -10 };
            speed.ValueItems.Add(new DbcSignalValueItem("Stop", 0));
            msg.SignalGroup.Add("Speed", speed);
            msg.SignalGroup.Add("Gear", new DbcSignal { SignalName = "Gear", StartBit = 23, SignalSize = 4 });
            return msg;
        }

        [Fact]
        public void OldDbcFile_SurvivesAnXmlRoundTrip()
        {
            var file = new OldDbcFileHandle { DbcFileName = "car" };
            file.TxMessageItems.Add(Message());
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            XmlSerializerHelper.Save(file, path);
            XmlSerializerHelper.Load(out OldDbcFileHandle back, path);

            Assert.Equal("car", back.DbcFileName);
            OldDbcMessage msg = Assert.Single(back.TxMessageItems);
            Assert.Equal(0x1A3, msg.MessageId);
            Assert.True(msg.IsCANFD);
            // The signals must come back in the order they were added, not in sorted order.
            Assert.Equal(new[] { "Speed", "Gear" }, msg.SignalGroup.Keys);
            DbcSignal speed = msg.SignalGroup["Speed"];
            Assert.Equal(16, speed.SignalSize);
            Assert.Equal(0.5m, speed.Factor);
            Assert.Equal(-10m, speed.Offset);
            Assert.Equal("Stop", Assert.Single(speed.ValueItems).Description);
            // An empty Rx list must load back as an empty list, not as null.
            Assert.Empty(back.RxMessageItems);
        }

        [Fact]
        public void ConvertFromOldDbcMessage_CopiesFieldsAndSignalsInOrder()
        {
            var old = Message();
            var msg = new NewDbcMessage();
            msg.ConvertFromOldDbcMessage(old);
            // The display text is the name, then the ID in uppercase hex with 0x inside
            // parentheses: 0x1A3 gives "EngineData(0x1A3)".
            Assert.Equal("EngineData(0x1A3)", msg.MessageString);
            Assert.True(msg.IsCANFD);
            Assert.Equal("ECU", msg.Transmitter);
            // The signals must be the ones in SignalGroup, in the order they were added.
            Assert.Equal(new[] { old.SignalGroup["Speed"], old.SignalGroup["Gear"] }, msg.SignalGroup);
        }

        [Fact]
        public void StringChecks_AcceptOnlyTheirDigits()
        {
            // True means the text holds only hex digits. A "0x" prefix or an empty string gives
            // false.
            Assert.True(StringHelper.IsIllegalHexadecimal("1aF0"));
            Assert.False(StringHelper.IsIllegalHexadecimal("0x1A"));
            Assert.False(StringHelper.IsIllegalHexadecimal(""));
            // Only decimal digits pass, leading zeros included. A sign or a hex letter fails.
            Assert.True(StringHelper.IsIllegalNumber("0123"));
            Assert.False(StringHelper.IsIllegalNumber("-1"));
            Assert.False(StringHelper.IsIllegalNumber("1A"));
        }

        [Fact]
        public void StringToDecimal_ReadsPlainAndExponentText_AndRefusesOther()
        {
            Assert.Equal(12.5m, StringConvert.StringToDecimal("12.5"));
            Assert.Equal(0.001m, StringConvert.StringToDecimal("1E-3"));
            Assert.Throws<FormatException>(() => StringConvert.StringToDecimal("abc"));
            // Null fails as a NullReferenceException, not an ArgumentNullException.
            Assert.Throws<NullReferenceException>(() => StringConvert.StringToDecimal(null));
        }

        [Fact]
        public void FileControl_ReadsBackWhatItWrote_AndReportsAMissingFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            new FileControl().Write2File(path, new byte[] { 1, 2, 3 });
            // The second write replaces the file instead of appending, so only 9, 8 is read back.
            new FileControl().Write2File(path, new byte[] { 9, 8 });
            Assert.True(FileControl.ReadFile(path, out byte[] bytes));
            Assert.Equal(new byte[] { 9, 8 }, bytes);
            // A missing file throws instead of returning false.
            Assert.Throws<FileNotFoundException>(() => FileControl.ReadFile(path + ".none", out bytes));
        }
    }
}
