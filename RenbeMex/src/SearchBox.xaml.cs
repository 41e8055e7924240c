/*
 * Implements a search text box that accepts only typed letters and digits and shows a watermark
 * while empty and unfocused. When Return is pressed, it looks up the uppercased text in the lists
 * of MessageNameIdConverter.message_TxRx. On a match it sets static find_flag and TxRx_find_flag
 * and hides the error border; with no match it shows the border. Focus clears the box and resets
 * find_flag, and losing focus restores the watermark. The flags are static, so every SearchBox
 * instance, and any other code reading them, shares the outcome of the latest search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace RenbeMex
{
    /// <summary>
    /// SearchBox.xaml 的互動邏輯
    /// </summary>
    public partial class SearchBox : UserControl
    {
        private const string defaultText = "";
        private const string IsInputText = "";
        private const string IsErrorText = "";
        private const string IsWaitText = "";
        /// <summary>
        /// Index inside the list currently being scanned; reset to 0 for each key in
        /// onPreviewKeyDown.
        /// </summary>
        public static int search_count = 0;
        public static int TxRx_flag = 0;
        public static bool find_flag = false;
        /// <summary>
        /// Key of the list that held the last match; a failed search leaves the previous key in
        /// place.
        /// </summary>
        public static int TxRx_find_flag = 0;
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(SearchBox),
            new UIPropertyMetadata(defaultText));

        public static readonly DependencyProperty IsRequiredProperty =
            DependencyProperty.Register("IsRequired", typeof(string), typeof(SearchBox),
            new UIPropertyMetadata(IsInputText));
        public static readonly DependencyProperty IsErrorMessageProperty =
            DependencyProperty.Register("IsErrorMessage", typeof(string), typeof(SearchBox),
            new UIPropertyMetadata(IsErrorText));


        public SearchBox()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WateMarkTextbox_Loaded);
            this.GotFocus += new RoutedEventHandler(WateMarkTextbox_GotFocus);
            this.LostFocus += new RoutedEventHandler(WateMarkTextbox_LostFocus);
            this.PreviewTextInput += new TextCompositionEventHandler(this.OnPreviewTextInput);
            this.textBox1.TextChanged += this.TextBox1_TextChanged;
        }
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            string text = e.Text;
            // Marks the input handled, which blocks it, unless every character is an ASCII letter
            // or digit; for example "A7" goes through and "-" is dropped.
            e.Handled = !Regex.IsMatch(text.ToUpper(), "^[a-zA-Z0-9]*$");



        }
        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The watermark is written back only when the box is blank or whitespace and textBox1
            // lacks focus, for example when text is cleared while focus is elsewhere.
            if (string.IsNullOrWhiteSpace(textBox1.Text) && !textBox1.IsFocused)
            {
                this.textBox1.Text = this.Watermark;
            }
            else
            {
                this.textBox1.Text = textBox1.Text;
            }

        }
        private void WateMarkTextbox_LostFocus(object sender, RoutedEventArgs e)
        {

            // Empty text after a failed or unstarted search restores the watermark and hides the
            // error border.
            if (!(find_flag) && this.textBox1.Text == "")
            {
                this.textBox1.Text = this.Watermark;
                this.IsErrorShowBorder.Visibility = Visibility.Hidden;
            }
        }
        private void WateMarkTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing starts a fresh entry: the watermark or old text is cleared and the previous
            // match result is discarded.
            find_flag = false;
            this.IsErrorShowBorder.Visibility = Visibility.Hidden;
            this.textBox1.Text = String.Empty;
        }
        private void onPreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                if (textBox1.IsFocused)
                {
                    find_flag = false;
                    // The first list containing the text wins, in dictionary enumeration order;
                    // for example, typed "abc" becomes "ABC", and if key 1's list is ["XYZ","ABC"]
                    // the scan stops at search_count 1 with TxRx_find_flag 1.
                    foreach (KeyValuePair<int, List<string>> string_list in MessageNameIdConverter.message_TxRx)
                    {
                        search_count = 0;
                        while (search_count < string_list.Value.Count)
                        {
                            // Only the typed side is uppercased, so stored entries must already be
                            // uppercase to match.
                            if (this.textBox1.Text.ToUpper() == string_list.Value[search_count])
                            {
                                find_flag = true;
                                TxRx_find_flag = string_list.Key;
                                break;
                            }
                            search_count += 1;
                        }
                        if (find_flag == true)
                        {
                            break;
                        }
                    }
                }

                // If Return arrives while textBox1 is not focused, the scan is skipped and the
                // border follows the find_flag left by the earlier search.
                if (find_flag == false)
                {
                    this.IsErrorShowBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    // After a match the watermark replaces the typed name. find_flag stays true
                    // until the next focus or search.
                    this.textBox1.Text = this.Watermark;
                    this.IsErrorShowBorder.Visibility = Visibility.Hidden;
                }


            }
        }
        private void WateMarkTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            // Property values are copied into the child controls here, so changes made after
            // Loaded do not reach the labels until Loaded runs again.
            this.textBox1.Text = this.Watermark;
            this.IsInput.Content = this.IsRequired;
            this.IsError.Content = this.IsErrorMessage;


        }


        /// <summary>
        /// Returns the stored value, or defaultText when the stored value is null or empty; the
        /// same pattern is used by IsRequired and IsErrorMessage.
        /// </summary>
        public string Watermark
        {
            get
            {
                var text = (string)this.GetValue(WatermarkProperty);
                if (string.IsNullOrEmpty(text))
                {
                    text = defaultText;
                }
                return text;
            }
            set
            {
                this.SetValue(WatermarkProperty, value);
            }
        }
        public string IsRequired
        {
            get
            {
                var text = (string)this.GetValue(IsRequiredProperty);
                if (string.IsNullOrEmpty(text))
                {
                    text = IsInputText;
                }
                return text;
            }
            set
            {
                this.SetValue(IsRequiredProperty, value);
            }
        }
        public string IsErrorMessage
        {
            get
            {
                var text = (string)this.GetValue(IsErrorMessageProperty);
                if (string.IsNullOrEmpty(text))
                {
                    text = IsErrorText;
                }
                return text;
            }
            set
            {
                this.SetValue(IsErrorMessageProperty, value);
            }
        }
        /// <summary>
        /// Write-only: the value goes straight into txtErrorShow, and there is no getter to read it
        /// back.
        /// </summary>
        public string IsErrorShow
        {
            set
            {
                this.txtErrorShow.Text = null;
                this.txtErrorShow.Text = value;

            }
        }
    }
}
