/*
 * Main window that loads the setup settings, shows a modal USB check dialog and then ends the
 * application with an exit code taken from that dialog. It also offers a static search for Plug
 * and Play devices by ID prefix.
 */
using System;
using System.Management;
using System.Windows;

namespace SynoRa
{
    public partial class MainWindow : Window
    {
        private Ixmetor_Setup mSetUp;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The language ID is set first because the per-language arrays are indexed with it
            // just below.
            Constants.mLangID = Constants.GetLangNum();
            if (false == Constants.ReadINI(ref mSetUp))
            {
                Close();
                return;
            }
            Title = mSetUp.TITLE[Constants.mLangID];
            Constants.DrawImage(mSetUp, SetupImage);

            // 装置がUSBで認識されるまで待つ。終了コード 0:認識 1:キャンセル
            CheckUSB checkUSB = new CheckUSB(mSetUp, Constants.mLangID);
            checkUSB.Owner = this;
            checkUSB.ShowDialog();
            Application.Current.Shutdown(checkUSB.IsCancel ? 1 : 0);
        }

        // DeviceIDがidで始まるプラグアンドプレイ機器があるかどうか
        public static bool deviceIDCheck(string id)
        {
            // Queries WMI for every Plug and Play entity. The match ignores case, entries without
            // a DeviceID are skipped, the first match ends the search, and an empty id matches any
            // device that has an ID.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT DeviceID FROM Win32_PnPEntity"))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    string deviceID = device["DeviceID"] as string;
                    if (null != deviceID && deviceID.StartsWith(id, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
