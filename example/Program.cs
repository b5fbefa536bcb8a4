using System;
using DAO;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// Writes one training file. Arguments: input CSV, output file, type, numDaysBefore,
        /// numDaysPredict.
        /// </summary>
        public static void Main(string[] args)
        {
            new RawDataDAO().ProcessRawData(args[0], args[1], int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]));
        }
    }
}
