using System;
using System.Globalization;
using System.Threading;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Fifteen-digit ids made of the UTC time (yyMMddHHmmss) and a three-digit sequence within the
    /// second, so they grow with time, stay unique within the process and are exact as JavaScript numbers.
    /// </summary>
    public class DateTimeIdGenerator : IdGenerator
    {
        private const int MaxSequence = 1000;
        private readonly object lockObject = new object();
        private long lastTimestamp;
        private int sequence;

        protected override long NextLong()
        {
            lock (lockObject)
            {
                long timestamp = CurrentTimestamp();
                if (timestamp < lastTimestamp)
                    timestamp = lastTimestamp;

                if (timestamp == lastTimestamp)
                {
                    sequence++;
                    if (sequence >= MaxSequence)
                    {
                        // The sequence of this second is used up: wait for the next one.
                        while ((timestamp = CurrentTimestamp()) <= lastTimestamp)
                            Thread.Sleep(10);
                        sequence = 0;
                    }
                }
                else
                {
                    sequence = 0;
                }

                lastTimestamp = timestamp;
                return timestamp * MaxSequence + sequence;
            }
        }

        private static long CurrentTimestamp()
        {
            return long.Parse(DateTime.UtcNow.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }
}
