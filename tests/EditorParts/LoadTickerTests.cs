/*
 * Tests that the loading ticker stays hidden for a short load, and appears with the asset name for
 * a longer one. After EndLoad it hides and disposes itself. Both tests poll its properties with
 * WaitFor because the ticker changes them on its own timing, not when the test calls it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Xunit;
using LoadTicker = Editor.Editor.LoadTicker;

namespace Tests.EditorParts
{
    public class LoadTickerTests
    {
        /// <summary>
        /// Polls condition every 20 ms and returns true once it holds, or false once more than
        /// millis have passed. The condition is checked before the clock, so a condition already
        /// true returns at once.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int millis)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > millis)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void ALoadEndedWithinASecondNeverShowsTheDialog()
        {
            LoadTicker ticker = new LoadTicker();
            ticker.StartLoading("Models\\quick");
            Thread.Sleep(200);
            ticker.EndLoad();
            Assert.False(WaitFor(delegate { return ticker.Visible; }, 2000));
            Assert.False(ticker.StillLoading);
            ticker.Dispose();
        }

        [Fact]
        public void ALongerLoadShowsTheAssetUntilEndLoad()
        {
            LoadTicker ticker = new LoadTicker();
            ticker.StartLoading("Models\\slow");
            Thread.Sleep(700);
            Assert.False(ticker.Visible);
            Assert.True(WaitFor(delegate { return ticker.Visible; }, 5000));
            Assert.Equal("Models\\slow", ticker.Asset);
            Thread.Sleep(300);
            ticker.EndLoad();
            Assert.True(WaitFor(delegate { return !ticker.Visible && ticker.IsDisposed; }, 5000));
        }
    }
}
