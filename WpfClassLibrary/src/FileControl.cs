/*
 * Reads a whole file into a byte array, and writes a byte array to a file after deleting any
 * existing one.
 */
using System.IO;

namespace WpfClassLibrary
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class FileControl
    {
        public static bool ReadFile(string filePathName, out byte[] bytes)
        {
            // A missing file throws FileNotFoundException from this constructor instead of
            // returning false.
            FileStream foo = new FileStream(filePathName, FileMode.Open);
            bool ret = false;
            bytes = null;
            if (foo != null)
            {
                int LenBytes = (int)foo.Length;
                bytes = new byte[LenBytes];
                // Makes a single Read call, and the result is true only if that call fills the
                // buffer; an empty file gives an empty array and true.
                int readLen = foo.Read(bytes, 0, LenBytes);

                foo.Flush();
                foo.Close();

                ret = readLen == LenBytes;
            }
            return ret;

        }

        public void Write2File(string filePathName, byte[] bytes)
        {
            if (System.IO.File.Exists(filePathName))
            {
                System.IO.File.Delete(filePathName);
            }

            FileStream foo = new FileStream(filePathName, FileMode.Create);
            foo.Write(bytes, 0, bytes.Length);

            foo.Flush();
            foo.Close();
        }
    }





}
