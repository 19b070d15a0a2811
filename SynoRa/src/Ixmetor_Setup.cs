/*
 * Holds the text and image settings for a USB connection-check screen and keeps them as keys of
 * one section in an ini file in the application directory, using the Windows profile API. Field
 * initializers supply the defaults, with one string per language ID in each array. Read builds a
 * new object and replaces each default with the file's value where the key exists, while Write
 * recreates the file and writes every field back.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SynoRa
{
    // セットアップの設定。Ixmetor_Setup.iniに保存する
    // 文字列の配列は言語ID(0:日本語 1:英語 2:その他)で引く。"$"は改行
    public class Ixmetor_Setup
    {
        private const string INI_FILE_NAME = "Ixmetor_Setup.ini";
        private const string SECTION = "SETUP";

        public string[] TITLE = { "USB接続確認", "USB connection check", "USB connection check" };
        public string[] MSG1 =
        {
            "装置をUSBで接続してください。$認識されるまでお待ちください。",
            "Please connect the device with the USB cable.$Wait until it is recognized.",
            "Please connect the device with the USB cable.$Wait until it is recognized."
        };
        public string[] MSG2 = { "装置が見つかりました。", "The device was found.", "The device was found." };
        /// <summary>
        /// The image folder and the file name are stored apart, and the ini can override each one.
        /// </summary>
        public string IMG = Path.Combine(Constants.GetCurrentAppDir(), "Image");
        public string BMP = "Setup.bmp";

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        private static string GetIniPath()
        {
            return Path.Combine(Constants.GetCurrentAppDir(), INI_FILE_NAME);
        }

        private static string ReadKey(string key, string def)
        {
            // Values longer than the 1023 characters the buffer holds are cut off; a missing key
            // gives def.
            StringBuilder sb = new StringBuilder(1024);
            GetPrivateProfileString(SECTION, key, def, sb, sb.Capacity, GetIniPath());
            return sb.ToString();
        }

        // iniが無い時はnull
        public Ixmetor_Setup Read()
        {
            // Callers get null here and have to handle it.
            if (!File.Exists(GetIniPath()))
            {
                return null;
            }

            // A new object seeded with defaults is filled and returned; this instance is left
            // unchanged, and only its TITLE length sets the loop count.
            Ixmetor_Setup setUp = new Ixmetor_Setup();
            for (int i = 0; i < TITLE.Length; i++)
            {
                // Keys carry the language ID, for example TITLE0, MSG1_0 and MSG2_0 for ID 0; MSG1
                // and MSG2 need at least as many entries as TITLE.
                setUp.TITLE[i] = ReadKey("TITLE" + i, setUp.TITLE[i]);
                setUp.MSG1[i] = ReadKey("MSG1_" + i, setUp.MSG1[i]);
                setUp.MSG2[i] = ReadKey("MSG2_" + i, setUp.MSG2[i]);
            }
            setUp.IMG = ReadKey("IMG", setUp.IMG);
            setUp.BMP = ReadKey("BMP", setUp.BMP);
            return setUp;
        }

        public void Write()
        {
            // UTF-16で作っておくと、日本語もそのまま書ける
            File.WriteAllText(GetIniPath(), string.Empty, Encoding.Unicode);
            // Emptying the file first drops keys left by any earlier file, so the ini holds
            // exactly the fields written below.
            for (int i = 0; i < TITLE.Length; i++)
            {
                WritePrivateProfileString(SECTION, "TITLE" + i, TITLE[i], GetIniPath());
                WritePrivateProfileString(SECTION, "MSG1_" + i, MSG1[i], GetIniPath());
                WritePrivateProfileString(SECTION, "MSG2_" + i, MSG2[i], GetIniPath());
            }
            WritePrivateProfileString(SECTION, "IMG", IMG, GetIniPath());
            WritePrivateProfileString(SECTION, "BMP", BMP, GetIniPath());
        }
    }
}
