/*
 * xUnit tests of AnalyzeDataItem covering how a measurement line is parsed and scaled for display,
 * judgement limits, saving to the database and to measurement files, and the pod count. Each test
 * resets the static settings, deletes the shared database and starts with no temporary file, so no
 * result depends on another test.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Xunit;

//設定はstaticで、データベースファイルも共有なので並列に実行しない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DS10
{
    public class AnalyzeDataItemTests : IDisposable
    {
        /// <summary>
        /// Seven comma-separated values, one per item in index order: preheat, dip time, dip temp,
        /// X and Y speed, X and Y solder length.
        /// </summary>
        private const string LINE = "185,3.5,250,120,95,300,280";
        /// <summary>
        /// GetTempFileName creates an empty file; the constructor deletes it so each test starts
        /// without a measurement file.
        /// </summary>
        private readonly string mFile = Path.GetTempFileName();

        public AnalyzeDataItemTests()
        {
            DS10Constants.FILE_VER = 110;
            DS10Constants.mPodThirty = false;
            DS10Constants.mDecimalPoint = false;
            DS10Constants.mPodNoIndex = 0;
            // Removes the database so a Read in one test cannot see settings written by another.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AnalyzeSet.xml"));
            File.Delete(mFile);
        }

        public void Dispose()
        {
            File.Delete(mFile);
        }

        /// <summary>
        /// Runs a getter that fills a list and returns that list, so asserts can index the result
        /// directly.
        /// </summary>
        private static ArrayList List(Action<ArrayList> get)
        {
            ArrayList arrayList = new ArrayList();
            get(arrayList);
            return arrayList;
        }

        [Fact]
        public void LineIsParsedAndShownInDisplayUnits()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            Assert.False(item.IsData());
            Assert.True(item.ReadAnalyzeData_DS10S(LINE));

            Assert.True(item.IsData());
            Assert.Equal("185", item.getItemWithFformat(AnalyzeDataItem.JUDGE_PREHEAT_INDEX));
            Assert.Equal("3.5", item.getItemWithFformat(AnalyzeDataItem.JUDGE_DIP_TIME_INDEX));
            // Speeds and lengths are stored at ten times their size: 120 is shown as 12.0 and 280
            // as 28.0.
            Assert.Equal("12.0", item.getItemWithFformat(AnalyzeDataItem.JUDGE_X_SPEED_INDEX));
            Assert.Equal("28.0", item.getItemWithFformat(AnalyzeDataItem.JUDGE_Y_SOLDER_LENGTH));
            // With the decimal-point switch on, the temperature 250 is shown with one decimal.
            DS10Constants.mDecimalPoint = true;
            Assert.Equal("250.0", item.getItemWithFformat(AnalyzeDataItem.JUDGE_DIP_TEMP_INDEX));
            DS10Constants.mPodNoIndex = 1;
            // The line is expected to fill only pod index 0, so pod index 1 reads back "0".
            Assert.Equal("0", item.getItem(AnalyzeDataItem.JUDGE_PREHEAT_INDEX));
        }

        [Fact]
        public void EmptyLineIsRefused()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            Assert.False(item.ReadAnalyzeData_DS10S(""));
            Assert.False(item.IsData());
        }

        [Fact]
        public void SettingsAreWrittenToTheDatabaseAndReadBack()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.SetValue(AnalyzeDataItem.JUDGE_DIP_TEMP_INDEX, "250");
            item.SetRange(AnalyzeDataItem.JUDGE_DIP_TEMP_INDEX, "5");
            // Per-pod changes go to the pod chosen by mPodNoIndex, here 2, which the reading item
            // below also uses.
            DS10Constants.mPodNoIndex = 2;
            item.ChangeValue_DS10M_(AnalyzeDataItem.JUDGE_X_SPEED_INDEX, "12");
            item.SetRangeType_DS10M(AnalyzeDataItem.JUDGE_X_SPEED_INDEX, "2");
            item.SetReflowData("2026/12/11", "Sato", "Flow1", "1.2", "100", "2");
            item.Write();

            AnalyzeDataItem readItem = new AnalyzeDataItem();
            readItem.Read();
            Assert.Equal("250", List(readItem.GetValue)[2]);
            // Index 2 is dip temp: 250 with range 5 and the default range type gives 245～255.
            Assert.Equal("245～255", List(readItem.GetJudgementRange)[2]);
            Assert.Equal("12", List(readItem.GetValue_DS10M)[3]);
            Assert.Equal(2, List(readItem.GetRangeTypeNo_DS10M)[3]);
            // The dip temp of pod index 2 was never set, so it stays empty after the round trip.
            Assert.Equal("", List(readItem.GetValue_DS10M)[2]);
            Assert.Equal("Sato", readItem.GetName());
            Assert.Equal("Flow1", readItem.GetMachineName());
        }

        [Theory]
        [InlineData("0", "170", true)]
        [InlineData("0", "169", false)]
        [InlineData("1", "179", false)]
        [InlineData("2", "181", false)]
        public void JudgementFollowsTheRangeType(string rangeType, string preheat, bool bOk)
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.ReadAnalyzeData_DS10S(preheat + ",3.5,250,120,95,300,280");
            // With no limits set, every item passes and none counts as judged.
            Assert.True(item.IsJudgementOkAll(1));
            Assert.False(item.IsJudgeDisplay(1, AnalyzeDataItem.JUDGE_PREHEAT_INDEX));

            item.SetValue_DS10M(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "180");
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "10");
            item.SetRangeType_DS10M(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, rangeType);
            Assert.True(item.IsJudgeDisplay(1, AnalyzeDataItem.JUDGE_PREHEAT_INDEX));
            // Limits of 180±10: type 0 gives 170 to 190, so 170 passes and 169 fails; type 1 gives
            // 180 to 190 and fails 179; type 2 gives 170 to 180 and fails 181.
            Assert.Equal(bOk, item.IsJudgementOkAll(1));
        }

        [Fact]
        public void JudgementComparesDipTimeAndSpeedInDisplayUnits()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.ReadAnalyzeData_DS10S(LINE);
            item.SetValue_DS10M(AnalyzeDataItem.JUDGE_DIP_TIME_INDEX, "3.0");
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_DIP_TIME_INDEX, "0.5");
            item.SetValue_DS10M(AnalyzeDataItem.JUDGE_Y_SPEED_INDEX, "10");
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_Y_SPEED_INDEX, "1");
            // Dip time 3.5 sits on the inclusive upper bound of 3.0±0.5, and Y speed 95 is judged
            // as 9.5 within 10±1, so all items pass.
            Assert.True(item.IsJudgementOkAll(1));

            // Narrowing to 10±0.4 gives 9.6 to 10.4, which 9.5 misses.
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_Y_SPEED_INDEX, "0.4");
            Assert.False(item.IsJudgementOkAll(1));
        }

        [Fact]
        public void ReflowAndOvenSettingsGiveTheFullLength()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.SetReflowData("2026/12/11", "Sato", "Flow1", "1.2", "100", "2");
            item.SetLength(1, "300");
            item.SetLength(2, "250");
            item.SetLength(3, "400");
            item.SetTemp(2, "150");

            Assert.Equal("2", item.GetPreheatNumber());
            Assert.Equal("1.2", item.GetConvSpeed());
            // Zones 1 to 3 create three rows in order, and only zone 2 has a temperature.
            Assert.Equal(new object[] { "", "150", "" }, List(item.GetTemp).ToArray());
            // A preheat number of 2 sums the first two lengths, 300 + 250 = 550, while 3 sums all
            // three to 950.
            Assert.Equal(550, item.GetFullLength(int.Parse(item.GetPreheatNumber())));
            Assert.Equal(950, item.GetFullLength(3));
        }

        [Fact]
        public void SavedFileIsReadBack()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.SetValue_DS10M(AnalyzeDataItem.JUDGE_DIP_TEMP_INDEX, "250");
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_DIP_TEMP_INDEX, "5");
            item.SetReflowData("2026/12/11", "Sato", "Flow1", "1.2", "100", "1");
            item.SetLength(1, "300");
            Assert.True(item.SaveFile(mFile));

            AnalyzeDataItem readItem = new AnalyzeDataItem();
            Assert.True(readItem.ReadFile(mFile));
            Assert.Equal("245～255", List(readItem.GetJudgementRange_DS10M)[2]);
            Assert.Equal("Sato", readItem.GetName());
            Assert.Equal(300, readItem.GetFullLength(1));

            StringBuilder sb = new StringBuilder();
            Assert.True(item.SaveFile_DS10S(sb));
            // The StringBuilder form ends with a version section holding FILE_VER, 110 here.
            Assert.EndsWith("[FileIO Version]" + Environment.NewLine + "110" + Environment.NewLine, sb.ToString());
        }

        [Fact]
        public void OldFileGivesItsSettingsToEveryPod()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            item.SetValue(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "180");
            item.SetRange(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "10");
            item.SaveFile(mFile);

            // A version below 100 makes ReadFile treat the file as the old format and copy its
            // single judgement set to every pod, so pod index 4 gets 170～190.
            DS10Constants.FILE_VER = 90;
            AnalyzeDataItem readItem = new AnalyzeDataItem();
            Assert.True(readItem.ReadFile(mFile));
            DS10Constants.mPodNoIndex = 4;
            Assert.Equal("170～190", List(readItem.GetJudgementRange_DS10M)[0]);
        }

        [Fact]
        public void MissingFileOrSectionIsReported()
        {
            AnalyzeDataItem item = new AnalyzeDataItem();
            Assert.False(item.ReadFile(mFile));

            // A file holding only the reflow section makes ReadFile report failure, yet the reflow
            // values it found are still applied.
            File.WriteAllText(mFile, "[ReflowSetTbl]" + Environment.NewLine + "d,n,m,1,2,3" + Environment.NewLine);
            Assert.False(item.ReadFile(mFile));
            Assert.Equal("n", item.GetName());
        }

        [Fact]
        public void PodNumberFollowsTheModel()
        {
            // The default model uses POD_NO_OLD pods, and turning on mPodThirty gives 30.
            Assert.Equal(AnalyzeDataItem.POD_NO_OLD, AnalyzeDataItem.GetPodNum());
            DS10Constants.mPodThirty = true;
            Assert.Equal(30, AnalyzeDataItem.GetPodNum());
        }
    }
}
