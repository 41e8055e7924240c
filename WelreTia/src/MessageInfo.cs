/*
 * Holds one message of an identifier, a length, up to eight data bytes B0 to B7, a delay, a repeat
 * count and a network choice, mapped to XML elements for XmlSerializer. Each setter stores the
 * value and then raises a change notification through PropertyChangeBase with the property's name,
 * so bound views refresh. ToContString reads the data-byte properties back by name and uses Dlc to
 * decide how many of them appear in the text.
 */
using FendarenCommon;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using WelreTia.EnumDefine;

namespace WelreTia
{
  [XmlRoot("MessageInfo")]
  public class MessageInfo : PropertyChangeBase
  {
    private int _arbId;
    [XmlElement("ArbId")]
    public int ArbId
    {
      get { return _arbId; }
      set
      {
        _arbId = value;
        NotifyPropertyChanged("ArbId");
      }
    }

    /// <summary>
    /// Starts at 8, so a new instance formats all eight data bytes in ToContString.
    /// </summary>
    private byte _dlc = 8;

    [XmlElement("Dlc")]
    public byte Dlc
    {
      get { return _dlc; }
      set
      {
        _dlc = value;
        NotifyPropertyChanged("Dlc");
      }
    }

    private byte _b0;
    [XmlElement("B0")]
    public byte B0
    {
      get { return _b0; }
      set
      {
        _b0 = value;
        NotifyPropertyChanged("B0");
      }
    }

    private byte _b1;
    [XmlElement("B1")]
    public byte B1
    {
      get { return _b1; }
      set
      {
        _b1 = value;
        NotifyPropertyChanged("B1");
      }
    }

    private byte _b2;
    [XmlElement("B2")]
    public byte B2
    {
      get { return _b2; }
      set
      {
        _b2 = value;
        NotifyPropertyChanged("B2");
      }
    }

    private byte _b3;
    [XmlElement("B3")]
    public byte B3
    {
      get { return _b3; }
      set
      {
        _b3 = value;
        NotifyPropertyChanged("B3");
      }
    }

    private byte _b4;
    [XmlElement("B4")]
    public byte B4
    {
      get { return _b4; }
      set
      {
        _b4 = value;
        NotifyPropertyChanged("B4");
      }
    }

    private byte _b5;
    [XmlElement("B5")]
    public byte B5
    {
      get { return _b5; }
      set
      {
        _b5 = value;
        NotifyPropertyChanged("B5");
      }
    }

    private byte _b6;
    [XmlElement("B6")]
    public byte B6
    {
      get { return _b6; }
      set
      {
        _b6 = value;
        NotifyPropertyChanged("B6");
      }
    }

    private byte _b7;
    [XmlElement("B7")]
    public byte B7
    {
      get { return _b7; }
      set
      {
        _b7 = value;
        NotifyPropertyChanged("B7");
      }
    }

    private int _delayTime = 100;

    [XmlElement("DelayTime")]
    public int DelayTime
    {
      get { return _delayTime; }
      set
      {
        _delayTime = value;
        NotifyPropertyChanged("DelayTime");
      }
    }

    private int _count = 1;

    [XmlElement("Count")]
    public int Count
    {
      get { return _count; }
      set
      {
        _count = value;
        NotifyPropertyChanged("Count");
      }
    }

    public int CurrentIndex { get; set; }

    private eNetWorkID _net = eNetWorkID.NONE;

    public eNetWorkID Net
    {
      get { return _net; }
      set
      {
        _net = value;
        NotifyPropertyChanged("Net");
      }
    }

    private string _ChanNet = "";

    public string ChanNet
    {
      get { return _ChanNet; }
      set
      {
        _ChanNet = value;
        NotifyPropertyChanged("ChanNet");
      }
    }

    /// <summary>
    /// Replacing the whole list through the setter raises a notification, while adding or removing
    /// items raises the collection's own change events instead.
    /// </summary>
    private ObservableCollection<string> _enabledNetList = new ObservableCollection<string>();

    public ObservableCollection<string> EnabledNetList
    {
      get { return _enabledNetList; }
      set
      {
        _enabledNetList = value;
        NotifyPropertyChanged("EnabledNetList");
      }
    }

    /// <summary>
    /// Builds each property name as "B" plus the index and reads it through reflection, so Dlc must
    /// stay between 0 and 8, the only names that exist. With Dlc 0 the loop is skipped and an empty
    /// string is returned. With Dlc 3 and B0=0x01, B1=0xAB, B2=0x00 the result is "01 AB 00".
    /// </summary>
    public string ToContString()
    {
      List<string> dataList = new List<string>();
      for (int i = 0; i < Dlc; i++)
      {
        object value = typeof (MessageInfo).GetProperty("B" + i).GetValue(this, null);
        byte v = (byte) value;
        // The "X" format gives "1" for 0x01, so PadLeft restores the two-digit width.
        dataList.Add(v.ToString("X").PadLeft(2, '0'));
      }
      return string.Join(" ", dataList);
    }
  }
}
