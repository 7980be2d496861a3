/*
 * Tracks processing speed from elapsed time and byte counts fed in through UpdateSpeed, and
 * exposes current and average speed, the time remaining and the recorded samples.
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
