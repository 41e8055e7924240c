/*
 * Defines a lookless control whose look comes from a style keyed by its type. It exposes an
 * integer, a flag and a byte as dependency properties so they can be bound and styled. Three
 * static byte lists are built once in the static constructor and shared by every instance.
 */
namespace RenbeMex
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public class DiagnoseTx:Control
    {
        private static readonly DependencyProperty ArbIdProperty;
        public static readonly DependencyProperty Byte0SpecailFlagProperty;
        private static readonly DependencyProperty Byte0Property;

        static DiagnoseTx()
        {
            ArbIdProperty = DependencyProperty.Register("ArbId",typeof(int),typeof(DiagnoseTx),new PropertyMetadata(0));
            Byte0SpecailFlagProperty = DependencyProperty.Register("Byte0SpecailFlag",typeof(bool),typeof(DiagnoseTx),new PropertyMetadata(false));
            // The default is cast to byte because a registration default must match the property
            // type; a plain int 0 would make the registration throw.
            Byte0Property = DependencyProperty.Register("Byte0",typeof(byte),typeof(DiagnoseTx),
                new PropertyMetadata((byte)0));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DiagnoseTx),
                new FrameworkPropertyMetadata(typeof(DiagnoseTx)));

            B0Items = new List<byte>() { 0, 1, 2, 3, 4, 5, 6, 7 };

            B1Items = new List<byte>() { 0, 0x10, 0x11, 0x14, 0x19, 0x22, 0x23, 0x27, 0x28, 0x2A, 0x2C, 0x2E,
                0x2F, 0x31, 0x3E, 0x85};

            B2Items = new List<byte>() { 0, 1, 2, 3, 4, 5, 0xa };
        }

        [Category("DiagnoseTx")]
        public int ArbId
        {
            get { return (int)GetValue(ArbIdProperty); }
            set { SetValue(ArbIdProperty, value); }
        }

        [Category("DiagnoseTx")]
        public bool Byte0SpecailFlag
        {
            get { return (bool)GetValue(Byte0SpecailFlagProperty); }
            set { SetValue(Byte0SpecailFlagProperty, value); }
        }

        [Category("DiagnoseTx")]
        public byte Byte0
        {
            get { return (byte)GetValue(Byte0Property); }
            set { SetValue(Byte0Property, value); }
        }

        /// <summary>
        /// Being static auto-properties, these lists are shared by all instances and raise no
        /// change notification when replaced.
        /// </summary>
        public static List<byte> B0Items { get; set; }
        public static List<byte> B1Items { get; set; }
        public static List<byte> B2Items { get; set; }
    }
}
