/*
 * Estimates processing speed and remaining time from cumulative byte counts, each reported with
 * its elapsed time. Each UpdateSpeed call appends a data point, then moves a rolling-window start
 * index forward so the window spans at least five seconds once that much time has passed. It then
 * recomputes current speed over that window, average speed since time zero, and time remaining.
 * The start index never moves backward, so each search resumes where the previous one left it. Any
 * exception during an update is discarded, and values not yet recomputed keep their old contents.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLogic.Logic
{
    public class Speed : ISpeed
    {
        /// <summary>
        /// Minimum width of the rolling window for Currentspeed, in seconds.
        /// </summary>
        private const int SPEEDINTERVAL = 5;
        /// <summary>
        /// Expected total bytes; the remaining-time estimate subtracts the latest cumulative count
        /// from it.
        /// </summary>
        private long m_TotalBytesToProcess;
        /// <summary>
        /// Index into DataPoints of the point used as the window's start.
        /// </summary>
        private int m_IndexOfRollingInterval;
        public long Currentspeed { get; private set; }
        public long AverageSpeed { get; private set; }
        public TimeSpan ExpectedTimeRemaining { get; private set; }

        public List<Tuple<TimeSpan, long>> DataPoints { get; private set; } // <Timestep, Bytesprocessed>


        public Speed(long totalBytesToProcess)
        {
            m_TotalBytesToProcess = totalBytesToProcess;
            DataPoints = new List<Tuple<TimeSpan, long>>();
            // A seed point at zero time and zero bytes gives the first update a baseline for both
            // the window and the average.
            DataPoints.Add(new Tuple<TimeSpan, long>(new TimeSpan(), 0));
            m_IndexOfRollingInterval = 0;
        }

        public void UpdateSpeed(TimeSpan elapsed, long bytesProcessed)
        {
            try
            {
                // bytesProcessed is treated as cumulative: current speed comes from the difference
                // between two points, and the average from the latest point alone.
                DataPoints.Add(new Tuple<TimeSpan, long>(elapsed, bytesProcessed));
                DetermineRollingIntervalIndex(SPEEDINTERVAL, elapsed.TotalMilliseconds);
                CalculateSpeed();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calculate the current speed over the last 5 seconds.
        /// </summary>
        private void CalculateSpeed()
        {
            int index = m_IndexOfRollingInterval;
            // Window length in ms from the start point to the newest point. A repeated timestamp
            // gives zero here, so Currentspeed is not updated.
            long time = (long)(DataPoints[DataPoints.Count - 1].Item1.TotalMilliseconds - DataPoints[index].Item1.TotalMilliseconds);
            long amount = DataPoints[DataPoints.Count - 1].Item2 - DataPoints[index].Item2;
            if (time > 0)
            {
                // Scaling runs before the integer division. For example, 12,000 bytes over 4,000
                // ms gives 12,000,000 / 4,000 = 3,000 bytes/s.
                Currentspeed = (amount * 1000) / time; // rescale to seconds. i.e. bytes per second
            }
            if (DataPoints.Last().Item1.TotalSeconds > 0)
            {
                // Average since time zero; for example, 50,000,000 bytes after 10 s gives
                // 5,000,000 bytes/s.
                AverageSpeed = (long)(DataPoints.Last().Item2 / DataPoints.Last().Item1.TotalSeconds);
            }
            if(Currentspeed > 0)
            {
                // Integer division in whole seconds drops the fraction; for example, 7,000 bytes
                // left at 3,000 bytes/s gives 2 s.
                ExpectedTimeRemaining = TimeSpan.FromSeconds((m_TotalBytesToProcess - DataPoints.Last().Item2) / Currentspeed);
            }
            // Covers the case where Currentspeed is zero on the final update, which would
            // otherwise keep the previous estimate.
            if(DataPoints.Last().Item2 == m_TotalBytesToProcess)
            {
                ExpectedTimeRemaining = TimeSpan.FromSeconds(0);
            }
        }

        /// <summary>
        /// Calculates the needed index for calculating the rolling speed over the last x seconds
        /// </summary>
        private void DetermineRollingIntervalIndex(int intervalInSeconds, double totalMilliseconds)
        {
            int tempIndex = m_IndexOfRollingInterval;
            if (DataPoints.Count > 0)
            {
                // Scans from the current start up to, but not including, the newest point, which
                // was just added.
                for (int i = m_IndexOfRollingInterval; i < (DataPoints.Count - 1); i++)
                {
                    // The start becomes the newest point more than five seconds older than now.
                    // With points at 0, 2, 4 and 9 s and now 9 s, it picks the 2 s point, so the
                    // window is 7 s. A gap of exactly 5,000 ms neither moves the start nor stops
                    // the scan.
                    if (totalMilliseconds - DataPoints[i].Item1.TotalMilliseconds > (intervalInSeconds * 1000))
                    {
                        tempIndex = i;
                    }
                    if (totalMilliseconds - DataPoints[i].Item1.TotalMilliseconds < (intervalInSeconds * 1000))
                    {
                        // Once a point lies inside the window, every later point is newer, so none
                        // of them can move the start.
                        i = DataPoints.Count + 1; // break loop on next loop
                    }
                }
                m_IndexOfRollingInterval = tempIndex;
            }
        }

    }
}
