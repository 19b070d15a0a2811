/*
 * Holds the section delimiter, the version of the file being read, process-wide model and display
 * switches and the selected pod. Helpers parse text to double and turn values stored at ten times
 * their size into display text.
 */
namespace DS10
{
    public static class DS10Constants
    {
        public const char DELIMITER = ',';

        //読み込み中のファイルのバージョン。100未満は旧形式
        public static int FILE_VER = 110;

        public static bool mPodThirty = false;
        public static bool mDecimalPoint = false;
        public static int mPodNoIndex = 0;

        //30pod機種かどうか
        public static bool IsPodThirty()
        {
            return mPodThirty;
        }

        //温度を小数点1桁で表示するかどうか
        public static bool IsDecimalPoint()
        {
            return mDecimalPoint;
        }

        //選択中のポッドのインデックス
        public static int GetPodNo_Index()
        {
            return mPodNoIndex;
        }

        public static double getStringToDouble(string str)
        {
            double val;
            // Null, empty or unparseable text gives 0; parsing follows the current culture.
            return double.TryParse(str, out val) ? val : 0;
        }

        //10倍値で格納された値を判定用の表示単位に変換
        public static string ChangeJudgeValueXYAxis(string value)
        {
            // Example: "120" becomes "12.0", and text that does not parse gives "0.0".
            return string.Format("{0:f1}", getStringToDouble(value) / 10.0);
        }

        public static string ChangeJudgeValueXYSpeedAxis(string value)
        {
            return ChangeJudgeValueXYAxis(value);
        }
    }
}
