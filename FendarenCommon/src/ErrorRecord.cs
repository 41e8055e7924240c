namespace FendarenCommon
{
    /// <summary>
    /// The crash record the program writes to Log\errRecord.xml.
    /// </summary>
    public class ErrorRecord
    {
        public bool AppCrashedFlag { get; set; }
        public string ErrorType { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrTimestamp { get; set; }
    }
}
