/*
 * Keeps judgement, reflow and oven settings in one DataSet of four tables. The DataSet is saved as
 * an XML database beside the application, and its tables are read and written as text sections of
 * a measurement file. The constructor builds the schema and default rows, Read replaces them with
 * the database contents when that file exists, and SaveDB writes them back. Judgement settings
 * have one row per item, and the per-pod table has one row per pod and item. GetJudgeLimit turns a
 * row's Value, Range and RangeType into inclusive bounds, which both IsJudgement and the range
 * lists use.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

namespace DS10
{
    //判定・リフロー・オーブン設定のデータベース(XMLファイル)と、測定ファイルの設定セクションの読み書き
    public class AnalyzeFileIO
    {
        private const string DB_FILE_NAME = "AnalyzeSet.xml";
        private const string ANALYZE_TBL = "AnalyzeSetTbl";
        private const string ANALYZE_TBL_DS10M = "AnalyzeSetTbl_DS10M";
        private const string REFLOW_TBL = "ReflowSetTbl";
        private const string OVEN_TBL = "OvenSetTbl";
        /// <summary>
        /// The per-pod table gets rows for pods 1 to 30 in the constructor, whatever pod count the
        /// current model uses.
        /// </summary>
        private const int POD_NO = 30;

        /// <summary>
        /// Read by item number in the constructor for each item below LIST_ITEM_NO, so both arrays
        /// need at least that many entries.
        /// </summary>
        private static readonly string[] TITLES = { "Preheat temp", "Dip time", "Dip temp", "X speed", "Y speed", "X solder length", "Y solder length" };
        private static readonly string[] UNITS = { "℃", "s", "℃", "mm/s", "mm/s", "mm", "mm" };

        /// <summary>
        /// Read, SaveDB and the file-section methods are the only members that touch disk; all
        /// other members work on this in-memory set.
        /// </summary>
        private DataSet mDataSet;

        public AnalyzeFileIO()
        {
            mDataSet = new DataSet("AnalyzeDB");
            // Both judgement tables start with empty Value and Range and RangeType "0", which
            // GetJudgeLimit treats as unset, so a fresh object passes every measurement.
            DataTable analyzeTbl = addTable(ANALYZE_TBL, "Index", "Title", "Unit", "Value", "Range", "RangeType");
            DataTable analyzeTbl_DS10M = addTable(ANALYZE_TBL_DS10M, "PodNo", "ID", "Index", "Value", "Range", "RangeType");
            // The reflow table holds a single row built from column defaults, and getReflow and
            // setReflow always address Rows[0].
            addTable(REFLOW_TBL, "Date", "Name", "MachineName", "ConvSpeed", "O2Conc", "PreheatNumber").Rows.Add();
            // The oven table starts empty; setOven adds a row the first time an index is written.
            addTable(OVEN_TBL, "Index", "Temp", "Length");

            for (int i = 0; i < AnalyzeDataItem.LIST_ITEM_NO; ++i)
            {
                analyzeTbl.Rows.Add(i, TITLES[i], UNITS[i], "", "", "0");
                // Rows are added item by item with pods 1 to 30 each, and ID and Index both start
                // as the item number; per-pod reads sort by Index, so this insertion order does
                // not reach callers.
                for (int pod_no = 1; pod_no <= POD_NO; ++pod_no)
                {
                    analyzeTbl_DS10M.Rows.Add(pod_no, i, i, "", "", "0");
                }
            }
        }

        /// <summary>
        /// Index, PodNo and ID become int columns defaulting to 0 and every other column a string
        /// defaulting to empty, so Rows.Add() with no values gives a row of defaults.
        /// </summary>
        private DataTable addTable(string tableName, params string[] columns)
        {
            DataTable table = mDataSet.Tables.Add(tableName);
            foreach (string column in columns)
            {
                bool bNumber = ("Index" == column || "PodNo" == column || "ID" == column);
                table.Columns.Add(column, bNumber ? typeof(int) : typeof(string)).DefaultValue = bNumber ? (object)0 : "";
            }
            return table;
        }

        /// <summary>
        /// The database sits in the application's base directory, not the working directory, so
        /// every instance in the process shares one file.
        /// </summary>
        private static string GetDBPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DB_FILE_NAME);
        }

        public void Read()
        {
            // With no database file, the defaults built by the constructor stay in place.
            if (File.Exists(GetDBPath()))
            {
                // Clear empties every table first, so afterwards all rows, including the single
                // reflow row, come only from the file; IgnoreSchema keeps the constructor's
                // columns and discards file data that does not fit them.
                mDataSet.Clear();
                mDataSet.ReadXml(GetDBPath(), XmlReadMode.IgnoreSchema);
            }
        }

        public void SaveDB()
        {
            // The schema is written into the file as well, but Read ignores it and relies on the
            // constructor's schema.
            mDataSet.WriteXml(GetDBPath(), XmlWriteMode.WriteSchema);
        }

        //------ テーブル共通処理 ------
        private void getColumn(string tableName, string filter, string column, ArrayList arrayList)
        {
            // An empty filter selects every row. Results are sorted by Index and appended to the
            // caller's list without clearing it, so a reused list keeps its old entries in front.
            foreach (DataRow row in mDataSet.Tables[tableName].Select(filter, "Index ASC"))
            {
                arrayList.Add(row[column].ToString());
            }
        }

        private void setColumn(string tableName, string filter, string column, string data)
        {
            // Every matching row is changed; when none match, nothing is written and no row is
            // added, unlike setOven.
            foreach (DataRow row in mDataSet.Tables[tableName].Select(filter))
            {
                row[column] = data;
            }
        }

        private static string WherePodNo(int pod_no, string key, int no)
        {
            // Example: pod 3, key "Index" and number 2 give "PodNo = 3 AND Index = 2"; key has to
            // be a column of the per-pod table.
            return string.Format("PodNo = {0} AND {1} = {2}", pod_no, key, no);
        }

        private DataRow GetRow_DS10M(int pod_no, int index)
        {
            DataRow[] rows = mDataSet.Tables[ANALYZE_TBL_DS10M].Select(WherePodNo(pod_no, "Index", index));
            // Only the first match is used; null means no row for that pod and index, which
            // GetJudgeLimit reports as no limit.
            return (0 < rows.Length) ? rows[0] : null;
        }

        //RangeType "0":Value±Range "1":Value～Value+Range "2":Value-Range～Value
        private static bool GetJudgeLimit(DataRow row, out double lower, out double upper)
        {
            // Both bounds stay zero whenever false is returned, so callers check the result before
            // using them.
            lower = 0;
            upper = 0;
            // An item counts as judged only when both Value and Range are non-empty.
            if (null == row || row["Value"].ToString().Length < 1 || row["Range"].ToString().Length < 1)
            {
                return false;
            }
            // Text that does not parse becomes 0 instead of failing, so a typo in Value or Range
            // gives limits around zero.
            double val = DS10Constants.getStringToDouble(row["Value"].ToString());
            double range = DS10Constants.getStringToDouble(row["Range"].ToString());
            string rangeType = row["RangeType"].ToString();
            // Example with Value 180 and Range 10: type "0" gives 170 to 190, type "1" gives 180
            // to 190 and type "2" gives 170 to 180; any other RangeType string acts like "0".
            lower = ("1" == rangeType) ? val : val - range;
            upper = ("2" == rangeType) ? val : val + range;
            return true;
        }

        private void getJudgementRange(string tableName, string filter, ArrayList arrayList)
        {
            foreach (DataRow row in mDataSet.Tables[tableName].Select(filter, "Index ASC"))
            {
                double lower, upper;
                // Each row adds either "lower～upper", such as "245～255" for Value 250 and Range 5,
                // or an empty string when unset, so the list keeps one entry per row in Index
                // order.
                arrayList.Add(GetJudgeLimit(row, out lower, out upper) ? string.Format("{0}～{1}", lower, upper) : "");
            }
        }

        //------ DS10S判定設定 ------
        public void getValueFromAnalyzeSetTbl(ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL, "", "Value", arrayList);
        }
        public void getRangeFromAnalyzeSetTbl(ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL, "", "Range", arrayList);
        }
        public void getJudgementRangeFromAnalyzeSetTbl(ArrayList arrayList)
        {
            getJudgementRange(ANALYZE_TBL, "", arrayList);
        }
        public void getRangeTypeFormAnalyzeSetTbl(ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL, "", "RangeType", arrayList);
        }
        public void getUnitFormAnalyzeSetTbl(ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL, "", "Unit", arrayList);
        }
        public void getTitleFormAnalyzeSetTbl(ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL, "", "Title", arrayList);
        }
        public void setValueFormAnalyzeSetTbl_WhereIndex(int index, string data)
        {
            // An index with no row is ignored without error.
            setColumn(ANALYZE_TBL, "Index = " + index, "Value", data);
        }
        public void setRangeFormAnalyzeSetTbl_WhereIndex(int index, string data)
        {
            setColumn(ANALYZE_TBL, "Index = " + index, "Range", data);
        }
        public void setRangeTypeFormAnalyzeSetTbl_WhereIndex(int index, string data)
        {
            setColumn(ANALYZE_TBL, "Index = " + index, "RangeType", data);
        }

        //------ DS10M判定設定(ポッド毎) ------
        public void getValueFromAnalyzeSetTbl_DS10M(int pod_no, ArrayList arrayList)
        {
            // Filtering on PodNo alone returns that pod's item rows sorted by Index; a pod number
            // outside 1 to 30 gives an empty list.
            getColumn(ANALYZE_TBL_DS10M, "PodNo = " + pod_no, "Value", arrayList);
        }
        public void getRangeFromAnalyzeSetTbl_DS10M(int pod_no, ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL_DS10M, "PodNo = " + pod_no, "Range", arrayList);
        }
        public void getRangeTypeFromAnalyzeSetTbl_DS10M(int pod_no, ArrayList arrayList)
        {
            getColumn(ANALYZE_TBL_DS10M, "PodNo = " + pod_no, "RangeType", arrayList);
        }
        public void getRangeTypeNoFromAnalyzeSetTbl_DS10M(int pod_no, ArrayList arrayList)
        {
            ArrayList rangeTypes = new ArrayList();
            getRangeTypeFromAnalyzeSetTbl_DS10M(pod_no, rangeTypes);
            foreach (string rangeType in rangeTypes)
            {
                // Each stored string is parsed and truncated to int, so "2" gives 2 and blank or
                // non-numeric text gives 0.
                arrayList.Add((int)DS10Constants.getStringToDouble(rangeType));
            }
        }
        public void getJudgementRangeFromAnalyzeSetTbl_DS10M(int pod_no, ArrayList arrayList)
        {
            getJudgementRange(ANALYZE_TBL_DS10M, "PodNo = " + pod_no, arrayList);
        }
        public void setValueFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(int pod_no, int index, string data)
        {
            // These setters match rows by Index, while the WherePodNoandID setters below match by
            // ID; both reach the same row only while ID still equals Index, as the constructor
            // sets them.
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "Index", index), "Value", data);
        }
        public void setRangeFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(int pod_no, int index, string data)
        {
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "Index", index), "Range", data);
        }
        public void setRangeTypeFormAnalyzeSetTbl_DS10M_WherePodNoandIndex(int pod_no, int index, string data)
        {
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "Index", index), "RangeType", data);
        }
        public void setValueFormAnalyzeSetTbl_DS10M_WherePodNoandID(int pod_no, int ID, string data)
        {
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "ID", ID), "Value", data);
        }
        public void setRangeFormAnalyzeSetTbl_DS10M_WherePodNoandID(int pod_no, int ID, string data)
        {
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "ID", ID), "Range", data);
        }
        public void setRangeTypeFormAnalyzeSetTbl_DS10M_WherePodNoandID(int pod_no, int ID, string data)
        {
            setColumn(ANALYZE_TBL_DS10M, WherePodNo(pod_no, "ID", ID), "RangeType", data);
        }

        public bool IsJudgeDisplay(int pod_no, int index)
        {
            double lower, upper;
            // True exactly when the row has both a Value and a Range, whatever their contents.
            return GetJudgeLimit(GetRow_DS10M(pod_no, index), out lower, out upper);
        }

        public bool IsJudgement(int pod_no, int index, string value)
        {
            double lower, upper;
            if (!GetJudgeLimit(GetRow_DS10M(pod_no, index), out lower, out upper))
            {
                // An item with no usable limit passes, so an unset item never fails a judgement.
                return true;
            }
            double val = DS10Constants.getStringToDouble(value);
            // Both bounds are inclusive: with 180±10, values 170 and 190 pass and 169 fails;
            // unparseable text is judged as 0.
            return (lower <= val && val <= upper);
        }

        //------ リフロー設定 ------
        private string getReflow(string column)
        {
            // Reads the one reflow row; a value never set comes back as an empty string because of
            // the column default.
            return mDataSet.Tables[REFLOW_TBL].Rows[0][column].ToString();
        }
        private void setReflow(string column, string data)
        {
            // Setters overwrite that same row, so there is only ever one reflow record.
            mDataSet.Tables[REFLOW_TBL].Rows[0][column] = data;
        }
        public string getDateFromReflowSetTbl()
        {
            return getReflow("Date");
        }
        public void setDateFormReflowSetTbl(string date)
        {
            setReflow("Date", date);
        }
        public string getNameFromReflowSetTbl()
        {
            return getReflow("Name");
        }
        public void setNameFormReflowSetTbl(string name)
        {
            setReflow("Name", name);
        }
        public string getMachineNameFromReflowSetTbl()
        {
            return getReflow("MachineName");
        }
        public void setMachineNameFormReflowSetTbl(string machineName)
        {
            setReflow("MachineName", machineName);
        }
        public string getConvSpeedFromReflowSetTbl()
        {
            return getReflow("ConvSpeed");
        }
        public void setConvSpeedFormReflowSetTbl(string convSpeed)
        {
            setReflow("ConvSpeed", convSpeed);
        }
        public string getO2ConcFromReflowSetTbl()
        {
            return getReflow("O2Conc");
        }
        public void setO2ConcFormReflowSetTbl(string O2Conc)
        {
            setReflow("O2Conc", O2Conc);
        }
        public string getPreheatNumberFromReflowSetTbl()
        {
            return getReflow("PreheatNumber");
        }
        public void setPreheatNumberFormReflowSetTbl(string PreheatNum)
        {
            setReflow("PreheatNumber", PreheatNum);
        }

        //------ オーブン設定(ゾーン毎) ------
        public void getTempFromOvenSetTbl(ArrayList arrayList)
        {
            getColumn(OVEN_TBL, "", "Temp", arrayList);
        }
        public void getLengthFromOvenSetTbl(ArrayList arrayList)
        {
            getColumn(OVEN_TBL, "", "Length", arrayList);
        }
        private void setOven(int index, string column, string data)
        {
            DataTable table = mDataSet.Tables[OVEN_TBL];
            DataRow[] rows = table.Select("Index = " + index);
            // Finds the row for the index or appends one whose first column, Index, is set and
            // whose other columns keep their defaults, so writing Temp alone leaves Length blank.
            DataRow row = (0 < rows.Length) ? rows[0] : table.Rows.Add(index);
            row[column] = data;
        }
        public void setTempFormOvenSetTbl_WhereIndex(int index, string data)
        {
            setOven(index, "Temp", data);
        }
        public void setLengthFormOvenSetTbl_WhereIndex(int index, string data)
        {
            setOven(index, "Length", data);
        }
        public int getFullLengthFromOvenTbl(int PreheatNum)
        {
            double length = 0;
            // Adds up Length for every zone whose Index is below PreheatNum: with lengths 300, 250
            // and 400 at indexes 0, 1 and 2 and PreheatNum 2, the sum is 300 + 250 = 550.
            foreach (DataRow row in mDataSet.Tables[OVEN_TBL].Select("Index < " + PreheatNum))
            {
                // Blank or non-numeric lengths add 0.
                length += DS10Constants.getStringToDouble(row["Length"].ToString());
            }
            // The total is truncated, so 550.9 becomes 550.
            return (int)length;
        }

        //------ 測定ファイルのセクション ------
        //"[テーブル名]"の行に続けて、1行1レコードをDELIMITER区切りで書く
        private void saveTable(StringBuilder sb, string tableName)
        {
            sb.AppendLine("[" + tableName + "]");
            foreach (DataRow row in mDataSet.Tables[tableName].Rows)
            {
                // Fields follow column order, which readTable relies on because it assigns by
                // position; a field that contains the delimiter splits into extra fields when read
                // back.
                sb.AppendLine(string.Join(DS10Constants.DELIMITER.ToString(), row.ItemArray));
            }
        }

        private void saveTableToFile(string fileName, string tableName)
        {
            StringBuilder sb = new StringBuilder();
            saveTable(sb, tableName);
            // Appends rather than overwrites, so saving a table twice into one file leaves two
            // sections, and readTable uses only the first.
            File.AppendAllText(fileName, sb.ToString());
        }

        //ファイルのセクションでテーブルの行を置き換える。ファイルかセクションが無い時はfalse
        private static bool readTable(string fileName, DataTable table)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            string[] lines = File.ReadAllLines(fileName);
            // The header has to match a whole line exactly, brackets and case included.
            int start = Array.IndexOf(lines, "[" + table.TableName + "]");
            if (start < 0)
            {
                return false;
            }
            // Rows are cleared only after the header is found, so a false result leaves the table
            // unchanged.
            table.Rows.Clear();
            // The section ends at the end of the file, at an empty line or at the next line
            // starting with "[", whichever comes first.
            for (int i = start + 1; i < lines.Length && 0 < lines[i].Length && !lines[i].StartsWith("["); ++i)
            {
                string[] fields = lines[i].Split(DS10Constants.DELIMITER);
                DataRow row = table.NewRow();
                // Fields are assigned by position: extra fields are dropped, missing ones keep the
                // column default, and non-numeric text for an int column makes the DataRow throw.
                for (int j = 0; j < fields.Length && j < table.Columns.Count; ++j)
                {
                    row[j] = fields[j];
                }
                table.Rows.Add(row);
            }
            return true;
        }

        public void saveAnalyzeTblToFile_DS10S(StringBuilder sb)
        {
            // The StringBuilder variants add sections to a text the caller assembles, while the
            // file-name variants below append straight to a file.
            saveTable(sb, ANALYZE_TBL);
        }
        public void saveReflowTblToFile_DS10S(StringBuilder sb)
        {
            saveTable(sb, REFLOW_TBL);
        }
        public void saveOvenTblToFile_DS10S(StringBuilder sb)
        {
            saveTable(sb, OVEN_TBL);
        }
        public void saveDS10M_AnaluzeData_DS10S(StringBuilder sb)
        {
            saveTable(sb, ANALYZE_TBL_DS10M);
        }
        public void saveAnalyzeTblToFile(string fileName)
        {
            saveTableToFile(fileName, ANALYZE_TBL);
        }
        public void saveReflowTblToFile(string fileName)
        {
            saveTableToFile(fileName, REFLOW_TBL);
        }
        public void saveOvenTblToFile(string fileName)
        {
            saveTableToFile(fileName, OVEN_TBL);
        }
        public bool saveDS10M_AnaluzeData(string fileName)
        {
            saveTableToFile(fileName, ANALYZE_TBL_DS10M);
            // Always returns true; a failed write surfaces as an exception from File.AppendAllText
            // instead.
            return true;
        }

        public bool readOvenTblToFile(string fileName)
        {
            return readTable(fileName, mDataSet.Tables[OVEN_TBL]);
        }
        public bool readReflowTblToFile(string fileName)
        {
            return readTable(fileName, mDataSet.Tables[REFLOW_TBL]);
        }
        public bool ReadMeasureAnalyzeData(string fileName)
        {
            // All per-pod rows are replaced by the file's section, so pods or items absent from
            // the file lose their rows.
            return readTable(fileName, mDataSet.Tables[ANALYZE_TBL_DS10M]);
        }

        //旧形式ファイルの[AnalyzeSetTbl]を全ポッドの判定設定にする
        public bool readAnalyzeTblToFile_DS10M(string fileName)
        {
            // Clone copies only the columns, giving a scratch table so the shared item rows are
            // not overwritten by the old section.
            DataTable analyzeTbl = mDataSet.Tables[ANALYZE_TBL].Clone();
            if (!readTable(fileName, analyzeTbl))
            {
                return false;
            }
            foreach (DataRow row in analyzeTbl.Rows)
            {
                // Each old row's Index selects that item in every pod, so one old setting reaches
                // all pods; ID and PodNo are left as they are.
                foreach (DataRow podRow in mDataSet.Tables[ANALYZE_TBL_DS10M].Select("Index = " + row["Index"]))
                {
                    podRow["Value"] = row["Value"];
                    podRow["Range"] = row["Range"];
                    podRow["RangeType"] = row["RangeType"];
                }
            }
            return true;
        }
    }
}
