using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using FendarenCommon;
using ObneVan.EnumDefine;
using RenbeMex.CustomLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this collection share one ObneVanDevice fixture, and xUnit runs them one after
    /// another, so they never drive the device at the same time.
    /// </summary>
    [Collection("ObneVan device")]
    public class RenbeMexTests
    {
        private readonly ObneVanDevice _dev;

        public RenbeMexTests(ObneVanDevice dev)
        {
            _dev = dev;
        }

        [Fact]
        public void CustomProject_SurvivesAnXmlRoundTrip()
        {
            var page = new CustomPage { PageHeight = 400, PageWidth = 800 };
            page.addControl(new CustomControl { Type = "Button", Name = "Start", Content = "Go", Top = 10, Left = 20, Width = 100, Height = 30, FontWeight = 700 });
            page.addControl(new CustomControl { Type = "ComboBox", Name = "Mode", ComboBoxSelectedIndex = 1,
                ComboBoxItems = new ObservableCollection<CustomControlComboBoxItem> { new CustomControlComboBoxItem { Content = "A" }, new CustomControlComboBoxItem { Content = "B" } } });
            var project = new CustomProject { PageName = "Bench", Page = page, Script = "dev.TxMsg(0x100, '01 02', 1)" };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            XmlSerializerHelper.Save(project, path);
            XmlSerializerHelper.Load(out CustomProject back, path);

            Assert.Equal("Bench", back.PageName);
            Assert.Equal(project.Script, back.Script);
            Assert.Equal(800, back.Page.PageWidth);
            // Controls must come back in the order they were added, because the checks below reach
            // them by index.
            Assert.Equal(new[] { "Start", "Mode" }, back.Page.Controls.Select(x => x.Name));
            CustomControl button = back.Page.Controls[0];
            Assert.Equal("Go", button.Content);
            Assert.Equal(20, button.Left);
            Assert.Equal(700, button.FontWeight);
            Assert.Equal(new[] { "A", "B" }, back.Page.Controls[1].ComboBoxItems.Select(x => x.Content));
            Assert.Equal(1, back.Page.Controls[1].ComboBoxSelectedIndex);
        }

        [Fact]
        public void ScriptDevice_TxMsgSendsThroughTheCurrentDevice()
        {
            // OnRxMsg shows errors in a WPF message box, so it does not load under Mono.
            new CustomDeviceInterface().TxMsg(0x155, "AA BB CC", (int)eNetWorkID.CAN1);
            var frame = Assert.Single(_dev.WaitFor(0x155, 1));
            // The pinned text keeps a trailing space after the last byte, so compare it exactly.
            Assert.Equal("AA BB CC ", frame.DataBytes);
            Assert.Equal(eNetWorkID.CAN1, frame.Network);
        }
    }
}
