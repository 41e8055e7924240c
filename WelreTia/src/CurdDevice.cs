using System.Collections.ObjectModel;
using WelreTia.StructDefine;

namespace WelreTia
{
    /// <summary>
    /// A device as the configuration and the script API hold it.
    /// </summary>
    public class CurdDevice
    {
        public FendarenNeoDevice CurDevice { get; set; }

        public bool CurDevOpenFlag
        {
            get { return CurDevice != null && CurDevice.OpenFlag; }
        }

        /// <summary>
        /// The request id that flow-control frames answer.
        /// </summary>
        public int CurTxFlowControlId { get; set; }

        /// <summary>
        /// The frames the device received; lock it while reading.
        /// </summary>
        public ObservableCollection<MessageDetail> StartMsgItems
        {
            get { return CurDevice.RxMsgItems; }
        }
    }
}
