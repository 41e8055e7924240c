/*
 * Holds one received message's eight data bytes and any extra bytes, and raises a change
 * notification for every property set. BitsRx binds its own byte properties to these properties by
 * name. That makes each notification the trigger for redrawing the bits. The names passed to
 * NotifyPropertyChanged must therefore match the property names exactly.
 */
using FendarenCommon;

namespace RenbeMex
{
    public class RxMessage : PropertyChangeBase
    {
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public RxMessage()
        { }

        /// <summary>
        /// 带长度构造函数
        /// </summary>
        public RxMessage(byte msgDlc)
        {
            // Only lengths above 8 get an extra array, sized to the remainder; for example, 64
            // gives 56 extra bytes. A length of 8 or less leaves MoreByte null.
            if (msgDlc > (byte)8)
            {
                MoreByte = new byte[msgDlc - 8];
            }
        }

        public RxMessage(ObneVan.StructDefine.MessageDetail msg)
        {
            // The source fields are numbered from B1, so B1 goes to Byte0 and B8 to Byte7.
            Byte0 = msg.B1;
            Byte1 = msg.B2;
            Byte2 = msg.B3;
            Byte3 = msg.B4;
            Byte4 = msg.B5;
            Byte5 = msg.B6;
            Byte6 = msg.B7;
            Byte7 = msg.B8;

            // The same array reference is stored without copying; a null ExtraByte leaves MoreByte
            // null.
            if (msg.ExtraByte != null)
                MoreByte = msg.ExtraByte;
        }
        #endregion

        #region private fields
        private byte _byte0;
        private byte _byte1;
        private byte _byte2;
        private byte _byte3;
        private byte _byte4;
        private byte _byte5;
        private byte _byte6;
        private byte _byte7;
        private byte[] _moreByte;
        #endregion

        #region public properties
        public byte Byte0
        {
            get { return _byte0; }
            // The setter notifies even when the value is unchanged; the receiving dependency
            // property only reacts to real changes.
            set
            {
                _byte0 = value;
                NotifyPropertyChanged("Byte0");
            }
        }

        public byte Byte1
        {
            get { return _byte1; }
            set
            {
                _byte1 = value;
                NotifyPropertyChanged("Byte1");
            }
        }

        public byte Byte2
        {
            get { return _byte2; }
            set
            {
                _byte2 = value;
                NotifyPropertyChanged("Byte2");
            }
        }

        public byte Byte3
        {
            get { return _byte3; }
            set
            {
                _byte3 = value;
                NotifyPropertyChanged("Byte3");
            }
        }

        public byte Byte4
        {
            get { return _byte4; }
            set
            {
                _byte4 = value;
                NotifyPropertyChanged("Byte4");
            }
        }

        public byte Byte5
        {
            get { return _byte5; }
            set
            {
                _byte5 = value;
                NotifyPropertyChanged("Byte5");
            }
        }

        public byte Byte6
        {
            get { return _byte6; }
            set
            {
                _byte6 = value;
                NotifyPropertyChanged("Byte6");
            }
        }

        public byte Byte7
        {
            get { return _byte7; }
            set
            {
                _byte7 = value;
                NotifyPropertyChanged("Byte7");
            }
        }

        public byte[] MoreByte
        {
            get { return _moreByte; }
            // Only assigning a new array raises a notification; changing elements of the current
            // array in place does not, so bound views would not see it.
            set
            {
                _moreByte = value;
                NotifyPropertyChanged("MoreByte");
            }
        }
        #endregion
    }
}
