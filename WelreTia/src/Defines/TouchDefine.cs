namespace WelreTia
{
    /// <summary>
    /// Touch controller of a VS01 product.
    /// </summary>
    public enum eTouchChip
    {
        None = 0,
    }

    public enum eTouchAcquireType
    {
        Polling = 0,
    }

    public enum eProductProtocol
    {
        None = 0,
    }

    public enum eCommandType
    {
        None = 0,
    }

    public enum eTriggerEventType
    {
        None = 0,
    }

    /// <summary>
    /// One touch point read from a VS01.
    /// </summary>
    public class TouchPointInfo
    {
    }
}
