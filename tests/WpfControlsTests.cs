/*
 * Checks that StrOASC converts strings to ASCII bytes and back, with anything outside ASCII
 * returning as "?".
 */
using System.Text;
using WpfControls.SimpleMsg;
using Xunit;

namespace Tests
{
    public class WpfControlsTests
    {
        [Fact]
        public void StrOASC_RoundTripsAsciiAndMarksOtherCharacters()
        {
            Assert.Equal(new byte[] { 0x43, 0x54, 0x30, 0x31 }, StrOASC.StrToASC("CT01"));
            Assert.Equal("V1.2", StrOASC.ASCToStr(Encoding.ASCII.GetBytes("V1.2")));
            // The non-ASCII character comes back only as "?".
            Assert.Equal("A?", StrOASC.ASCToStr(StrOASC.StrToASC("A中")));
            // A byte above 0x7F also decodes to "?".
            Assert.Equal("?", StrOASC.ASCToStr(new byte[] { 0xC8 }));
        }
    }
}
