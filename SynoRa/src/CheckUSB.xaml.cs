/*
 * Shows a wait window that polls every second for a USB device with the hardware ID in MACHINE_ID,
 * cycling a progress bar while it waits. When MainWindow.deviceIDCheck reports the device, it
 * shows the second message, pauses two seconds and closes with IsCancel set to false. The Cancel
 * button or any other close leaves IsCancel true.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace SynoRa
{
public partial class CheckUSB : Window
{
    /// <summary>
    /// Callers read this after the window closes; it is false only when the device was detected,
    /// because the constructor sets it true first.
    /// </summary>
    public bool IsCancel
    { get; set; }

    private int mTimerCount;
    private Ixmetor_Setup mSetUp;
    private int mLangID;

    private const string MACHINE_ID = "USB\\VID_0D20&PID_0100";
    private const string MACHINE_ID_REMOVE1_VISTA = "USB\\VID_0D20&PID_0100&REV_0100";

    private DispatcherTimer _timer;

    public CheckUSB(Ixmetor_Setup setUp,int langID)
    {
        mSetUp = setUp;
        mLangID = langID;
        InitializeComponent();
        IsCancel = true;
        mTimerCount = 0;
        SetupTimer();
        Title = mSetUp.TITLE[mLangID];

        MsgLabel.Content = Constants.GetMsgStr(mSetUp.MSG1[mLangID]);
    }

    private void OnCanceClick(object sender, EventArgs e)
    {
        _timer.Stop();
        Thread.Sleep(200);
        IsCancel = true;
        Close();
    }

    private void MyTimerMethod( object sender, EventArgs e)
    {
        mTimerCount++;
        // The counter wraps so the bar cycles; for example, with Maximum 10, ticks show 1 through
        // 9, and the tenth tick resets the value to Minimum.
        if (mTimerCount >= (int)CountProgress.Maximum)
        {
            mTimerCount = (int)CountProgress.Minimum;
        }

        CountProgress.Value =     mTimerCount;

        if (CheckUSBDriver())
        {
            _timer.Stop();
            MsgLabel.Content = mSetUp.MSG2[mLangID];
            // Pumping the dispatcher lets the new label text render before the blocking two-second
            // sleep freezes the UI thread.
            DoEvents();
            Thread.Sleep(2000);
            IsCancel = false;
            Close();
        }
    }

    private void DoEvents()
    {
        // WPFでDoEvents相当の処理をするには
        DispatcherFrame frame = new DispatcherFrame();
        DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrames);// コールバック
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);// ディスパッチャーで登録
        Dispatcher.PushFrame(frame);// ディスパッチャーで実行
    }

    // ディスパッチャーから呼ばれるコールバック
    // objはDispatcherFrame
    private object ExitFrames(object obj)
    {
        ((DispatcherFrame)obj).Continue = false;// フレームを抜ける
        return null;
    }

    private bool CheckUSBDriver()
    {
        return MainWindow.deviceIDCheck(MACHINE_ID);
    }

    private void SetupTimer()
    {
	    _timer = new DispatcherTimer();
	    _timer.Interval = new TimeSpan( 0, 0, 1 );
	    _timer.Tick += new EventHandler( MyTimerMethod );
        _timer.Start();
	    // Stopping the timer on Closing covers the title-bar close too, so no tick can fire on a
	    // closed window.
	    Closing += new System.ComponentModel.CancelEventHandler(StopTimer);
    }

    private void StopTimer(object sender, System.ComponentModel.CancelEventArgs e)
    {
	    _timer.Stop();
    }
}
}
