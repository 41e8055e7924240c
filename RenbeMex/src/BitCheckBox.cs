/*
 * A CheckBox that carries one extra integer, CheckedNum, stored as a WPF dependency property with
 * a default of 0 so that it can be bound and styled. The static constructor registers that
 * property and switches the control's default style to one keyed on BitCheckBox itself.
 */
using System.Windows;
using System.Windows.Controls;


namespace RenbeMex
{
    public class BitCheckBox : CheckBox
    {
        #region public dependency property

        public static readonly DependencyProperty CheckedNumProperty;

        #endregion

        #region static constructor
        static BitCheckBox()
        {
            CheckedNumProperty = DependencyProperty.Register("CheckedNum", typeof(int), typeof(BitCheckBox), new PropertyMetadata(0));

            // Without this override the control would keep the plain CheckBox style, so a style
            // keyed on this type must exist in the resources.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BitCheckBox), new FrameworkPropertyMetadata(typeof(BitCheckBox)));
        }
        #endregion

        #region public constructor
        public BitCheckBox()
        {
            
        }
        #endregion

        #region public properties

        [System.ComponentModel.Category("BitCheckBox")]
        public int CheckedNum
        {
            get 
            {
                return (int)base.GetValue(CheckedNumProperty);
            }
            set
            {
                base.SetValue(CheckedNumProperty, value);
            }
        }
        #endregion

    }
}
