/*
 * Code-behind handlers for controls defined in a resource dictionary: filters for hex and number
 * text boxes, plus two handlers that keep a text box holding a parsable decimal. The key handler
 * limits which keys get through, and the TextChanged overload undoes any insertion that leaves the
 * text unparsable as a double.
 */
using System.Windows;
using System;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using System.Windows.Controls;
using WpfClassLibrary;

namespace WpfControls
{
    /// <summary>
    /// ExternalMaimDic.xaml 的交互逻辑
    /// </summary>
    public partial class ExternalMaimDic : ResourceDictionary
    {
        /// <summary>
        /// 文本框只接受16进制文本输入(小写)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HexTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            string text = e.Text;
            // Input is let through only when StringHelper.IsIllegalHexadecimal returns true for
            // it.
            e.Handled = !StringHelper.IsIllegalHexadecimal(text);
        }
        /// <summary>
        /// 数字文本框只接受数字输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            string text = e.Text;
            // Input is let through only when StringHelper.IsIllegalNumber returns true for it.
            e.Handled = !StringHelper.IsIllegalNumber(text);
        }
        /// <summary>
        /// Allows number-pad digits and Decimal, and main-row digits and OemPeriod when Shift is
        /// not the modifier; every other key is marked handled.
        /// </summary>
        private void DoubleTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox inputText = sender as TextBox;
            //数字键盘按键(纯数字)
            if (((e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9)) || e.Key == System.Windows.Input.Key.Decimal)
            {
                //如果已经有'.'了，并且输入的是'.'，则不允许再输入'.'了
                if (inputText.Text.Contains(".") && e.Key == System.Windows.Input.Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            //D0主键盘(按住Shift才是用于输入特殊符号)
            else if (((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) || e.Key == System.Windows.Input.Key.OemPeriod))
            {
                // Shift alone marks the key handled, so Shift+D8 cannot yield '*'.
                if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.Shift)
                {
                    if (inputText.Text.Contains(".") && e.Key == System.Windows.Input.Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Only the first change is examined; if it added text and the whole text no longer parses,
        /// e.g. "1.5" plus "a" at offset 3 giving "1.5a", the added characters are removed and the
        /// caret returns to offset 3.
        /// </summary>
        private void DoubleTextBox_KeyDown(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox text = sender as System.Windows.Controls.TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(text.Text, out num))
                {
                    text.Text = text.Text.Remove(offset, change[0].AddedLength);
                    text.Select(offset, 0);
                }
            }
        }
    }
}
