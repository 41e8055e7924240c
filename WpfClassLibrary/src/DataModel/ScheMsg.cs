/*
 * Holds a message text paired with a delay in milliseconds, serialized to XML as Message and
 * DelayMs elements.
 */
using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    public class ScheMsg
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances when
        /// deserializing.
        /// </summary>
        public ScheMsg()
        {
            this.Message = "";
            this.DelayMs = 0m;
        }

        public ScheMsg(string name, string de)
        {
            this.Message = name;
            // The delay arrives as text and is converted through StringConvert.StringToDecimal.
            this.DelayMs = StringConvert.StringToDecimal(de);
        }

        private string _message;
        [XmlElement("Message")]
        public string Message
        {
            get { return _message; }
            set { this._message = value; }
        }


        private decimal _delayMs;
        [XmlElement("DelayMs")]
        public decimal DelayMs
        {
            get { return _delayMs; }
            set { this._delayMs = value; }
        }
    }
}
