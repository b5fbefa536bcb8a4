/*
 * Checks each indicator against small hand-worked arrays; several put an outlier at day 0 just
 * outside the window a method reads, so reading that day would change the result.
 */
using System;
using DAO;
using Xunit;

namespace BackEnd.Tests
{
    public class IndicatorsDAOTests
    {
        [Fact]
        public void ROCTakesTheEarlierDayAsTheBase()
        {
            double[] close = { 100, 110, 99 };

            // Positive n divides by close[i]: 10 / 100 gives 10; negative n divides by close[i +
            // n]: -11 / 110 gives -10 and -1 / 100 gives -1.
            Assert.Equal(10, IndicatorsDAO.CalculateROC(close, 0, 1), 9);
            Assert.Equal(-10, IndicatorsDAO.CalculateROC(close, 2, -1), 9);
            Assert.Equal(-1, IndicatorsDAO.CalculateROC(close, 2, -2), 9);
        }

        [Fact]
        public void EMAStartsAtTheFirstCloseAndFeedsROCofEMAAndMACD()
        {
            // Smoothing 1/2: EMA 10, 15, 22.5. Fast period 1 is the close, so MACD is 0, 5, 7.5
            // and its 3-period signal line 0, 2.5, 5.
            double[] close = { 10, 20, 30 };

            Assert.Equal(10, IndicatorsDAO.CalculateEMA(close, 0, 3), 9);
            Assert.Equal(22.5, IndicatorsDAO.CalculateEMA(close, 2, 3), 9);
            // The EMA series is built up to day 2, and 22.5 against the starting 10 is a 125
            // percent rise.
            Assert.Equal(125, IndicatorsDAO.CalculateROCofEMA(close, 0, 2, 3), 9);
            Assert.Equal(new double[] { 7.5, 5 }, IndicatorsDAO.CalculateMACD(close, 2, 1, 3, 3));
        }

        [Fact]
        public void BBUsesThePopulationDeviationOfTheWindow()
        {
            double[] close = { 100, 2, 4, 4, 4, 5, 5, 7, 9 };

            // Days 1 to 8 average 5 and their squared deviations sum to 32, so the deviation is
            // sqrt(32 / 8) = 2 and the bands are 5 plus and minus 4.
            Assert.Equal(new double[] { 5, 9, 1 }, IndicatorsDAO.CalculateBB(close, 8, 8, 2.0));
        }

        [Fact]
        public void RSIAndMFIWeighUpDaysAgainstDownDaysInTheWindow()
        {
            // Changes in the window: +2, -1, +3, 0; the drop before it is left out.
            double[] close = { 50, 10, 12, 11, 14, 14 };
            Assert.Equal(100 - 100 / 6.0, IndicatorsDAO.CalculateRSI(close, 4, 3), 9);

            // Typical price is close + 1: flows +13 * 2, -12 * 3, +15 * 4, and none on the flat day.
            double[] high = { 53, 13, 15, 14, 17, 17 };
            long[] vol = { 1, 1, 2, 3, 4, 5 };
            // Low is close itself; flows of 86 up and 36 down give 100 - 100 / (1 + 86 / 36),
            // which is 100 * 86 / 122.
            Assert.Equal(100.0 * 86 / 122, IndicatorsDAO.CalculateMFI(close, high, close, vol, 5, 4), 9);
        }

        [Fact]
        public void AroonCountsDaysSinceTheExtremeIncludingDayIMinusPeriod()
        {
            double[] close = { 2, 9, 3, 9, 4, 6 };

            // The 9 on day 3 beats the tie on day 1 and is two days back, so 100 * 3 / 5 = 60; the
            // low 2 on day 0 is five days back, which gives 0.
            Assert.Equal(60, IndicatorsDAO.CalculateAroonUp(close, 5, 5), 9);
            Assert.Equal(0, IndicatorsDAO.CalculateAroonDown(close, 5, 5), 9);
        }

        [Fact]
        public void WilliamPlacesTheCloseBetweenTheWindowsHighestHighAndLowestLow()
        {
            double[] close = { 10, 10, 10, 10 };
            double[] high = { 30, 12, 11, 13 };
            double[] low = { 0, 8, 9, 7 };

            // Days 1 to 3 give a highest high of 13 and a lowest low of 7, so (13 - 10) / 6 * -100
            // = -50.
            Assert.Equal(-50, IndicatorsDAO.CalculateWilliam(close, high, low, 3, 3), 9);
        }
    }
}
