/*
 * Holds static helpers shared by the setup windows. They pick a language index from the UI culture
 * and load the INI settings through Ixmetor_Setup, creating the file if reading fails. Others
 * check the OS version, turn '$' markers in message text into line breaks, load the configured
 * bitmap into an Image, and give path and process utilities. The static arrays are all sized by
 * STAP2_JOB_NUM and hold button delegates and texts by index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Controls;
using System.Reflection;

namespace SynoRa
{
    public class Constants
    {
        /// <summary>
        /// Defaults to Bt_Four, whose value is 2.
        /// </summary>
        public static int MAIN_WND_TYPE = (int)MAIN_WND_TYPR_NUM.Bt_Four;

        //USB接続の認証を別ファイルにする機能の番号
        public static int USB_INSTALL_FUNC = (int)USB_INSTALL_FUNC_NUM.TMR;
        public static ResourceDictionary RCMUSB_ResourceDictionary = null;
        public static int mLangID = 0;

        public static int GetLangNum()
        {
            // Maps ja-JP to 0, en-US to 1 and any other culture to 2; the initial 1 is always
            // overwritten by one of the branches.
            int lngid = 1;
            string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            if (lang == "ja-JP")
            {
                lngid = 0;
            }
            else if (lang == "en-US")
            {
                lngid = 1;
            }
            else 
            {
                lngid = 2;
            }

            return lngid;
        }

        // ボタンの中に説明文を入れた数
        // プログラムで複数の配列に異なるボタンのテキストを入れると、
        // ボタンレイアウトが崩れるので、プログラムの説明文の文字数のみ目安にすると良い
        private const int STAP2_JOB_NUM = 6;

        public enum MAIN_WND_TYPR_NUM
        {
            Bt_Two = 0,
            Bt_Three = 1,
            Bt_Four = 2,
            Bt_Five = 3,
            SIZE = 4
        }
        
        public enum USB_INSTALL_FUNC_NUM
        {
		    TMR = 0,
            VAM5 = 1,
            DS10 = 2,
            STAP2 = 3,
            SIZE = 4
        }

        public delegate Boolean ButtonJob_Delegate();
        //ボタンの配列で作った関数のデリゲート
        public static ButtonJob_Delegate[] mJobArray = new ButtonJob_Delegate[STAP2_JOB_NUM];
        //ボタンのテキストが入った配列
        public static string[] mButtonTextArray = new string[STAP2_JOB_NUM];
        //説明文のテキストを入れる配列
        public static string[] mBurronJobTextArray = new string[STAP2_JOB_NUM]; 
        //ボタンのナンバーを入れた配列
        public static string[] mButtonNumArray = new string[STAP2_JOB_NUM];

	    public static List<string[]> mManualButtonTextList = new List<string[]>();

        /// <summary>
        /// The ref parameter receives whatever Read returns. If that is null, Write is called and
        /// Read is tried once more. The method returns false only when the second read also gives
        /// null, leaving the caller's setup null.
        /// </summary>
        public static bool ReadINI(ref Ixmetor_Setup mSetUp)
        {
            Ixmetor_Setup tmpSetUp = new Ixmetor_Setup();
            mSetUp = tmpSetUp.Read();
            if( mSetUp == null)
            {
                // iniは無い時、作る
                tmpSetUp.Write();
                // あらためて読み込む
                mSetUp = tmpSetUp.Read();
                if (mSetUp == null)
                {
                    return false;
                }
            }
            return true;
        }

        // Windows10かどうかを判定する
        public static bool IsWindows10()
        {
            // Returns true for major above 6 or version 6.2 and up, which per the table below
            // includes Windows 8 and 8.1; for example, 6.3 gives true and 6.1 gives false.
            int ver = System.Environment.OSVersion.Version.Major;
            int minor = System.Environment.OSVersion.Version.Minor;
            
            //Windows 10 and Windows Server 2012 R2 
            //Version number Numbers for Windows 10 and Windows Server 2012 R2 are the same as those for Windows 8 and Windows Server 2012. 
            //You cannot predict future implementations, but you should be prepared for version number 6 to remain the same.

            //Windows 10							x.x			10.0* 
            //Windows Server 2016					x.x			10.0*
            //Windows 8.1							6.3			6.3* 		
            //Windows Server 2012 R2				6.3			6.3*
            //Windows 8							    6.2			6.2 		
            //Windows Server 2012					6.2			6.2
            //Windows 7							    6.1			6.1 		
            //Windows Server 2008 R2				6.1
            //Windows Server 2008					6 		    6.0 
            //Windows Vista							6.0			6.0
            //Windows Server 2003 R2				5.2
            //Windows Server 2003					5.2
            //Windows XP 64-Bit Edition				5.2			5.2 		
            //Windows XP							5.1			5.1 
            //Windows 2000							5.0			5.0
            if ((ver > 6) || ((ver == 6) && (minor >= 2)))
            {
                return true;
            }
            return false;
        }

        public static String GetMsgStr(string source)
        {
		    // Empty input is returned unchanged; otherwise each '$' becomes a newline, so "A$B"
		    // becomes "A\nB".
		    if( source.Length < 1 )
		    {
	            return source;
		    }

		    return source.Replace("$", "\n");
        }
        public static void DrawImage(Ixmetor_Setup mSetUp, Image image)
        {
            string dirstr = mSetUp.IMG;
            string strImage = mSetUp.BMP;
            // The path joins the IMG directory and the BMP file name with a backslash; if no such
            // file exists, the Image keeps its current source.
            string path = dirstr + "\\" + strImage;
            if (!File.Exists(path))
            {
                return;
            }

            //based on Stream
            BitmapImage myBitmapImage = new BitmapImage();
            using (var stream = File.OpenRead(path))
            {
                myBitmapImage.BeginInit();
                myBitmapImage.StreamSource = stream;
                // Decoding to a width of 500 scales the image. OnLoad reads all pixels before the
                // using block closes the stream, and Freeze makes the bitmap read-only so other
                // threads can use it.
                myBitmapImage.DecodePixelWidth = 500;
                myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                myBitmapImage.CreateOptions = BitmapCreateOptions.None;
                myBitmapImage.EndInit();
                myBitmapImage.Freeze();
            }

            // Image.Sourceに上記myBitmapを指定
            image.Source = myBitmapImage;
        }

        public static String GetCurrentAppDir()
        {
            // Gives the folder holding the running assembly, not the process working directory.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static bool Is64Bit()
        {
            if (Environment.Is64BitOperatingSystem)
            {
                return true;
            }
            return false;
        }

	    public static bool CheckSpace(string path)
	    {
            // Returns false if the path contains any space character and true otherwise, including
            // for an empty path.
            string chkSpace = " ";
            if (path.IndexOf(chkSpace) >= 0)
            {
                return false;
            }
		    return true;
	    }

	    public static bool StartDevmgnt()
	    {
	    // Starts the Device Manager console through the shell; the method returns true whenever
	    // Process.Start does not throw.
	    Process.Start("devmgmt.msc");

		    return true;
	    } 
   }
}
