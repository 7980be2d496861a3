/*
 * Tracks throughput from timed byte counts. It exposes current and average speed, a remaining-time
 * estimate and the recorded data points.
 */
using System;
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{
    public interface ISpeed
    {
        long Currentspeed { get; }
        long AverageSpeed { get; }
        TimeSpan ExpectedTimeRemaining { get; }
        List<Tuple<TimeSpan, long>> DataPoints { get; }
        void UpdateSpeed(TimeSpan elapsed, long bytesProcessed);
    }
}
