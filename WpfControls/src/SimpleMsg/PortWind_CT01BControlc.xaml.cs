/*
 * Sends the contents of the text box as raw bytes on the current device of the CT01BModel held in
 * ctm. The text is split on spaces, each token is parsed as a hex byte, and the resulting array
 * goes to caeact01bTx. Empty text, a closed device or any invalid token sends nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Interaction logic for PortWind_CT01BControlc.xaml
    /// </summary>
    public partial class PortWind_CT01BControlc : UserControl
    {
        public PortWind_CT01BControlc()
        {
            InitializeComponent();
        }
        public CT01BModel ctm { get; set; }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if(textcont.Text=="")
            {
                return;
            }
            // ctm must be assigned before the button is clicked.
            if (!ctm.curDevice.OpenFlag)
            {
                return ;
            }
            String[] strarr = textcont.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A token that is not a hex byte is rejected here, so nothing is sent.
            byte[] array;
            try
            {
                array = Array.ConvertAll(strarr, x => Convert.ToByte(x, 16));
            }
            catch (FormatException)
            {
                return;
            }
            catch (OverflowException)
            {
                return;
            }
            ctm.curDevice.caeact01bTx(array, true);
        }
    }
}
