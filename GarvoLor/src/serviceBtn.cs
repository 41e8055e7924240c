/*
 * A WPF button that only stores settings for one request (ids, a service byte and a sub byte, data
 * buffers, text, and a repeat period) in plain fields behind public properties. It holds no logic.
 * Other code reads and writes these values, and no property raises change notifications or checks
 * its input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GarvoLor
{
    public class serviceBtn : Button
    {
        private int _funcID;
        private int _phyID;
        private int _rxID;
        private byte _serviceID;
        private byte _subID;
        /// <summary>
        /// Starts as a 1024-byte buffer, but the data setter swaps in whatever array is assigned,
        /// so its length can change.
        /// </summary>
        private byte[] _data = new byte[1024];
        /// <summary>
        /// Room for 100 ids, while DIDnumber starts at 1, and nothing here keeps the two
        /// consistent.
        /// </summary>
        private ushort[] _dataID = new ushort[100];
        private ushort _PID;
        private ushort _CPID;
        private ushort _RoutineID;
        private string _dataString = ""; //tx data for db/dbt services only
        private string _rxDataSting = "";
        private int _period = 2; //period in seconds 
        /// <summary>
        /// Starts false, so the 2-second period is stored but not flagged.
        /// </summary>
        private bool _periodFlg = false;
        private int _DIDnumber = 1;
        /// <summary>
        /// Starts at zero and is changed only through ValidDataNum, never when data is replaced.
        /// </summary>
        private int _validDataNum = 0;
        public serviceBtn()
        { }
        public int funID
        {
            get { return _funcID; }
            set { _funcID = value; }
        }
        public int phyID
        {
            get { return _phyID; }
            set { _phyID = value; }
        }
        public int rxID
        {
            get { return _rxID; }
            set { _rxID = value; }
        }
        public byte sID
        {
            get { return _serviceID; }
            set { _serviceID = value; }
        }
        public byte subID
        {
            get { return _subID; }
            set { _subID = value; }
        }
        /// <summary>
        /// Hands out the stored array itself, not a copy, so writing into it changes the button's
        /// bytes.
        /// </summary>
        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }
        public ushort[] DID
        {
            get { return _dataID; }
            set { _dataID = value; }
        }
        public ushort PID
        {
            get { return _PID; }
            set { _PID = value; }
        }
        public ushort CPID
        {
            get { return _CPID; }
            set { _CPID = value; }
        }
        public ushort RID
        {
            get { return _RoutineID; }
            set { _RoutineID = value; }
        }
        public string dataString
        {
            get { return _dataString; }
            set { _dataString = value; }
        }
        public string rxDataString
        {
            get { return _rxDataSting; }
            set { _rxDataSting = value; }
        }
        public int period
        {
            get { return _period; }
            set { _period = value; }
        }
        public bool periodFlg
        {
            get { return _periodFlg; }
            set { _periodFlg = value; }
        }
        public int DIDnumber
        {
            get { return _DIDnumber; }
            set { _DIDnumber = value; }
        }
        public int ValidDataNum
        {
            get { return _validDataNum; }
            set { _validDataNum = value; }
        }
    }
}
