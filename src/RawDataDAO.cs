/*
 * Reads a file of dated daily price records and writes a delimited training file for forecasting,
 * one row per usable day. LoadData parses the records after the header row into RawRecordDTO
 * objects and puts them in ascending date order. ProcessRawData calls LoadData, copies the price
 * and volume series into parallel arrays indexed like RawRecords, and picks a column layout from
 * its type argument. Each output row joins lagged features, mostly computed by IndicatorsDAO from
 * those arrays, with a target taken numDaysPredict records later. Each method opens and closes its
 * own stream, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using DTO;

namespace DAO
{
    /// <summary>
    /// Holds no fields; both methods work only from their arguments, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class RawDataDAO
    {
        /// <summary>
        /// Returns the records of one file sorted by day, with ID taken from the file name. The
        /// order of RawRecords is what ProcessRawData relies on when it reads record i - j as an
        /// earlier day and i + numDaysPredict as a later one.
        /// </summary>
        public RawDataDTO LoadData(string fileName)
        {
            RawRecordDTO rr = null;
            RawDataDTO rd = new RawDataDTO();

            string line;
            StreamReader sr = null;

            // The ID is the file name without its folder, cut at its first dot. A name with
            // no dot makes IndexOf return -1 and Remove throw.
            rd.ID = Path.GetFileName(fileName);
            rd.ID = rd.ID.Remove(rd.ID.IndexOf('.'));

            try
            {
                // The reader is closed inside the try on success only; an exception while reading
                // leaves it to be released later.
                sr = new StreamReader(fileName);

                // The first line is a header and is read only to be thrown away, so it never
                // reaches RawRecordDTO.GetData.
                sr.ReadLine();  // first line
                // The rest of the file is read in one piece and split below, so the whole file is
                // held in memory as one string.
                line = sr.ReadToEnd();
                sr.Close();

                // Splitting on "\n" alone keeps any "\r" at the end of each piece, so GetData
                // receives the line exactly as it sits between line feeds.
                string[] dataLines = Regex.Split(line, "\n");

                for (int i = 0; i < dataLines.Length; i++)
                {
                    // A trailing newline leaves an empty last piece, and blank lines give empty
                    // pieces too; both are skipped so no empty record is added.
                    if (dataLines[i] != "")
                    {
                        line = dataLines[i];
                        rr = new RawRecordDTO();
                        rr.GetData(line);
                        rd.RawRecords.Add(rr);
                    }
                }

                // Exchange sort: for each position i, every later record j that falls on an
                // earlier day is swapped into i. This makes position i hold the earliest day left.
                // The sort is quadratic in the record count. Example: days 3, 1, 2 become 1, 3, 2
                // after i = 0, then 1, 2, 3 after i = 1.
                for (int i = 0; i < rd.RawRecords.Count; i++)
                {
                    for (int j = i + 1; j < rd.RawRecords.Count; j++)
                    {
                        // The full date of i is compared with only the date part of j.
                        // TimeSpan.Days truncates toward zero, so a gap under one whole day gives
                        // 0 and no swap. Two records on the same day therefore keep their current
                        // relative order at this step.
                        if (rd.RawRecords[i].Date.Subtract(rd.RawRecords[j].Date.Date).Days > 0)
                        {
                            RawRecordDTO tmp;

                            tmp = rd.RawRecords[i];
                            rd.RawRecords[i] = rd.RawRecords[j];
                            rd.RawRecords[j] = tmp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return rd;
        }

        /// <summary>
        /// Writes the training file for one input file. Line one is the symbol, line two the
        /// promised row count, line three the column header, and then one line per day. Every row
        /// starts with the target day's date, the current close and the close numDaysPredict
        /// records ahead. Layout-specific columns follow, and the output column comes last.
        /// </summary>
        public void ProcessRawData(string ifName, string ofName, int type, int numDaysBefore, int numDaysPredict)
        {
            // Loading happens before the writer is created, so a file that fails to load throws
            // before the output file is opened or emptied.
            RawDataDTO rd = LoadData(ifName);
            StreamWriter sw = null;

            try
            {
                sw = new StreamWriter(ofName);
                string line;
                string symbol;

                // The symbol is the input file name with every ".csv" removed. The match is
                // case-sensitive, so a name ending in ".CSV" keeps its extension.
                symbol = Path.GetFileName(ifName);
                symbol = symbol.Replace(".csv", "");

                sw.WriteLine(symbol);

                // Number of data rows the header promises: one per day from the layout's first row
                // to the last that has a target numDaysPredict days later. The first row is
                // numDaysBefore - 1, or 8, 20 or 21 for the indicator layouts. Example: 100
                // records, 10 before, 5 ahead gives 100 - 9 - 5 = 86.
                int first = (type == 3) ? 8 : (type == 8) ? 20 : (type == 6 || type == 12) ? 21 : numDaysBefore - 1;
                int size = rd.RawRecords.Count - first - numDaysPredict;
                line = size.ToString();
                sw.WriteLine(line);


                // Common column prefix for every layout. Each case appends its own names and
                // writes this header itself, because the names depend on the type and day counts.
                line = "Date,CurClosePrice,ActualClosePrice,";

                // Parallel arrays copied from RawRecords in its sorted order, so index i here is
                // the same day as RawRecords[i]. IndicatorsDAO receives these arrays together with
                // that index.
                double[] open = new double[rd.RawRecords.Count];
                double[] high = new double[rd.RawRecords.Count];
                double[] low = new double[rd.RawRecords.Count];
                double[] close = new double[rd.RawRecords.Count];
                long[] vol = new long[rd.RawRecords.Count];

                for (int i = 0; i < close.Length; i++)
                {
                    open[i] = rd.RawRecords[i].OpenPrice;
                    high[i] = rd.RawRecords[i].HighPrice;
                    low[i] = rd.RawRecords[i].LowPrice;
                    close[i] = rd.RawRecords[i].ClosePrice;
                    vol[i] = rd.RawRecords[i].Volume;
                }

                string indicators;

                // Only types 1, 2, 3, 4, 6, 8, 10 and 12 have cases. Any other type leaves the
                // file with just the symbol and count lines: no column header and no rows.
                switch (type)
                {
                    // Lagged closes as features, with the raw future close as target. Columns are
                    // ClosePrice-0 (today) through ClosePrice-(numDaysBefore-1).
                    case 1: // ClosePrice-x,ClosePrice+F
                        for (int i = 0; i < numDaysBefore; i++)
                        {
                            line += "ClosePrice-" + i + ",";
                        }
                        line += "ClosePrice+" + numDaysPredict;
                        sw.WriteLine(line);

                        // The loop starts at numDaysBefore - 1 so that i - j stays at or above 0
                        // for the oldest lag. It stops before Count - numDaysPredict so that i +
                        // numDaysPredict stays in range. Example: 10 records, numDaysBefore 3 and
                        // numDaysPredict 2 give i = 2..7, which is 6 rows and matches the count
                        // line.
                        for (int i = numDaysBefore - 1; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            // The date printed is the target day's, not day i's, so each row is
                            // labelled with the day being predicted.
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";
                            for (int j = 0; j < numDaysBefore; j++)
                            {
                                line += rd.RawRecords[i - j].ClosePrice + ",";
                            }
                            // The last column repeats the ActualClosePrice value from the prefix,
                            // as the target for this layout.
                            line += rd.RawRecords[i + numDaysPredict].ClosePrice;

                            sw.WriteLine(line);
                        }
                        break;
                    // Same lagged close features as type 1. The target is CalculateROC called with
                    // the positive offset numDaysPredict, whereas the feature layouts elsewhere
                    // pass negative offsets.
                    case 2: // ClosePrice-x,ROC+F
                        for (int i = 0; i < numDaysBefore; i++)
                        {
                            line += "ClosePrice-" + i + ",";
                        }
                        line += "ROC+" + numDaysPredict;
                        sw.WriteLine(line);

                        for (int i = numDaysBefore - 1; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";
                            for (int j = 0; j < numDaysBefore; j++)
                            {
                                line += rd.RawRecords[i - j].ClosePrice + ",";
                            }

                            double output = IndicatorsDAO.CalculateROC(close, i, numDaysPredict);

                            line += output;

                            sw.WriteLine(line);
                        }
                        break;
                    // Five fixed lags 1, 2, 3, 5 and 8 of CalculateROC, with the future close as
                    // target; numDaysBefore is not used here.
                    case 3: // ROC-x,ClosePrice+F
                        line += "ROC-1,ROC-2,ROC-3,ROC-5,ROC-8,ClosePrice+" + numDaysPredict;
                        sw.WriteLine(line);

                        // The loop starts at 8, the largest lag offset passed below, which matches
                        // the first row of 8 used for type 3 in the count line.
                        for (int i = 8; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";

                            double roc1 = IndicatorsDAO.CalculateROC(close, i, -1);
                            double roc2 = IndicatorsDAO.CalculateROC(close, i, -2);
                            double roc3 = IndicatorsDAO.CalculateROC(close, i, -3);
                            double roc5 = IndicatorsDAO.CalculateROC(close, i, -5);
                            double roc8 = IndicatorsDAO.CalculateROC(close, i, -8);

                            // The target close[i + numDaysPredict] is the same value as the
                            // ActualClosePrice column in the prefix.
                            line += roc1 + "," + roc2 + "," + roc3 + "," + roc5 + "," + roc8 + "," + close[i + numDaysPredict];

                            sw.WriteLine(line);
                        }
                        break;
                    // Lagged CalculateROC values for offsets -1 through -(numDaysBefore - 1),
                    // which gives one column fewer than numDaysBefore. The target is CalculateROC
                    // at +numDaysPredict. Example: numDaysBefore 5 gives ROC-1..ROC-4.
                    case 4: // ROC-x,ROC+F
                        for (int i = 1; i < numDaysBefore; i++)
                        {
                            line += "ROC-" + i + ",";
                        }
                        line += "ROC+" + numDaysPredict;
                        sw.WriteLine(line);

                        // The first row is numDaysBefore - 1, which equals the largest lag offset,
                        // so the count line holds for this layout as well.
                        for (int i = numDaysBefore - 1; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";
                            for (int j = 1; j < numDaysBefore; j++)
                            {
                                double roc = IndicatorsDAO.CalculateROC(close, i, -j);

                                line += roc + ",";
                            }
                            double output = IndicatorsDAO.CalculateROC(close, i, numDaysPredict);

                            line += output;

                            sw.WriteLine(line);
                        }
                        break;
                    // Template layout: the bracketed names serve both as the header and as
                    // placeholders in each row. Every placeholder ends with "]", so "[ROC-1]"
                    // can't match inside "[ROC-10]" and the replacements can run in any order.
                    case 6: //EMA and ROC's
                        indicators = "[Close],[BB-Mid],[BB-Upper],[BB-Lower],[EMA5],[MACD12_26_9],[SignalLine12_26_9],[RSI7],[RSI14],[RSI21],[MFI7],[MFI14],[MFI21],"
                            + "[AroonUp7],[AroonUp14],[AroonUp21],[AroonDown7],[AroonDown14],[AroonDown21],[William7],[William14],[William21],"
                            + "[ROC-1],[ROC-2],[ROC-3],[ROC-4],[ROC-5],[ROC-10],[ROC-15],[ROC-20],[Output]";
                        line += indicators;
                        sw.WriteLine(line);

                        // Rows start at 21, the longest RSI, MFI, Aroon and William window used
                        // below, which matches the first row of 21 for type 6 in the count line.
                        for (int i = 21; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";

                            // A fresh copy of the template is appended to each row and filled by
                            // the Replace calls below. Any placeholder without a matching Replace
                            // would stay in the output as literal text.
                            line += indicators;
                            line = line.Replace("[Close]", close[i].ToString());

                            // CalculateBB returns three values, read here in the order mid, upper,
                            // lower for window 20 and factor 2.0.
                            double[] arrBB = IndicatorsDAO.CalculateBB(close, i, 20, 2.0);
                            line = line.Replace("[BB-Mid]", arrBB[0].ToString());
                            line = line.Replace("[BB-Upper]", arrBB[1].ToString());
                            line = line.Replace("[BB-Lower]", arrBB[2].ToString());

                            double ema = IndicatorsDAO.CalculateEMA(close, i, 5);
                            line = line.Replace("[EMA5]", ema.ToString());

                            // CalculateMACD returns two values: index 0 fills the MACD column and
                            // index 1 the signal line.
                            double[] arrMACD = IndicatorsDAO.CalculateMACD(close, i, 12, 26, 9);
                            line = line.Replace("[MACD12_26_9]", arrMACD[0].ToString());
                            line = line.Replace("[SignalLine12_26_9]", arrMACD[1].ToString());

                            double rsi7 = IndicatorsDAO.CalculateRSI(close, i, 7);
                            line = line.Replace("[RSI7]", rsi7.ToString());
                            double rsi14 = IndicatorsDAO.CalculateRSI(close, i, 14);
                            line = line.Replace("[RSI14]", rsi14.ToString());
                            double rsi21 = IndicatorsDAO.CalculateRSI(close, i, 21);
                            line = line.Replace("[RSI21]", rsi21.ToString());

                            double mfi7 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 7);
                            line = line.Replace("[MFI7]", mfi7.ToString());
                            double mfi14 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 14);
                            line = line.Replace("[MFI14]", mfi14.ToString());
                            double mfi21 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 21);
                            line = line.Replace("[MFI21]", mfi21.ToString());

                            double aroonUp7 = IndicatorsDAO.CalculateAroonUp(close, i, 7);
                            line = line.Replace("[AroonUp7]", aroonUp7.ToString());
                            double aroonUp14 = IndicatorsDAO.CalculateAroonUp(close, i, 14);
                            line = line.Replace("[AroonUp14]", aroonUp14.ToString());
                            double aroonUp21 = IndicatorsDAO.CalculateAroonUp(close, i, 21);
                            line = line.Replace("[AroonUp21]", aroonUp21.ToString());

                            double aroonDown7 = IndicatorsDAO.CalculateAroonDown(close, i, 7);
                            line = line.Replace("[AroonDown7]", aroonDown7.ToString());
                            double aroonDown14 = IndicatorsDAO.CalculateAroonDown(close, i, 14);
                            line = line.Replace("[AroonDown14]", aroonDown14.ToString());
                            double aroonDown21 = IndicatorsDAO.CalculateAroonDown(close, i, 21);
                            line = line.Replace("[AroonDown21]", aroonDown21.ToString());

                            double wil7 = IndicatorsDAO.CalculateWilliam(close, high, low, i, 7);
                            line = line.Replace("[William7]", wil7.ToString());
                            double wil14 = IndicatorsDAO.CalculateWilliam(close, high, low, i, 14);
                            line = line.Replace("[William14]", wil14.ToString());
                            double wil21 = IndicatorsDAO.CalculateWilliam(close, high, low, i, 21);
                            line = line.Replace("[William21]", wil21.ToString());

                            double roc1 = IndicatorsDAO.CalculateROC(close, i, -1);
                            line = line.Replace("[ROC-1]", roc1.ToString());
                            double roc2 = IndicatorsDAO.CalculateROC(close, i, -2);
                            line = line.Replace("[ROC-2]", roc2.ToString());
                            double roc3 = IndicatorsDAO.CalculateROC(close, i, -3);
                            line = line.Replace("[ROC-3]", roc3.ToString());
                            double roc4 = IndicatorsDAO.CalculateROC(close, i, -4);
                            line = line.Replace("[ROC-4]", roc4.ToString());
                            double roc5 = IndicatorsDAO.CalculateROC(close, i, -5);
                            line = line.Replace("[ROC-5]", roc5.ToString());
                            double roc10 = IndicatorsDAO.CalculateROC(close, i, -10);
                            line = line.Replace("[ROC-10]", roc10.ToString());
                            double roc15 = IndicatorsDAO.CalculateROC(close, i, -15);
                            line = line.Replace("[ROC-15]", roc15.ToString());
                            double roc20 = IndicatorsDAO.CalculateROC(close, i, -20);
                            line = line.Replace("[ROC-20]", roc20.ToString());

                            // This layout's target comes from CalculateROCofEMA with
                            // numDaysPredict and 3 as arguments; type 12 instead uses plain
                            // CalculateROC.
                            double output = IndicatorsDAO.CalculateROCofEMA(close, i, numDaysPredict, 3);
                            line = line.Replace("[Output]", output.ToString());

                            sw.WriteLine(line);
                        }
                        break;
                    // Same template scheme as type 6, but without the Aroon and William columns,
                    // and with CalculateROC at +numDaysPredict as the target.
                    case 12:
                        indicators = "[Close],[BB-Mid],[BB-Upper],[BB-Lower],[EMA5],[MACD12_26_9],[SignalLine12_26_9],[RSI7],[RSI14],[RSI21],[MFI7],[MFI14],[MFI21],"
                            + "[ROC-1],[ROC-2],[ROC-3],[ROC-4],[ROC-5],[ROC-10],[ROC-15],[ROC-20],[Output]";
                        line += indicators;
                        sw.WriteLine(line);

                        // Rows start at 21, as in type 6. The longest window left, RSI21 and
                        // MFI21, is still 21, and the count line uses the same first row for type
                        // 12.
                        for (int i = 21; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";

                            line += indicators;
                            line = line.Replace("[Close]", close[i].ToString());

                            double[] arrBB = IndicatorsDAO.CalculateBB(close, i, 20, 2.0);
                            line = line.Replace("[BB-Mid]", arrBB[0].ToString());
                            line = line.Replace("[BB-Upper]", arrBB[1].ToString());
                            line = line.Replace("[BB-Lower]", arrBB[2].ToString());

                            double ema = IndicatorsDAO.CalculateEMA(close, i, 5);
                            line = line.Replace("[EMA5]", ema.ToString());

                            double[] arrMACD = IndicatorsDAO.CalculateMACD(close, i, 12, 26, 9);
                            line = line.Replace("[MACD12_26_9]", arrMACD[0].ToString());
                            line = line.Replace("[SignalLine12_26_9]", arrMACD[1].ToString());

                            double rsi7 = IndicatorsDAO.CalculateRSI(close, i, 7);
                            line = line.Replace("[RSI7]", rsi7.ToString());
                            double rsi14 = IndicatorsDAO.CalculateRSI(close, i, 14);
                            line = line.Replace("[RSI14]", rsi14.ToString());
                            double rsi21 = IndicatorsDAO.CalculateRSI(close, i, 21);
                            line = line.Replace("[RSI21]", rsi21.ToString());

                            double mfi7 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 7);
                            line = line.Replace("[MFI7]", mfi7.ToString());
                            double mfi14 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 14);
                            line = line.Replace("[MFI14]", mfi14.ToString());
                            double mfi21 = IndicatorsDAO.CalculateMFI(close, high, low, vol, i, 21);
                            line = line.Replace("[MFI21]", mfi21.ToString());

                            double roc1 = IndicatorsDAO.CalculateROC(close, i, -1);
                            line = line.Replace("[ROC-1]", roc1.ToString());
                            double roc2 = IndicatorsDAO.CalculateROC(close, i, -2);
                            line = line.Replace("[ROC-2]", roc2.ToString());
                            double roc3 = IndicatorsDAO.CalculateROC(close, i, -3);
                            line = line.Replace("[ROC-3]", roc3.ToString());
                            double roc4 = IndicatorsDAO.CalculateROC(close, i, -4);
                            line = line.Replace("[ROC-4]", roc4.ToString());
                            double roc5 = IndicatorsDAO.CalculateROC(close, i, -5);
                            line = line.Replace("[ROC-5]", roc5.ToString());
                            double roc10 = IndicatorsDAO.CalculateROC(close, i, -10);
                            line = line.Replace("[ROC-10]", roc10.ToString());
                            double roc15 = IndicatorsDAO.CalculateROC(close, i, -15);
                            line = line.Replace("[ROC-15]", roc15.ToString());
                            double roc20 = IndicatorsDAO.CalculateROC(close, i, -20);
                            line = line.Replace("[ROC-20]", roc20.ToString());

                            double output = IndicatorsDAO.CalculateROC(close, i, numDaysPredict);
                            line = line.Replace("[Output]", output.ToString());

                            sw.WriteLine(line);
                        }
                        break;
                    // Four long-range ROC lags plus one EMA-based column, with CalculateROC at
                    // +numDaysPredict as the target.
                    case 8: //ROC,EMA
                        indicators = "[ROC-5],[ROC-10],[ROC-15],[ROC-20],[EMA15],[Output]";
                        line += indicators;
                        sw.WriteLine(line);

                        // Rows start at 20, the largest lag offset below and the first row of 8's
                        // case in the count line; here the template is joined onto the prefix in
                        // one expression.
                        for (int i = 20; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + "," + indicators;

                            double roc5 = IndicatorsDAO.CalculateROC(close, i, -5);
                            line = line.Replace("[ROC-5]", roc5.ToString());
                            double roc10 = IndicatorsDAO.CalculateROC(close, i, -10);
                            line = line.Replace("[ROC-10]", roc10.ToString());
                            double roc15 = IndicatorsDAO.CalculateROC(close, i, -15);
                            line = line.Replace("[ROC-15]", roc15.ToString());
                            double roc20 = IndicatorsDAO.CalculateROC(close, i, -20);
                            line = line.Replace("[ROC-20]", roc20.ToString());

                            // The EMA15 column holds the close minus its 15-period EMA, not the
                            // EMA value itself.
                            double ema15 = close[i] - IndicatorsDAO.CalculateEMA(close, i, 15);
                            line = line.Replace("[EMA15]", ema15.ToString());

                            double output = IndicatorsDAO.CalculateROC(close, i, numDaysPredict);
                            line = line.Replace("[Output]", output.ToString());

                            sw.WriteLine(line);
                        }
                        break;
                    // ROC lags spaced numDaysPredict apart up to below numDaysBefore. Example:
                    // numDaysPredict 5 and numDaysBefore 20 give ROC-5, ROC-10 and ROC-15, then
                    // ROC+5 as target.
                    case 10:
                        // numDaysPredict must be above zero here, since a step of zero never
                        // advances either this loop or the row loop's inner loop.
                        for (int i = numDaysPredict; i < numDaysBefore; i += numDaysPredict)
                        {
                            line += "ROC-" + i + ",";
                        }
                        line += "ROC+" + numDaysPredict;
                        sw.WriteLine(line);

                        // The row loop starts at numDaysBefore - 1, which is at least as far back
                        // as the largest lag actually used. This matches the count line's default
                        // first row.
                        for (int i = numDaysBefore - 1; i < (rd.RawRecords.Count - numDaysPredict); i++)
                        {
                            line = rd.RawRecords[i + numDaysPredict].Date.ToShortDateString() + "," + rd.RawRecords[i].ClosePrice + ","
                                + rd.RawRecords[i + numDaysPredict].ClosePrice + ",";
                            for (int j = numDaysPredict; j < numDaysBefore; j += numDaysPredict)
                            {
                                double roc = IndicatorsDAO.CalculateROC(close, i, -j);
                                line += roc + ",";
                            }
                            double output = IndicatorsDAO.CalculateROC(close, i, numDaysPredict);

                            line += output;

                            sw.WriteLine(line);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The writer is closed even when a row throws, so a partly written file is flushed
                // and released rather than left open.
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }
    }
}
