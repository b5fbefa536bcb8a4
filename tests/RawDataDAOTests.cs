/*
 * Builds a 30-day price file in a temporary folder, runs RawDataDAO on it and reads the output
 * back as lines: the symbol, the row count, a header, then the data rows. Because close[t] = 100 +
 * t, each expected value can be worked from the day number, found through a known close in the
 * first data row.
 */
using System;
using System.IO;
using DAO;
using DTO;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Runs LoadData and ProcessRawData on 30 days with close[t] = 100 + t, high = close + 1,
    /// low = close - 1, written newest first with CRLF line ends and an Adj Close column.
    /// </summary>
    public class RawDataDAOTests
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1);
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and its own
        /// ACME.csv.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        private string WritePrices(string body)
        {
            string path = Path.Combine(folder, "ACME.csv");
            // The header names an Adj Close column that GetData does not read.
            File.WriteAllText(path, "Date,Open,High,Low,Close,Volume,Adj Close\r\n" + body);
            return path;
        }

        private string WritePrices()
        {
            string body = "";
            // Writing from day 29 down puts the newest day first; the volume 1000 + t rises each
            // day.
            for (int t = 29; t >= 0; t--)
            {
                int close = 100 + t;
                body += Start.AddDays(t).ToString("yyyy-MM-dd") + "," + close + "," + (close + 1) + ","
                    + (close - 1) + "," + close + "," + (1000 + t) + "," + close + "\r\n";
            }
            return WritePrices(body);
        }

        private string[] Process(int type, int numDaysBefore, int numDaysPredict)
        {
            string output = Path.Combine(folder, "out.csv");
            new RawDataDAO().ProcessRawData(WritePrices(), output, type, numDaysBefore, numDaysPredict);
            return File.ReadAllLines(output);
        }

        /// <summary>
        /// Checks the symbol, the promised count, the header after the three fixed columns and the
        /// number of data rows.
        /// </summary>
        private static void AssertFile(string[] lines, int count, string header, int rows)
        {
            Assert.Equal("ACME", lines[0]);
            Assert.Equal(count.ToString(), lines[1]);
            Assert.Equal("Date,CurClosePrice,ActualClosePrice," + header, lines[2]);
            Assert.Equal(rows, lines.Length - 3);
        }

        /// <summary>
        /// The value in the named column of a data row.
        /// </summary>
        private static double Value(string[] lines, int row, string column)
        {
            int index = Array.IndexOf(lines[2].Split(','), column);
            return double.Parse(lines[3 + row].Split(',')[index]);
        }

        [Fact]
        public void LoadDataSortsOldestFirstAndTakesTheIDFromTheFileName()
        {
            RawDataDTO rd = new RawDataDAO().LoadData(WritePrices());

            // The file is ACME.csv, so the ID is the name without its extension; the rows were
            // written newest first but come back with day 0 at index 0.
            Assert.Equal("ACME", rd.ID);
            Assert.Equal(30, rd.RawRecords.Count);
            RawRecordDTO first = rd.RawRecords[0];
            Assert.Equal(Start, first.Date);
            Assert.Equal(new double[] { 100, 101, 99, 100 }, new double[] { first.OpenPrice, first.HighPrice, first.LowPrice, first.ClosePrice });
            Assert.Equal(1000, first.Volume);
            Assert.Equal(Start.AddDays(29), rd.RawRecords[29].Date);
        }

        [Fact]
        public void LoadDataPassesReadAndParseFailuresOn()
        {
            Assert.Throws<FileNotFoundException>(() => new RawDataDAO().LoadData(Path.Combine(folder, "NONE.csv")));
            // The bad open price reaches double.Parse in GetData, and LoadData lets its
            // FormatException through.
            Assert.Throws<FormatException>(() => new RawDataDAO().LoadData(WritePrices("2024-01-01,abc,1,1,1,1,1\r\n")));
        }

        [Fact]
        public void Layout1WritesPastClosesAndTheFutureClose()
        {
            string[] lines = Process(1, 5, 2);

            // With 5 past closes and 2 days ahead, the current days run from 4 to 27, which makes
            // 24 rows.
            AssertFile(lines, 24, "ClosePrice-0,ClosePrice-1,ClosePrice-2,ClosePrice-3,ClosePrice-4,ClosePrice+2", 24);
            // The row date is the target day, day 6, while CurClosePrice is the close of day 4,
            // 104.
            Assert.Equal(Start.AddDays(6).ToShortDateString() + ",104,106,104,103,102,101,100,106", lines[3]);
        }

        [Fact]
        public void Layout2WritesPastClosesAndTheFutureROC()
        {
            string[] lines = Process(2, 5, 2);

            AssertFile(lines, 24, "ClosePrice-0,ClosePrice-1,ClosePrice-2,ClosePrice-3,ClosePrice-4,ROC+2", 24);
            Assert.Equal(100, Value(lines, 0, "ClosePrice-4"));
            // Row 0 is day 4: (106 - 104) / 104 * 100.
            Assert.Equal(2.0 / 104 * 100, Value(lines, 0, "ROC+2"), 9);
        }

        [Fact]
        public void Layout3WritesPastROCsAndTheFutureClose()
        {
            string[] lines = Process(3, 5, 2);

            // The past ROCs reach back 8 days, so the rows start at day 8 (close 108) and run to
            // day 27, which makes 20.
            AssertFile(lines, 20, "ROC-1,ROC-2,ROC-3,ROC-5,ROC-8,ClosePrice+2", 20);
            Assert.Equal(1.0 / 107 * 100, Value(lines, 0, "ROC-1"), 9);
            Assert.Equal(8, Value(lines, 0, "ROC-8"), 9);
            Assert.Equal(110, Value(lines, 0, "ClosePrice+2"));
        }

        [Fact]
        public void Layout4WritesDailyPastROCsAndTheFutureROC()
        {
            string[] lines = Process(4, 5, 2);

            AssertFile(lines, 24, "ROC-1,ROC-2,ROC-3,ROC-4,ROC+2", 24);
            Assert.Equal(1.0 / 103 * 100, Value(lines, 0, "ROC-1"), 9);
            // Day 4 against day 0: (104 - 100) / 100 * 100 = 4.
            Assert.Equal(4, Value(lines, 0, "ROC-4"), 9);
            Assert.Equal(2.0 / 104 * 100, Value(lines, 0, "ROC+2"), 9);
        }

        [Fact]
        public void Layout6WritesIndicatorsAndTheFutureROCOfTheEMA()
        {
            string[] lines = Process(6, 5, 2);

            // The 21-day windows move the first row to day 21, so days 21 to 27 give 7 rows.
            AssertFile(lines, 7, "[Close],[BB-Mid],[BB-Upper],[BB-Lower],[EMA5],[MACD12_26_9],[SignalLine12_26_9],[RSI7],[RSI14],[RSI21],[MFI7],[MFI14],[MFI21],"
                + "[AroonUp7],[AroonUp14],[AroonUp21],[AroonDown7],[AroonDown14],[AroonDown21],[William7],[William14],[William21],"
                + "[ROC-1],[ROC-2],[ROC-3],[ROC-4],[ROC-5],[ROC-10],[ROC-15],[ROC-20],[Output]", 7);
            Assert.Equal(121, Value(lines, 0, "[Close]"));
            // This is the mean of the closes 102 to 121 on days 2 to 21, a 20-day window.
            Assert.Equal(111.5, Value(lines, 0, "[BB-Mid]"), 9);
            Assert.Equal(0, Value(lines, 0, "[AroonDown14]"));
            // Over days 15 to 21 the highest high is 122 and the lowest low is 114, so (122 - 121)
            // / 8 * -100.
            Assert.Equal(-12.5, Value(lines, 0, "[William7]"), 9);
            Assert.Equal(20.0 / 101 * 100, Value(lines, 0, "[ROC-20]"), 9);
            // With smoothing 1/2 the 3-day EMA of 100 + t is 100 + t - 1 + 0.5^t.
            double ema21 = 120 + Math.Pow(0.5, 21);
            Assert.Equal((122 + Math.Pow(0.5, 23) - ema21) / ema21 * 100, Value(lines, 0, "[Output]"), 9);
        }

        [Fact]
        public void Layout8StaysInsideTheListWhenPredictingMoreThanFiveDays()
        {
            string[] lines = Process(8, 5, 7);

            // Predicting 7 days with a 20-day ROC leaves only the current days 20 to 22, whose
            // targets 27 to 29 end at the last record.
            AssertFile(lines, 3, "[ROC-5],[ROC-10],[ROC-15],[ROC-20],[EMA15],[Output]", 3);
            Assert.Equal(129, Value(lines, 2, "ActualClosePrice"));
            Assert.Equal(20, Value(lines, 0, "[ROC-20]"), 9);
            // With smoothing 1/8 the 15-day EMA of 100 + t lags the close by 7 * (1 - 0.875^t).
            Assert.Equal(7 * (1 - Math.Pow(0.875, 20)), Value(lines, 0, "[EMA15]"), 9);
            // Output is the 7-day ROC from day 20: (127 - 120) / 120 * 100.
            Assert.Equal(7.0 / 120 * 100, Value(lines, 0, "[Output]"), 9);
        }

        [Fact]
        public void Layout10StepsPastROCsByTheDaysPredicted()
        {
            string[] lines = Process(10, 5, 2);

            // With 2 days predicted, the past ROCs look back 2 and 4 days.
            AssertFile(lines, 24, "ROC-2,ROC-4,ROC+2", 24);
            Assert.Equal(2.0 / 102 * 100, Value(lines, 0, "ROC-2"), 9);
            Assert.Equal(4, Value(lines, 0, "ROC-4"), 9);
            Assert.Equal(2.0 / 104 * 100, Value(lines, 0, "ROC+2"), 9);
        }

        [Fact]
        public void Layout12WritesIndicatorsAndTheFutureROC()
        {
            string[] lines = Process(12, 5, 2);

            AssertFile(lines, 7, "[Close],[BB-Mid],[BB-Upper],[BB-Lower],[EMA5],[MACD12_26_9],[SignalLine12_26_9],[RSI7],[RSI14],[RSI21],[MFI7],[MFI14],[MFI21],"
                + "[ROC-1],[ROC-2],[ROC-3],[ROC-4],[ROC-5],[ROC-10],[ROC-15],[ROC-20],[Output]", 7);
            // The closes rise every day, so the negative flow is 0; positive / 0 is infinity, and
            // 100 - 100 / infinity gives 100.
            Assert.Equal(100, Value(lines, 0, "[MFI21]"));
            Assert.Equal(1.0 / 120 * 100, Value(lines, 0, "[ROC-1]"), 9);
            // Output is the ROC from day 21 to day 23: (123 - 121) / 121 * 100.
            Assert.Equal(2.0 / 121 * 100, Value(lines, 0, "[Output]"), 9);
        }

        [Fact]
        public void UnknownTypeWritesOnlyTheSymbolAndTheCount()
        {
            // Type 5 writes no header or rows, yet the file still gets the symbol and a count of
            // 24.
            Assert.Equal(new string[] { "ACME", "24" }, Process(5, 5, 2));
        }
    }
}
