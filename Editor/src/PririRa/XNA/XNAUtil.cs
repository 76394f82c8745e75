/*
 * Measures frame time with the Windows performance counter and keeps a frames-per-second average,
 * all in static state. UpdateTimer, called once per frame, starts the counter on first use and
 * turns the tick difference since the last update into seconds. Wait and Resume mark a span whose
 * length is saved in lostTime and taken out of the next elapsed value. FPS counts one frame each
 * time it is read and recomputes the average once at least a second of elapsed time has built up.
 */
using System;

using System.Runtime.InteropServices;
using System.Security;

namespace PririRa.XNA
{
    /// <summary>
    /// High resolution timer and frame rate helper.
    /// </summary>
    public sealed class XNAUtil {
        [DllImport("kernel32")]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool QueryPerformanceFrequency(ref long PerformanceFrequency);

        [DllImport("kernel32")]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool QueryPerformanceCounter(ref long PerformanceCount);

        //Private static variables
        private static long tickFreq;  //The frequency of the Timer (called performance counter)
        /// <summary>
        /// Both lastTickCount and currTick stay 0 until the first UpdateTimer, so ElapsedTickCount
        /// reads 0 until then.
        /// </summary>
        private static long lastTickCount;      //The tick count at the previous update
        private static long currTick;      //The tick count at the latest update
        /// <summary>
        /// Counter ticks paused by Wait and Resume; they can add up over several pauses and are
        /// cleared only by the next UpdateTimer.
        /// </summary>
        private static long lostTime = 0;   //The time lost since the last elapsed number that we got
        private static bool TimerInitialized = false;//Has the timer been initialized yet?
        private static long stoppedSince = 0;//The time we have stopped the timer at

        //FPS variables
        private static int frameCount = 0;
        private static float fps = 0;
        private static float timeElapsed = 0;
        /// <summary>
        /// Float seconds between the last two UpdateTimer calls, with paused time removed.
        /// </summary>
        private static float elapsed = 0;
        private static int waitCount = 0;

        /// <summary>
        /// The time elapsed since last frame was rendered.
        /// </summary>
        public static float TimeElapsed {
            get { return elapsed; }
            set { elapsed = value; }
        }
        /// <summary>
        /// Gets the current number of ticks since the timer was started.
        /// </summary>
        public static Int64 CurrentTickCount {
            get { return currTick; }
        }

        /// <summary>
        /// Gets the number of ticks elapsed since the timer was last updated.
        /// </summary>
        public static Int64 ElapsedTickCount {
            get { return currTick - lastTickCount; }
        }

        /// <summary>
        /// Gets the frames rendered in one second.
        /// </summary>
        public static float FPS {
            // Reading this property changes state: it adds elapsed and counts a frame, so it
            // should be read once per frame.
            get {
                timeElapsed += elapsed;
                ++frameCount;

                // Check to see if last call is one second ago
                if (timeElapsed >= 1.0f) {
                    // For example, 61 reads over 1.02 seconds give 61 / 1.02, about 59.8 frames
                    // per second, and the totals restart from zero.
                    fps = (frameCount / timeElapsed);
                    timeElapsed = 0.0f;
                    frameCount = 0;
                }

                // return Frames per second
                return fps;
            }
        }

        /// <summary>
        /// Stops the timer from updating its internal sequence.
        /// </summary>
        public static void Wait() {
            // Nested calls only raise the count, so the pause starts at the outermost Wait.
            if (waitCount == 0) {
                stoppedSince = Timer_GetCurrentCount();
            }
            ++waitCount;
        }

        /// <summary>
        /// Resumes the timer from stop.
        /// </summary>
        public static void Resume() {
            // Only the Resume that brings the count back to zero adds the paused ticks to
            // lostTime.
            if ((--waitCount) == 0 && stoppedSince != 0) {
                lostTime += Timer_GetCurrentCount() - stoppedSince;
                stoppedSince = 0;
            }
        }

        /// <summary>
        /// Updates the timer's internal variables
        /// </summary>
        public static void UpdateTimer() {
            //If the timer wasn't initialized, initialize it first
            if (!TimerInitialized) {

                // The counter frequency is read once and kept, since every later seconds value
                // divides by it.
                if (!QueryPerformanceFrequency(ref tickFreq))
                    throw new ApplicationException("Failed to query for the performance frequency!");

                //Get the initial current count
                currTick = Timer_GetCurrentCount();

                TimerInitialized = true;
            }
            //Get the current tick count.
            long t = Timer_GetCurrentCount();
            // On the first call currTick was set just above, so the first elapsed value is close
            // to zero.
            elapsed = t - currTick;

            //See if we were waiting, if that's so, we take lost time into account.
            if (lostTime > 0) {
                elapsed -= lostTime;
                lostTime = 0;
            }
            // Ticks become seconds; with a frequency of 10,000,000 ticks per second, 166,667 ticks
            // give about 0.0167 seconds.
            elapsed = elapsed / (float)tickFreq;

            lastTickCount = currTick;
            currTick = t;
        }

        /// <summary>
        /// Returns the current value of the performance counter.
        /// </summary>
        private static long Timer_GetCurrentCount() {
            long t = 0;

            //Get the tick count
            if (!QueryPerformanceCounter(ref t))
                throw new ApplicationException("Failed to query performance counter!");

            return t;
        }
    }
}
