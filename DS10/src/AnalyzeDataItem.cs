/*
 * Stores analysis values as strings in a fixed 30-row by 7-column grid, one row per pod and one
 * column per item, and formats them for display. ReadAnalyzeData_DS10S fills the grid: the parsed
 * line goes into row 0 and every other row is set to "0". Getters read the row chosen by
 * DS10Constants.GetPodNo_Index. Table access, file save and load, and range judgement are passed
 * to an owned AnalyzeFileIO; the DS10M accessors give it that index plus one. IsJudgementOkAll
 * checks one pod's seven values in item order and stops at the first failure.
 */
using System;
using System.Text;
using System.Collections;

namespace DS10
{
    public class AnalyzeDataItem
    {
        /// <summary>
        /// Appends the analyze, reflow, oven and DS10M sections to the caller's buffer in that
        /// order, then a "[FileIO Version]" header followed by the number 110 on its own line; it
        /// reports true whatever the writers did.
        /// </summary>
        public bool SaveFile_DS10S(StringBuilder sb)
        {
            mAnalyzeFileIO.saveAnalyzeTblToFile_DS10S(sb);
            mAnalyzeFileIO.saveReflowTblToFile_DS10S(sb);
            mAnalyzeFileIO.saveOvenTblToFile_DS10S(sb);
            mAnalyzeFileIO.saveDS10M_AnaluzeData_DS10S(sb);

            sb.AppendLine("[FileIO Version]");
            sb.AppendLine(110.ToString());

            return true;

        }

        /// <summary>
        /// Column positions in each mItem row; SIZE equals LIST_ITEM_NO, the seven item columns 0
        /// to 6.
        /// </summary>
        public enum ITEM_NO
        {
            PREHEAT_TEMP = 0,
            DIP_TIME = 1,
            DISP_TEMP = 2,
            X_SPEED = 3,
            Y_SPEED = 4,
            X_SOLDER_LENGTH = 5,
            Y_SOLDER_LENGTH = 6,
            SIZE = 7
        };

        public const int LIST_ITEM_NO = 7;
        public const int POD_NO_OLD = 5;
        /// <summary>
        /// The grid always has this many rows, even when GetPodNum reports 5, so reads and writes
        /// for up to 30 pods stay within the array bounds in either mode.
        /// </summary>
        private const int POD_NO = 30;

        /// <summary>
        /// 30pod対応によるPOD概念の整理。0がオーブン値。1以上がPOD値
        /// </summary>
        public static int GetPodNum()
        {
            // Chooses 30 or 5 pods from a global setting, so the result can change if that setting
            // changes at run time.
            if (DS10Constants.IsPodThirty())
            {
                return POD_NO;
            }
            else
            {
                return POD_NO_OLD;
            }
        }

        private string mSamplingTime;
        /// <summary>
        /// Indexed [pod row, item column]; entries stay null until setItem stores them, and IsData
        /// and getItemWithFformat2 test for that null.
        /// </summary>
        private string[,] mItem;
        private AnalyzeFileIO mAnalyzeFileIO;

        public AnalyzeDataItem()
        {
            mSamplingTime = string.Empty;
            mItem = new string[POD_NO, LIST_ITEM_NO];
            mAnalyzeFileIO = new AnalyzeFileIO();
        }

        /// <summary>
        /// Copies the sampling time but only the grid row of the currently selected pod; the other
        /// rows of this instance keep their values.
        /// </summary>
        public void Copy(AnalyzeDataItem item)
        {
            int pod_no = DS10Constants.GetPodNo_Index();
            mSamplingTime = item.mSamplingTime;
            for (int i = 0; i < LIST_ITEM_NO; ++i)
            {
                mItem[pod_no, i] = item.mItem[pod_no, i];
            }
        }

        /// <summary>
        /// Plain stored value; nothing in this class sets it from parsed data, and Copy is the only
        /// other place it is carried over.
        /// </summary>
        public string SamplingTime
        {
            get { return mSamplingTime; }
            set { mSamplingTime = value; }
        }

