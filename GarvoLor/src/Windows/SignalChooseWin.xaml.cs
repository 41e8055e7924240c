/*
 * A modal dialog for picking one signal, where each choice fills the next list. Choosing a network
 * type fills the message list from the device manager's DBC or LDF messages. Choosing a message
 * fills the signal list from that message's signal group keys. Choosing a signal builds a
 * SignalInfo kept in SelectedSignal. Each list selects its first item when it is not empty, so one
 * choice cascades down to a chosen signal. Show runs the dialog and hands back that SignalInfo, or
 * null, together with the dialog result; exceptions in the handlers are swallowed.
 */
using FendarenCommon;
using GarvoLor.ViewModel;
using ObneVan;
using DbcMessage = WpfClassLibrary.DataModel.OldDbcMessage;
using LdfMessage = WelreTia.LdfMessage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarvoLor.Windows
{
    /// <summary>
    /// SignalChooseWin.xaml 的交互逻辑
    /// </summary>
    public partial class SignalChooseWin : Window
    {
        // 当前选中信号名称
        private string SelectedSignalName = "";

        /// <summary>
        /// Null until a signal is picked; it is cleared when a message is selected and replaced on
        /// each signal selection, and Show returns it.
        /// </summary>
        private SignalInfo SelectedSignal=null;

        public SignalChooseWin()
        {
            InitializeComponent();
        }

        private void confirm_Click(object sender, RoutedEventArgs e)
        {
            // 默认返回true
            this.DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void cbNettype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cb = sender as ComboBox;
                Console.WriteLine(cb.SelectedItem.ToString());
                // The branch depends on whether the item text contains CAN or LIN; text containing
                // neither leaves the message list unchanged.
                if (cb.SelectedItem.ToString().Contains("CAN"))
                {
                    // 取出报文名称 填充至cbMsgname
                    List<string> llstr = new List<string>();
                    foreach (var item in NeoDeviceManager.instance.MessagesDbcList)
                    {
                        // Items are built in list order, so a combo box index is also a position
                        // in the manager's list; for example, MessageId 418 with name Foo gives
                        // "(0x1A2)Foo".
                        llstr.Add("(0x" + item.MessageId.ToString("X") + ")" + item.MessageName);
                    }
                    cbMsgname.ItemsSource = llstr;
                    if (llstr.Count > 0)
                    {
                        // Setting the index raises cbMsgname_SelectionChanged, which fills the
                        // signal list in turn.
                        cbMsgname.SelectedIndex = 0;
                    }
                }
                else if (cb.SelectedItem.ToString().Contains("LIN"))
                {
                    // LIN
                    List<string> llstr = new List<string>();
                    foreach (var item in NeoDeviceManager.instance.MessagesLdfList)
                    {
                        llstr.Add("(0x" + item.MessageId.ToString("X") + ")" + item.MessageName);
                    }
                    cbMsgname.ItemsSource = llstr;
                    if (llstr.Count > 0)
                    {
                        cbMsgname.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
                // Any exception, such as a null selected item, ends the handler silently and keeps
                // whatever had already been assigned.
                return;
            }
        }
        private void cbMsgname_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cb = sender as ComboBox;
                // The index is -1 when the items source has just been replaced, and then the
                // signal list is left alone.
                if (cb.SelectedIndex!=-1)
                {
                    // A message without signals leaves nothing chosen.
                    SelectedSignal = null;
                    // Anything not containing CAN is treated as LIN here, unlike in the network
                    // handler, which checks for LIN explicitly.
                    if (cbNettype.SelectedItem.ToString().Contains("CAN"))
                    {
                        // 取出信号名称 填充至cbSignalname
                        DbcMessage dbcMsg = NeoDeviceManager.instance.MessagesDbcList[cb.SelectedIndex];
                        List<string> llstr = new List<string>();
                        // The signal names come from the keys of the message's signal group.
                        foreach (var item in dbcMsg.SignalGroup.Keys)
                        {
                            llstr.Add(item);
                        }
                        cbSignalname.ItemsSource = llstr;
                        if (llstr.Count > 0)
                        {
                            // Selecting the first name raises cbSignalname_SelectionChanged, which
                            // builds SelectedSignal.
                            cbSignalname.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        LdfMessage ldfMsg = NeoDeviceManager.instance.MessagesLdfList[cb.SelectedIndex];
                        List<string> llstr = new List<string>();
                        foreach (var item in ldfMsg.SignalGroup.Keys)
                        {
                            llstr.Add(item);
                        }
                        cbSignalname.ItemsSource = llstr;
                        if (llstr.Count > 0)
                        {
                            cbSignalname.SelectedIndex = 0;
                        }
                    }
                }
                
            }
            catch
            {
                return;
            }
        }

        private void cbSignalname_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cb = sender as ComboBox;
                // A null selection throws here, and the catch then leaves SelectedSignal as it
                // was.
                SelectedSignalName = cb.SelectedItem.ToString();
                SignalInfo s = new SignalInfo();
                if (cbNettype.SelectedItem.ToString().Contains("CAN"))
                {
                    s.IsCAN  = true;
                    s.MsgID  = NeoDeviceManager.instance.MessagesDbcList[cbMsgname.SelectedIndex].MessageId;
                    s.MsgName= NeoDeviceManager.instance.MessagesDbcList[cbMsgname.SelectedIndex].MessageName;
                    s.SignalName = cb.SelectedItem.ToString();
                }
                else
                {
                    s.IsCAN = false;
                    s.MsgID = NeoDeviceManager.instance.MessagesLdfList[cbMsgname.SelectedIndex].MessageId;
                    s.MsgName = NeoDeviceManager.instance.MessagesLdfList[cbMsgname.SelectedIndex].MessageName;
                    s.SignalName = cb.SelectedItem.ToString();
                }
                // The field is set only after the SignalInfo is fully built, so a failure part-way
                // through keeps the previous choice.
                SelectedSignal = s;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 显示信号窗口
        /// </summary>
        /// <param name="sig"> 选择的信号信息</param>
        /// <returns></returns>
        public bool? Show(ref SignalInfo sig)
        {
            // ShowDialog blocks until confirm or cancel sets DialogResult or the window is closed.
            ShowDialog();
            // The signal is handed back even after a cancel, so callers must check the returned
            // result as well.
            if (this.SelectedSignal != null)
            {
                sig = SelectedSignal;
            }
            else
            {
                sig = null;
            }
            return this.DialogResult;
        }
    }

}
