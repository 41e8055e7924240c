/*
 * Event arguments that carry a reading progress value in ReadPercent, stored as given without
 * range checks.
 */
using System;


namespace WpfClassLibrary
{
    public class FileBlockSteamReaderEventArgs : EventArgs
    {
        private int readPercent;

        public int ReadPercent
        {
            get { return readPercent; }
            set { readPercent = value; }
        }
    }
}
