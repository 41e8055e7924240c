using FendarenCommon;
using ObneVan.EnumDefine;

namespace ObneVan
{
    /// <summary>
    /// Send a frame, or pause, in the device's send queue.
    /// </summary>
    public enum TxOp
    {
        TxMsg,
        Sleep,
    }

    public delegate void RxMessageEventHandler(StructDefine.MessageDetail msg);

    /// <summary>
    /// One channel of a device; a LIN channel works as master or as slave.
    /// </summary>
    public class AisleModel : PropertyChangeBase
    {
        private bool _isSlaver;

        public eNetWorkID AisleID { get; set; }

        public bool IsSlaver
        {
            get { return _isSlaver; }
            set { _isSlaver = value; NotifyPropertyChanged("IsSlaver"); }
        }
    }
}