        /// <summary>
        /// Checks only row 0, column 0, which ReadAnalyzeData_DS10S fills first; an empty string
        /// still counts as data, and rows 1 and above are not checked.
        /// </summary>
        public bool IsData()
        {
            if (null == mItem[0, 0])
            {
                return false;
            }

            return true;
        }

        //ポッド分けしたデータの格納
        public void setItem(int pod_no, string[] strArray)
        {
            // Reads strArray[0] to strArray[6], so the array needs at least seven elements or it
            // throws IndexOutOfRangeException; extra elements are ignored, and the grid holds the
            // strings themselves, not the array.
            for (int i = 0; i < LIST_ITEM_NO; ++i)
            {
                mItem[pod_no, i] = strArray[i];
            }
        }

        //指定ポッドのアナライズデータの取得
        public string getItem(int index)
        {
            // index must be 0 to 6 (an ITEM_NO value); it returns the raw stored text, which may
            // be null.
            int pod_no = DS10Constants.GetPodNo_Index();
            return mItem[pod_no, index];
        }
        public string getItemWithFformat(int index)
        {
            return getItemWithFformat2(index);
        }

        /// <summary>
        /// A null entry gives an empty string. Dip time, X/Y speed and X/Y solder length are stored
        /// as ten times their value and shown divided by 10 with one decimal, so "125" becomes
        /// "12.5". Preheat and dip temperature are shown as stored, with one decimal or none
        /// depending on IsDecimalPoint, so 245.6 becomes "245.6" or "246".
        /// </summary>
        public string getItemWithFformat2(int index)
        {
            int pod_no = DS10Constants.GetPodNo_Index();
            if (null == mItem[pod_no, index])
            {
                return string.Empty;
            }
            string str = string.Empty;
            double val = 0;
            if ((int)ITEM_NO.DIP_TIME == index)
            {
                val = DS10Constants.getStringToDouble(mItem[pod_no, index]);
                str = string.Format("{0:f1}", val / 10.0);
            }
            else if (((int)ITEM_NO.X_SPEED == index) || ((int)ITEM_NO.Y_SPEED == index))
            {
                val = DS10Constants.getStringToDouble(mItem[pod_no, index]);
                str = string.Format("{0:f1}", val / 10.0);
            }
            else if (((int)ITEM_NO.X_SOLDER_LENGTH == index) || ((int)ITEM_NO.Y_SOLDER_LENGTH == index))
            {
                val = DS10Constants.getStringToDouble(mItem[pod_no, index]);
                str = string.Format("{0:f1}", val / 10.0);
            }
            else
            {
                val = DS10Constants.getStringToDouble(mItem[pod_no, index]);

                if (DS10Constants.IsDecimalPoint())
                {
                    str = string.Format("{0:F1}", val);
                }
                else
                {
                    str = string.Format("{0:F0}", val);
                }
            }

            return str;
        }

        /// <summary>
        /// An empty line gives false and leaves the grid untouched. At least seven delimited fields
        /// are needed, because setItem reads seven.
        /// </summary>
        public bool ReadAnalyzeData_DS10S(string strLine)
        {
            if (strLine.Length < 1)
            {
                return false;
            }

            string[] strArray = strLine.Split(DS10Constants.DELIMITER);

            // Multiplies dip time by 10 so it matches the tenths convention that
            // getItemWithFformat2 divides back out: "3.5" is stored as "35", and an empty field is
            // stored as "0".
            if (2 < strArray.Length)
            {
                double dipTime = 0;
                string strDipTime = strArray[JUDGE_DIP_TIME_INDEX];
                if (0 < strDipTime.Length)
                {
                    dipTime = DS10Constants.getStringToDouble(strDipTime);
                }
                strArray[JUDGE_DIP_TIME_INDEX] = string.Format("{0}", dipTime * 10);

            }

            setItem(0, strArray);
            // Reusing the same array is safe here because row 0 already holds the parsed strings,
            // and writing "0" into the array does not change them.
            for (int i = 0; i < LIST_ITEM_NO; ++i)
            {
                strArray[i] = "0";
            }

            // Fills rows 1 to 29, bounded by POD_NO rather than GetPodNum, so every row except row
            // 0 reads as zero after a parse.
            for (int pod_no = 1; pod_no < POD_NO; ++pod_no)
            {
                setItem(pod_no, strArray);
            }

            return true;

        }

