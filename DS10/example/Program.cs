/*
 * Shows how the analyze-data item is used from the command line. It reads the saved settings and
 * parses the measurement line given as the first argument. It then sets a 180±10 preheat
 * judgement, prints every item with its unit and the overall judgement for pod 1, saves everything
 * to the file given as the second argument, and reads that file into a new item to print the
 * judgement ranges it holds.
 */
using System;
using System.Collections;

namespace DS10
{
    //AnalyzeDataItemの使い方の例: DS10Sの測定行を表示・判定し、設定をファイルに保存して読み戻す
    internal class Program
    {
        private static int Main(string[] args)
        {
            // Both the measurement line and the output file name are required; with fewer
            // arguments the program stops with exit code 1.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: DS10.Example \"<DS10S line>\" <file>");
                return 1;
            }

            AnalyzeDataItem item = new AnalyzeDataItem();
            item.Read();
            if (false == item.ReadAnalyzeData_DS10S(args[0]))
            {
                Console.WriteLine("The line holds no analyze data.");
                return 1;
            }

            //ポッド1の予熱温度の判定: 180±10
            item.SetValue_DS10M(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "180");
            item.SetRange_DS10M(AnalyzeDataItem.JUDGE_PREHEAT_INDEX, "10");

            ArrayList titles = new ArrayList();
            ArrayList units = new ArrayList();
            item.GetTitle(titles);
            item.GetUnit(units);
            // Titles, units and values are all indexed from 0 to LIST_ITEM_NO - 1, so each list
            // filled above needs at least that many entries.
            for (int i = 0; i < AnalyzeDataItem.LIST_ITEM_NO; ++i)
            {
                Console.WriteLine("{0}: {1} {2}", titles[i], item.getItemWithFformat(i), units[i]);
            }
            Console.WriteLine("Judgement OK: {0}", item.IsJudgementOkAll(1));

            item.SaveFile(args[1]);
            // A fresh item is used so that the ranges printed below come only from the saved file,
            // not from the settings set above.
            AnalyzeDataItem readItem = new AnalyzeDataItem();
            readItem.ReadFile(args[1]);
            ArrayList ranges = new ArrayList();
            readItem.GetJudgementRange_DS10M(ranges);
            for (int i = 0; i < AnalyzeDataItem.LIST_ITEM_NO; ++i)
            {
                Console.WriteLine("Range read back, {0}: {1}", titles[i], ranges[i]);
            }
            return 0;
        }
    }
}
