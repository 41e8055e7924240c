/*
 * Exposes the current device of ObneVan.NeoDeviceManager to scripts for sending messages and
 * registering receive callbacks. Callbacks subscribe to the device's RxEventHandler and are
 * recorded in _rxCallbacks by message ID under a lock, so each ID gets at most one subscription
 * through this class. Each received message is turned into a List<byte> of Len bytes before it is
 * passed to the script callback. Errors are shown in a message box instead of being thrown back to
 * the script.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;

namespace RenbeMex.CustomLib
{
    /// <summary>
    /// Handling all the function about device send and receive
    /// Implement all interfaces that can be called in the IronPython script
    /// </summary>
    public class CustomDeviceInterface
    {
        /// <summary>
        /// Keyed by message ID and shared by the callback form of TxMsg and by OnRxMsg. Whichever
        /// call registers an ID first keeps it, and later callbacks for that ID are not subscribed.
        /// </summary>
        private Dictionary<int, ObneVan.RxMessageEventHandler> _rxCallbacks = new Dictionary<int, ObneVan.RxMessageEventHandler>();

        // unused
        private HashSet<ObneVan.RxMessageEventHandler> _rxCallbackSet = new HashSet<ObneVan.RxMessageEventHandler>();

        // call this to send message
        public void TxMsg(int header, string data, int net)
        {
            // net is cast directly to eNetWorkID, so the script passes the enum's numeric value.
            var netPort = (eNetWorkID)net;
            ObneVan.NeoDeviceManager.instance.CurDevice
                .TxMsgString(header, data, false, netPort);
        }

        public void TxFDMsg(int header, string data, string net, bool fdswitch)
        {
            // Unlike TxMsg, the network is passed as a string, and fdswitch goes straight through
            // to TxFDMsgString.
            ObneVan.NeoDeviceManager.instance.CurDevice.TxFDMsgString(header, data, net, fdswitch);
        }

        // as above, but register a callback at once
        public void TxMsg(int header, string data, int net, Action<object> callback)
        {
            try
            {

                var netPort = (eNetWorkID)net;

                // Received bytes are read from properties named B1 to B8, and the bytes past 8
                // from ExtraByte, up to r.Len.
                ObneVan.RxMessageEventHandler t =
                    r =>
                    {
                        try
                        {
                            // Every received message on the device raises this handler, but only
                            // those whose ID equals header reach the callback. For example, Len 10
                            // yields B1 through B8, then ExtraByte[0] and ExtraByte[1].
                            if (r.ID == header)
                            {
                                var nByte = new List<byte>();
                                for (var i = 0; i < r.Len; i++)
                                {
                                    var p = typeof(MessageDetail).GetProperty("B" + (i + 1));
                                    nByte.Add(i < 8 ? (byte)(p.GetValue(r, null)) : r.ExtraByte[i - 8]);
                                }
                                callback(nByte);
                            }

                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    };
                // Registration happens before the send, so a reply that arrives right after it is
                // not missed.
                lock (_rxCallbacks)
                {
                    if (!_rxCallbacks.ContainsKey(header))
                    {
                        _rxCallbacks.Add(header, t);
                        ObneVan.NeoDeviceManager.instance.CurDevice.RxEventHandler += t;
                    }
                }

                // The message is sent even when header already had a handler; in that case the
                // earlier handler receives the replies, not this callback.
                ObneVan.NeoDeviceManager.instance.CurDevice.TxMsgString(header, data, false, netPort);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // register a callback
        public void OnRxMsg(int header, string pattern, Action<object> callback)
        {
            // Uses the same per-ID registration as the callback form of TxMsg but sends nothing.
            // The handler also requires pattern to match the message's DataBytes text, and
            // Regex.IsMatch finds a match anywhere unless the pattern is anchored with ^ and $.
            try
            {
                ObneVan.RxMessageEventHandler t =
                    r =>
                    {
                        try
                        {
                            if (r.ID == header && Regex.IsMatch(r.DataBytes, pattern))
                            {
                                var nByte = new List<byte>();
                                for (var i = 0; i < r.Len; i++)
                                {
                                    var p = typeof(MessageDetail).GetProperty("B" + (i + 1));
                                    nByte.Add(i < 8 ? (byte)(p.GetValue(r, null)) : r.ExtraByte[i - 8]);
                                }
                                callback(nByte);
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    };
                lock (_rxCallbacks)
                {
                    if (!_rxCallbacks.ContainsKey(header))
                    {
                        _rxCallbacks.Add(header, t);
                        ObneVan.NeoDeviceManager.instance.CurDevice.RxEventHandler += t;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
