/*
 * Holds one signal's bus flag, message ID, message name and signal name as public fields.
 */
using GalaSoft.MvvmLight;

namespace GarvoLor.ViewModel
{
    public class SignalInfo
    {
        public bool IsCAN;
        public int MsgID;
        public string MsgName;
        public string SignalName;
    }
}
