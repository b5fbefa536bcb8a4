using System;

namespace DAO
{
    /// <summary>
    /// Technical indicators over price arrays in date order, oldest first; i is the day.
    /// </summary>
    public class IndicatorsDAO
    {
        /// <summary>
        /// Rate of change in percent between day i and day i + n, with the earlier day as the base.
        /// </summary>
        public static double CalculateROC(double[] close, int i, int n)
        {
            if (n > 0)
            {
                return (close[i + n] - close[i]) / close[i] * 100;
            }
            return (close[i] - close[i + n]) / close[i + n] * 100;
        }

        /// <summary>
        /// Exponential moving average at day i, smoothing 2 / (period + 1), started at close[0].
        /// </summary>
        public static double CalculateEMA(double[] close, int i, int period)
        {
            return CalculateEMASeries(close, i, period)[i];
        }

        /// <summary>
        /// Rate of change between day i and day i + n of the EMA series with the given period.
        /// </summary>
        public static double CalculateROCofEMA(double[] close, int i, int n, int period)
        {
            return CalculateROC(CalculateEMASeries(close, Math.Max(i, i + n), period), i, n);
        }

        /// <summary>
        /// Returns { middle, upper, lower }: the mean of the period closes up to day i, plus and
        /// minus k times their population standard deviation.
        /// </summary>
        public static double[] CalculateBB(double[] close, int i, int period, double k)
        {
            double sum = 0;
            for (int t = i - period + 1; t <= i; t++)
            {
                sum += close[t];
            }
            double middle = sum / period;

            double squares = 0;
            for (int t = i - period + 1; t <= i; t++)
            {
                squares += (close[t] - middle) * (close[t] - middle);
            }
            double deviation = Math.Sqrt(squares / period);

            return new double[] { middle, middle + k * deviation, middle - k * deviation };
        }

        /// <summary>
        /// Returns { MACD, signal line }: EMA(fast) - EMA(slow) at day i, and the EMA with period
        /// signal of that difference from day 0 to i.
        /// </summary>
        public static double[] CalculateMACD(double[] close, int i, int fast, int slow, int signal)
        {
            double[] fastEMA = CalculateEMASeries(close, i, fast);
            double[] slowEMA = CalculateEMASeries(close, i, slow);
            double[] macd = new double[i + 1];

            for (int t = 0; t <= i; t++)
            {
                macd[t] = fastEMA[t] - slowEMA[t];
            }

            return new double[] { macd[i], CalculateEMASeries(macd, i, signal)[i] };
        }

        /// <summary>
        /// Relative strength index over the period day-to-day changes ending at day i.
        /// </summary>
        public static double CalculateRSI(double[] close, int i, int period)
        {
            double gains = 0;
            double losses = 0;

            for (int t = i - period + 1; t <= i; t++)
            {
                double change = close[t] - close[t - 1];
                if (change > 0)
                {
                    gains += change;
                }
                else
                {
                    losses -= change;
                }
            }

            return 100 - 100 / (1 + gains / losses);
        }

        /// <summary>
        /// Money flow index over the period days ending at day i, from the typical price
        /// (high + low + close) / 3 times the volume.
        /// </summary>
        public static double CalculateMFI(double[] close, double[] high, double[] low, long[] vol, int i, int period)
        {
            double positive = 0;
            double negative = 0;

            for (int t = i - period + 1; t <= i; t++)
            {
                double typical = (high[t] + low[t] + close[t]) / 3;
                double previous = (high[t - 1] + low[t - 1] + close[t - 1]) / 3;

                if (typical > previous)
                {
                    positive += typical * vol[t];
                }
                else if (typical < previous)
                {
                    negative += typical * vol[t];
                }
            }

            return 100 - 100 / (1 + positive / negative);
        }

        /// <summary>
        /// Aroon up over close[i - period .. i]: 100 * (period - days since the highest close) / period,
        /// the latest day winning a tie.
        /// </summary>
        public static double CalculateAroonUp(double[] close, int i, int period)
        {
            int highest = i - period;
            for (int t = i - period; t <= i; t++)
            {
                if (close[t] >= close[highest])
                {
                    highest = t;
                }
            }
            return 100.0 * (period - (i - highest)) / period;
        }

        /// <summary>
        /// Aroon down over close[i - period .. i]: 100 * (period - days since the lowest close) / period,
        /// the latest day winning a tie.
        /// </summary>
        public static double CalculateAroonDown(double[] close, int i, int period)
        {
            int lowest = i - period;
            for (int t = i - period; t <= i; t++)
            {
                if (close[t] <= close[lowest])
                {
                    lowest = t;
                }
            }
            return 100.0 * (period - (i - lowest)) / period;
        }

        /// <summary>
        /// Williams %R over the period days ending at day i: (HH - close[i]) / (HH - LL) * -100.
        /// </summary>
        public static double CalculateWilliam(double[] close, double[] high, double[] low, int i, int period)
        {
            double highest = high[i];
            double lowest = low[i];

            for (int t = i - period + 1; t <= i; t++)
            {
                highest = Math.Max(highest, high[t]);
                lowest = Math.Min(lowest, low[t]);
            }

            return (highest - close[i]) / (highest - lowest) * -100;
        }

        /// <summary>
        /// The EMA of values for days 0 to i, started at values[0].
        /// </summary>
        private static double[] CalculateEMASeries(double[] values, int i, int period)
        {
            double smoothing = 2.0 / (period + 1);
            double[] ema = new double[i + 1];

            ema[0] = values[0];
            for (int t = 1; t <= i; t++)
            {
                ema[t] = smoothing * values[t] + (1 - smoothing) * ema[t - 1];
            }

            return ema;
        }
    }
}
