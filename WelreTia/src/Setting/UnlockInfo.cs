/*
 * Maps a menu name to an unlock level, keeping a byte that XML carries as hex text through
 * LevelString.
 */
using System;
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    /// <summary>
    /// 解鎖選單對應資訊
    /// </summary>
   public  class UnlockInfo
   {
      private byte level;
      /// <summary>
      /// 解鎖等級
      /// </summary>
      [XmlIgnore]
      public byte Level
      {
         get { return level; }
         set { level = value; }
      }
      private string name;

      /// <summary>
      /// 選單名稱
      /// </summary>
      [XmlElement("Name")]
      public string Name
      {
         get { return name; }
         set { name = value; }
      }

      /// <summary>
      /// 解鎖等級
      /// </summary>
      [XmlElement("Level")]
      public string LevelString
      {
         // Level 10 becomes "a", then is padded to "0a"; levels 16 to 255 already give two digits.
         get { return  Convert.ToString(Level,16).PadLeft(2,'0'); }
         // Parses as hex, so "0A" gives 10; non-hex text, or text above FF, throws during
         // deserialization.
         set { Level = Convert .ToByte(value,16); }
      }
   }
}