        public void Read()
        {
            mAnalyzeFileIO.Read();
        }

        public void Write()
        {
            mAnalyzeFileIO.SaveDB();
        }

        /// <summary>
        /// Runs all four writes in order, but only the last write's result is returned; failures in
        /// the first three are not reported.
        /// </summary>
        public bool SaveFile(string fileName)
        {
            mAnalyzeFileIO.saveAnalyzeTblToFile(fileName);
            mAnalyzeFileIO.saveReflowTblToFile(fileName);
            mAnalyzeFileIO.saveOvenTblToFile(fileName);
            return mAnalyzeFileIO.saveDS10M_AnaluzeData(fileName);
        }

        /// <summary>
        /// Older files (FILE_VER below 100) read the DS10M analyze table first, and newer ones read
        /// the measurement analyze data last. Oven and reflow tables are read in both cases. bRet
        /// is overwritten by each read, so only the last read's result is returned.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            bool bRet = false;

            if (DS10Constants.FILE_VER < 100)
            {
                bRet = mAnalyzeFileIO.readAnalyzeTblToFile_DS10M(fileName);
            }
            bRet = mAnalyzeFileIO.readOvenTblToFile(fileName);
            bRet = mAnalyzeFileIO.readReflowTblToFile(fileName);

            if (100 <= DS10Constants.FILE_VER)
            {
                bRet = mAnalyzeFileIO.ReadMeasureAnalyzeData(fileName);
            }

            return bRet;
        }

