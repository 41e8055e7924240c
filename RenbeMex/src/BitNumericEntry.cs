/*
 * Holds settings for a numeric entry over a bit field.
 */
namespace RenbeMex
{
    public class BitNumericEntry
    {
        public BitNumericEntry()
        {
            // Defaults span 0 to 255 in steps of 1, the range of a byte.
            Min = 0;
            Max = 255;
            Interval = 1;
        }
        public string Content { get; set; }
        public int StartBit { get; set; }
        public int BitLength { get; set; }
        public decimal Min { get; set; }
        public decimal Max { get; set; }
        public decimal Interval { get; set; }
    }
}
