/*
 * Converts between live WPF controls and the serializable CustomControl record, and creates fresh
 * controls from a type name. resolve(string) builds a default-sized control for a palette name.
 * frameworkElement2CustomControl captures a placed control into a record, and
 * resolve(CustomControl) rebuilds a control from that record. The two private dictionaries hold
 * the same seven name/type pairs in opposite directions, so a name one method accepts is
 * recognized by the others. Canvas position is read into the record but never applied when
 * rebuilding, so the caller must place the returned element itself.
 */
using RenbeMex.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenbeMex.CustomLib
{
    class ControlsResolver
    {
        /// <summary>
        /// Creates the control through its parameterless constructor, then applies a per-type
        /// starting size and caption. A name missing from _string2TypeDic leaves result null and
        /// matches no case, so null is returned. "Indicator" is created but has no case, so it
        /// keeps its own default size.
        /// </summary>
        public static FrameworkElement resolve(string type)
        {
            FrameworkElement result = null;
            if (_string2TypeDic.ContainsKey(type))
            {
                result = _string2TypeDic[type].GetConstructor(Type.EmptyTypes).Invoke(null) as FrameworkElement;
            }
            // Each case casts to the type that _string2TypeDic mapped the same name to. Button,
            // Label and ToggleButton get a Content caption, TextBox gets Text, and ComboBox gets
            // only a size and starts with no items.
            switch (type)
            {
                case "Button":
                    result.Height = 30;
                    result.Width = 100;
                    ((result as Button) as Button).Content = "Button";
                    break;
                case "Label":
                    result.Height = 30;
                    result.Width = 50;
                    ((result as Label) as Label).Content = "Label";
                    break;
                case "ToggleButton":
                    result.Height = 30;
                    result.Width = 100;
                    ((result as ToggleButton) as ToggleButton).Content = "ToggleButton";
                    break;
                case "TextBox":
                    result.Height = 30;
                    result.Width = 100;
                    ((result as TextBox) as TextBox).Text = "Text";
                    break;
                case "ComboBox":
                    result.Height = 30;
                    result.Width = 120;
                    break;
                // The bar gets a 0 to 100 range and the same fixed foreground color that
                // resolve(CustomControl) applies, so new and reloaded bars look alike.
                case "ProgressBar":
                    result.Height = 28;
                    result.Width = 200;
                    (result as ProgressBar).Maximum = 100;
                    (result as ProgressBar).Minimum = 0;
                    (result as ProgressBar).Foreground = new SolidColorBrush(Color.FromRgb(60, 100, 87));
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns null for any control whose exact runtime type is not a key of _type2StringDic.
        /// Because the lookup uses GetType, a subclass of a listed control does not match. After
        /// that, fields are filled by type checks: Content for content controls other than
        /// Indicator, Text for TextBox, and font for a Control that is neither Indicator nor
        /// ProgressBar. Color is filled for Indicator and the value range for ProgressBar.
        /// </summary>
        public static CustomControl frameworkElement2CustomControl(FrameworkElement control)
        {
            var result = new CustomControl();

            Type t = control.GetType();
            if (_type2StringDic.ContainsKey(t))
            {
                result.Type = _type2StringDic[t];
            }
            else
            {
                return null;
            }

            // Content is kept as its ToString() text, so non-string content comes back only as a
            // string when rebuilt.
            if (control is ContentControl && !(control is Indicator))
            {
                result.Content = (control as ContentControl).Content.ToString();
            }

            if (control is TextBox)
            {
                result.Text = (control as TextBox).Text;
            }

            if (control is Control && !(control is Indicator) && !(control is ProgressBar))
            {
                result.FontSize = (control as Control).FontSize;
                // Weight is stored as its OpenType number. For example, Bold becomes 700, which
                // resolve(CustomControl) turns back into a weight through
                // FontWeight.FromOpenTypeWeight.
                result.FontWeight = (control as Control).FontWeight.ToOpenTypeWeight();
            }
            else if (control is Indicator)
            {
                try
                {
                    // Color is saved as text that ColorConverter can parse again on load. If
                    // conversion throws, the error is logged and "Gray" is stored instead.
                    result.Color = new ColorConverter().ConvertToString((control as Indicator).Color);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    result.Color = "Gray";
                }
            }
            else if (control is ProgressBar)
            {
                result.MinValue = (control as ProgressBar).Minimum;
                result.MaxValue = (control as ProgressBar).Maximum;
            }

            // if control is Combox, extraly record its items info
            if (control is ComboBox)
            {
                var comboBox = control as ComboBox;
                // SelectedIndex is -1 when nothing is selected and is stored unchanged;
                // resolve(CustomControl) sets it back after re-adding the items.
                result.ComboBoxSelectedIndex = comboBox.SelectedIndex;
                result.ComboBoxItems = new System.Collections.ObjectModel.ObservableCollection<CustomControlComboBoxItem>();
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    var item = new CustomControlComboBoxItem();
                    // Items are read as ComboBoxItem, the form in which resolve(CustomControl)
                    // adds them, and only each item's content text is kept.
                    item.Content = (comboBox.Items[i] as ComboBoxItem).Content.ToString();
                    result.ComboBoxItems.Add(item);
                }
            }

            // Name, size and position are copied for every supported type. Height and Width are
            // NaN if they were never set explicitly on the control.
            result.Name = control.Name;
            result.Height = control.Height;
            result.Width = control.Width;
            // Canvas.GetTop and Canvas.GetLeft return NaN when no position was set on the control,
            // and that NaN is stored as is.
            result.Top = Canvas.GetTop(control);
            result.Left = Canvas.GetLeft(control);

            return result;
        }

        /// <summary>
        /// Maps exact control types to the names saved in CustomControl.Type. It must stay in step
        /// with _string2TypeDic and with the switch cases in both resolve methods.
        /// </summary>
        private static Dictionary<Type, string> _type2StringDic = new Dictionary<Type, string>
        {
            {typeof(Button),"Button"},
            {typeof(ToggleButton),"ToggleButton"},
            {typeof(Label),"Label"},
            {typeof(TextBox),"TextBox"},
            {typeof(Indicator),"Indicator"},
            {typeof(ComboBox),"ComboBox"},
            {typeof(ProgressBar),"ProgressBar"}
        };

        /// <summary>
        /// Reverse of _type2StringDic; resolve(string) uses it to decide which names it can
        /// construct.
        /// </summary>
        private static Dictionary<string, Type> _string2TypeDic = new Dictionary<string, Type>
        {
            {"Button",typeof(Button)},
            {"ToggleButton",typeof(ToggleButton)},
            {"Label",typeof(Label)},
            {"TextBox",typeof(TextBox)},
            {"Indicator",typeof(Indicator)},
            {"ComboBox",typeof(ComboBox)},
            {"ProgressBar",typeof(ProgressBar) }
        };

        /// <summary>
        /// Public cursor table for the same seven control types, keyed by exact type like
        /// _type2StringDic.
        /// </summary>
        public static Dictionary<Type, Cursor> DefaultCursorDic = new Dictionary<Type, Cursor>()
        {
            { typeof(Button), Cursors.Hand },
            { typeof(ToggleButton), Cursors.Hand },
            { typeof(Label), Cursors.Arrow },
            { typeof(TextBox), Cursors.IBeam },
            { typeof(Indicator), Cursors.Arrow },
            { typeof(ComboBox), Cursors.Hand},
            { typeof(ProgressBar), Cursors.Arrow }
        };

        /// <summary>
        /// Rebuilds a control from a saved record by switching on Type, and returns null for any
        /// other Type, including null. A FontWeight or FontSize of 0 means the field was never set,
        /// so it falls back to 400 (normal) or 18. For example, FontWeight 0 with FontSize 12
        /// yields weight 400 and size 12. Top and Left are not applied here.
        /// </summary>
        public static FrameworkElement resolve(CustomControl control)
        {
            switch (control.Type)
            {
                case "Button":
                    Button button = new Button();
                    button.Content = control.Content;
                    button.Name = control.Name;
                    button.Height = control.Height;
                    button.Width = control.Width;
                    button.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    button.FontSize = control.FontSize == 0 ? 18 : control.FontSize;

                    return button;
                case "Label":
                    Label label = new Label();
                    label.Content = control.Content;
                    label.Name = control.Name;
                    label.Height = control.Height;
                    label.Width = control.Width;
                    label.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    label.FontSize = control.FontSize == 0 ? 18 : control.FontSize;
                    return label;
                case "ToggleButton":
                    ToggleButton toggleButton = new ToggleButton();
                    toggleButton.Content = control.Content;
                    toggleButton.Name = control.Name;
                    toggleButton.Height = control.Height;
                    toggleButton.Width = control.Width;
                    toggleButton.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    toggleButton.FontSize = control.FontSize == 0 ? 18 : control.FontSize;
                    return toggleButton;
                case "TextBox":
                    TextBox textBox = new TextBox();
                    textBox.Text = control.Text;
                    textBox.Name = control.Name;
                    textBox.Height = control.Height;
                    textBox.Width = control.Width;
                    textBox.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    textBox.FontSize = control.FontSize == 0 ? 18 : control.FontSize;
                    return textBox;
                // Indicator has no font fields. If Color is missing or not a parsable color,
                // ConvertFromString throws and the indicator gets a default Color value instead of
                // failing the load.
                case "Indicator":
                    var indicator = new Indicator();
                    try
                    {
                        indicator.Color = (Color)System.Windows.Media.ColorConverter.ConvertFromString(control.Color);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                        indicator.Color = new Color();
                    }
                    indicator.Name = control.Name;
                    indicator.Height = control.Height;
                    indicator.Width = control.Width;
                    return indicator;

                // Items are added before SelectedIndex is set so the index refers to items that
                // already exist. If ComboBoxItems is null or any step throws, the error is only
                // logged and the box keeps whatever items were added so far.
                case "ComboBox":
                    var comboBox = new ComboBox();
                    try
                    {
                        foreach (var item in control.ComboBoxItems)
                        {
                            var comboItem = new ComboBoxItem();
                            comboItem.Content = item.Content;
                            comboBox.Items.Add(comboItem);
                        }
                        comboBox.SelectedIndex = control.ComboBoxSelectedIndex;
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                    }
                    comboBox.Name = control.Name;
                    comboBox.Height = control.Height;
                    comboBox.Width = control.Width;
                    // Only the weight is restored here; FontSize is not applied to a ComboBox.
                    comboBox.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    return comboBox;
                case "ProgressBar":
                    ProgressBar progressBar = new ProgressBar();
                    progressBar.Name = control.Name;
                    progressBar.Height = control.Height;
                    progressBar.Width = control.Width;
                    progressBar.FontWeight = FontWeight.FromOpenTypeWeight(control.FontWeight == 0 ? 400 : control.FontWeight);
                    progressBar.FontSize = control.FontSize == 0 ? 18 : control.FontSize;
                    // The range is restored from the record, and the foreground is the same fixed
                    // RGB value that resolve(string) uses.
                    progressBar.Minimum = control.MinValue;
                    progressBar.Maximum = control.MaxValue;
                    progressBar.Foreground = new SolidColorBrush(Color.FromRgb(60, 100, 87));
                    return progressBar;
                default:
                    return null;
            }
        }
    }
}
