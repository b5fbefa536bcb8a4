using System;
using System.Globalization;

namespace DTO
{
    public class RawRecordDTO
    {
        public DateTime Date { get; set; }
        public double OpenPrice { get; set; }
        public double HighPrice { get; set; }
        public double LowPrice { get; set; }
        public double ClosePrice { get; set; }
        public long Volume { get; set; }

        /// <summary>
        /// Fills the record from one data line with the columns Date,Open,High,Low,Close,Volume;
        /// a following Adj Close column is not read. A trailing "\r" is ignored. A line that does
        /// not parse throws.
        /// </summary>
        public void GetData(string line)
        {
            string[] columns = line.TrimEnd('\r').Split(',');

            Date = DateTime.Parse(columns[0], CultureInfo.InvariantCulture);
            OpenPrice = double.Parse(columns[1], CultureInfo.InvariantCulture);
            HighPrice = double.Parse(columns[2], CultureInfo.InvariantCulture);
            LowPrice = double.Parse(columns[3], CultureInfo.InvariantCulture);
            ClosePrice = double.Parse(columns[4], CultureInfo.InvariantCulture);
            Volume = long.Parse(columns[5], CultureInfo.InvariantCulture);
        }
    }
}
