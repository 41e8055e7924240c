/*
 * Holds the selected LIN and CAN network IDs, the LIN and CAN baud rates and a CurdDevice
 * reference as plain get/set properties. The properties do no validation and raise no change
 * notification, so other code reads and writes these values directly.
 */
using WelreTia;
using WelreTia.Setting;
using System.Xml.Serialization;
using System.Windows;
using WelreTia.EnumDefine;
namespace WelreTia
{
    /// <summary>
    /// There is no constructor, so each value keeps its type's default until it is assigned.
    /// </summary>
    public class DefinitionCurChann
    {
        private eNetWorkID curLinNetWorkID;

        private eNetWorkID curCanNetWorkID;

        private eLinBaudRateTypes curLinBaudRate;

        private eCanBaudRateTypes curCanBaudRate;

        private CurdDevice cd;

        public eNetWorkID CurLinNetWorkID
        {
            get
            {
                return curLinNetWorkID;
            }

            set
            {
                curLinNetWorkID = value;
            }
        }

        public eNetWorkID CurCanNetWorkID
        {
            get
            {
                return curCanNetWorkID;
            }

            set
            {
                curCanNetWorkID = value;
            }
        }

        public eLinBaudRateTypes CurLinBaudRate
        {
            get
            {
                return curLinBaudRate;
            }

            set
            {
                curLinBaudRate = value;
            }
        }

        public eCanBaudRateTypes CurCanBaudRate
        {
            get
            {
                return curCanBaudRate;
            }

            set
            {
                curCanBaudRate = value;
            }
        }

        /// <summary>
        /// Getting or setting _cd reads or replaces the private cd field with nothing done in
        /// between.
        /// </summary>
        public CurdDevice _cd
        {
            get
            {
                return cd;
            }

            set
            {
                cd = value;
            }
        }
    }
}