        /// <summary>
        /// Each getter in this group fills the caller's ArrayList from the analyze settings table
        /// through AnalyzeFileIO.
        /// </summary>
        public void GetValue(ArrayList arrayList)
        {
            mAnalyzeFileIO.getValueFromAnalyzeSetTbl(arrayList);
        }
        public void GetRange(ArrayList arrayList)
        {
            mAnalyzeFileIO.getRangeFromAnalyzeSetTbl(arrayList);
        }
        public void GetJudgementRange(ArrayList arrayList)
        {
            mAnalyzeFileIO.getJudgementRangeFromAnalyzeSetTbl(arrayList);
        }
        public void GetRangeType(ArrayList arrayList)
        {
            mAnalyzeFileIO.getRangeTypeFormAnalyzeSetTbl(arrayList);
        }
        public void GetUnit(ArrayList arrayList)
        {
            mAnalyzeFileIO.getUnitFormAnalyzeSetTbl(arrayList);
        }
        public void GetTitle(ArrayList arrayList)
        {
            mAnalyzeFileIO.getTitleFormAnalyzeSetTbl(arrayList);
        }
        /// <summary>
        /// Writes by position in the analyze settings table, with no pod number.
        /// </summary>
        public void SetValue(int index, string data)
        {
            mAnalyzeFileIO.setValueFormAnalyzeSetTbl_WhereIndex(index, data);
        }
        public void SetRange(int index, string data)
        {
            mAnalyzeFileIO.setRangeFormAnalyzeSetTbl_WhereIndex(index, data);
        }
        public void SetRangeType(int index, string data)
        {
            mAnalyzeFileIO.setRangeTypeFormAnalyzeSetTbl_WhereIndex(index, data);
        }
        public void GetValue_DS10M(ArrayList arrayList)
        {
            // Turns the zero-based selected-pod index into the one-based pod number used by the
            // DS10M table calls; index 0 becomes pod 1. The DS10M accessors below use the same
            // conversion.
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.getValueFromAnalyzeSetTbl_DS10M(pod_no, arrayList);
        }
        public void GetRange_DS10M(ArrayList arrayList)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.getRangeFromAnalyzeSetTbl_DS10M(pod_no, arrayList);
        }
        public void GetRangeType_DS10M(ArrayList arrayList)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.getRangeTypeFromAnalyzeSetTbl_DS10M(pod_no, arrayList);
        }
        public void GetRangeTypeNo_DS10M(ArrayList arrayList)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.getRangeTypeNoFromAnalyzeSetTbl_DS10M(pod_no, arrayList);
        }
        public void GetJudgementRange_DS10M(ArrayList arrayList)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.getJudgementRangeFromAnalyzeSetTbl_DS10M(pod_no, arrayList);
        }
        public void SetValue_DS10M(int index, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setValueFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(pod_no, index, data);
        }
        public void SetRange_DS10M(int index, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setRangeFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(pod_no, index, data);
        }
        public void SetRangeType_DS10M(int index, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setRangeTypeFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(pod_no, index, data);
        }
        /// <summary>
        /// The Change variants find the row by ID, while the Set variants above find it by index
        /// within the selected pod.
        /// </summary>
        public void ChangeValue_DS10M_(int ID, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setValueFormAnalyzeSetTbl_DS10M_WherePodNoandID(pod_no, ID, data);
        }
        public void ChangeRange_DS10M(int ID, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setRangeFormAnalyzeSetTbl_DS10M_WherePodNoandID(pod_no, ID, data);
        }
        public void ChangeRangeType_DS10M(int ID, string data)
        {
            int pod_no = DS10Constants.GetPodNo_Index() + 1;
            mAnalyzeFileIO.setRangeTypeFormAnalyzeSetTbl_DS10M_WherePodNoandID(pod_no, ID, data);
        }

        //以下、DS11S判定用
        public const int JUDGE_PREHEAT_INDEX = (int)ITEM_NO.PREHEAT_TEMP;
        /// <summary>
        /// Aliases of the ITEM_NO positions used for judgement; ReadAnalyzeData_DS10S uses the
        /// dip-time alias to find the field it scales.
        /// </summary>
        public const int JUDGE_DIP_TIME_INDEX = (int)ITEM_NO.DIP_TIME;
        public const int JUDGE_DIP_TEMP_INDEX = (int)ITEM_NO.DISP_TEMP;
        public const int JUDGE_X_SPEED_INDEX = (int)ITEM_NO.X_SPEED;
        public const int JUDGE_Y_SPEED_INDEX = (int)ITEM_NO.Y_SPEED;
        public const int JUDGE_X_SOLDER_LENGTH = (int)ITEM_NO.X_SOLDER_LENGTH;
        public const int JUDGE_Y_SOLDER_LENGTH = (int)ITEM_NO.Y_SOLDER_LENGTH;

        /// <summary>
        /// pod_no is passed through unchanged; IsJudgementOkAll calls this with the one-based
        /// number it was given.
        /// </summary>
        public bool IsJudgement(int pod_no, int index, string value)
        {
            return mAnalyzeFileIO.IsJudgement(pod_no, index, value);
        }
        public bool IsJudgeDisplay(int pod_no, int index)
        {
            return mAnalyzeFileIO.IsJudgeDisplay(pod_no, index);
        }
        public string GetDate()
        {
            return mAnalyzeFileIO.getDateFromReflowSetTbl();
        }
        public void SetDate(string date)
        {
            mAnalyzeFileIO.setDateFormReflowSetTbl(date);
        }
        public string GetName()
        {
            return mAnalyzeFileIO.getNameFromReflowSetTbl();
        }
        public string GetMachineName()
        {
            return mAnalyzeFileIO.getMachineNameFromReflowSetTbl();
        }
        public string GetConvSpeed()
        {
            return mAnalyzeFileIO.getConvSpeedFromReflowSetTbl();
        }
        public string GetO2Conc()
        {
            return mAnalyzeFileIO.getO2ConcFromReflowSetTbl();
        }
        public string GetPreheatNumber()
        {
            return mAnalyzeFileIO.getPreheatNumberFromReflowSetTbl();
        }
        /// <summary>
        /// Sets the six reflow fields one after another through separate calls.
        /// </summary>
        public void SetReflowData(string date, string measurer, string machineName, string convSpeed, string O2Conc, string PreheatNum)
        {
            mAnalyzeFileIO.setDateFormReflowSetTbl(date);
            mAnalyzeFileIO.setNameFormReflowSetTbl(measurer);
            mAnalyzeFileIO.setMachineNameFormReflowSetTbl(machineName);
            mAnalyzeFileIO.setConvSpeedFormReflowSetTbl(convSpeed);
            mAnalyzeFileIO.setO2ConcFormReflowSetTbl(O2Conc);
            mAnalyzeFileIO.setPreheatNumberFormReflowSetTbl(PreheatNum);
        }
        public void GetTemp(ArrayList arrayList)
        {
            mAnalyzeFileIO.getTempFromOvenSetTbl(arrayList);
        }
        public void GetLength(ArrayList arrayList)
        {
            mAnalyzeFileIO.getLengthFromOvenSetTbl(arrayList);
        }
        /// <summary>
        /// Zone numbers start at 1 and table indices at 0, so zone 1 writes index 0.
        /// </summary>
        public void SetTemp(int zoneNum, string data)
        {
            int index = zoneNum - 1;
            mAnalyzeFileIO.setTempFormOvenSetTbl_WhereIndex(index, data);
        }
        public void SetLength(int zoneNum, string data)
        {
            int index = zoneNum - 1;
            mAnalyzeFileIO.setLengthFormOvenSetTbl_WhereIndex(index, data);
        }
        public int GetFullLength(int PreheatNum)
        {
            return mAnalyzeFileIO.getFullLengthFromOvenTbl(PreheatNum);
        }

        /// <summary>
        /// pod_no is one-based here, so pod 1 reads grid row 0. nos lists the items in column
        /// order, so nos[i] equals i and the same i selects both the item and the grid column.
        /// </summary>
        public bool IsJudgementOkAll(int pod_no)
        {
            int pod_index = pod_no - 1;
            int[] nos = new int[] { (int)ITEM_NO.PREHEAT_TEMP, (int)ITEM_NO.DIP_TIME, (int)ITEM_NO.DISP_TEMP, (int)ITEM_NO.X_SPEED, (int)ITEM_NO.Y_SPEED, (int)ITEM_NO.X_SOLDER_LENGTH, (int)ITEM_NO.Y_SOLDER_LENGTH };
            bool bRet = true;

            for (int i = 0; i < nos.Length; i++)
            {
                // Preheat and dip temperature are judged on the raw stored text, while dip time,
                // the only other item in this branch, is converted with ChangeJudgeValueXYAxis
                // first.
                if (0 <= nos[i] && nos[i] < (int)ITEM_NO.X_SPEED)//ITEM_NO.PREHEAT_TEMP,DIP_TIME,DISP_TEMP
                {
                    if ((int)ITEM_NO.DIP_TIME == nos[i])
                    {
                        bRet = IsJudgement(pod_no, nos[i], DS10Constants.ChangeJudgeValueXYAxis(mItem[pod_index, i]));
                    }
                    else
                    {
                        bRet = IsJudgement(pod_no, nos[i], mItem[pod_index, i]);
                    }
                }
                else if ((int)ITEM_NO.X_SPEED <= nos[i] && nos[i] < (int)ITEM_NO.X_SOLDER_LENGTH)
                {
                    // X and Y speed are converted with the speed-specific helper; the solder
                    // lengths in the final branch use the same conversion as dip time.
                    bRet = IsJudgement(pod_no, nos[i], DS10Constants.ChangeJudgeValueXYSpeedAxis(mItem[pod_index, i]));
                }
                else
                {
                    bRet = IsJudgement(pod_no, nos[i], DS10Constants.ChangeJudgeValueXYAxis(mItem[pod_index, i]));
                }

                // Stops at the first failing item and returns false; the result is true only when
                // all seven items pass.
                if (false == bRet)
                {
                    break;
                }
            }

            return bRet;
        }
    }
}
