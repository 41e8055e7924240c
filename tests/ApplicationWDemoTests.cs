using ApplicationWDemo.ZENTABEX;
using Xunit;

namespace Tests
{
    public class ApplicationWDemoTests
    {
        [Fact]
        public void Rs485Model_StartsUnchosenAndKeepsOnlyNodesInRange()
        {
            var model = new LoadRS485DeviceConnectionModel();
            // Both start empty, so no serial number or baud rate counts as chosen yet.
            Assert.Equal("", model.SerialNumberValue);
            Assert.Equal("", model.BaudRateValue);
            Assert.Equal(new[] { "115200", "57600", "43000", "38400", "19200", "9600", "4800", "2400", "1200" }, model.BaudRateSelection);
            Assert.Equal(new[] { "转CAN", "转RS485", "转以太网" }, model.DeviceTypeitem);

            // NodeIDValue takes only 0 to 255. A value outside that range is ignored and the
            // previous value stays, as 256 and -1 show.
            model.NodeIDValue = 255;
            Assert.Equal(255, model.NodeIDValue);
            model.NodeIDValue = 256;
            Assert.Equal(255, model.NodeIDValue);
            model.NodeIDValue = -1;
            Assert.Equal(255, model.NodeIDValue);
            model.NodeIDValue = 0;
            Assert.Equal(0, model.NodeIDValue);
        }

        [Fact]
        public void LanModel_KeepsOnlyAddressesAndPortsInRange()
        {
            var model = new LoadLANDeviceConnectionModel();
            Assert.Equal(502, model.PortNumber);

            // A loopback address of this machine.
            model.LocalIP1 = 127;
            model.LocalIP2 = 2;
            model.LocalIP3 = 255;
            model.LocalIP4 = 254;
            Assert.Equal(new[] { 127, 2, 255, 254 }, new[] { model.LocalIP1, model.LocalIP2, model.LocalIP3, model.LocalIP4 });

            // Each of these four values is refused by its own octet, so the address set above
            // stays whole.
            model.LocalIP1 = 255;
            model.LocalIP2 = 1;
            model.LocalIP3 = 0;
            model.LocalIP4 = 255;
            Assert.Equal(new[] { 127, 2, 255, 254 }, new[] { model.LocalIP1, model.LocalIP2, model.LocalIP3, model.LocalIP4 });

            // The port takes 0 to 65535. 65536 is ignored and leaves 0 in place.
            model.PortNumber = 0;
            Assert.Equal(0, model.PortNumber);
            model.PortNumber = 65536;
            Assert.Equal(0, model.PortNumber);
            model.PortNumber = 65535;
            Assert.Equal(65535, model.PortNumber);
        }
    }
}
