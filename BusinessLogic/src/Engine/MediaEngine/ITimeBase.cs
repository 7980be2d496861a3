/*
 * Three ITimeBase forms give still positions as percentages, as seconds or as a frame count, and
 * ToString turns each into text. For example, positions {0, 50, 100} print as "0%,50%,100%".
 */
using BusinessLogic.Interfaces;
using System.Globalization;
using System.Linq;

namespace BusinessLogic.Engine.MediaEngine
{
    public class PercentageTimeBase : ITimeBase
    {
        public int[] Positions;

        public override string ToString()
        {
            return string.Join("%,", Positions) + "%";
        }

        public PercentageTimeBase(int[] positions)
        {
            Positions = positions;
        }

        /// <summary>
        /// Zero stills gives {0, 50, 100}. Inner steps use integer division, so four stills with
        /// offset give delta 90/3=30 and positions 5, 35, 65, 95, while four without offset give 0,
        /// 33, 66, 100. With a single still, index 0 is also the last, so it ends up 95 or 100.
        /// </summary>
        public PercentageTimeBase(int numberOfStills, bool offset)
        {
            if (numberOfStills == 0)
            {
                Positions = new int[] { 0, 50, 100 };
            }
            else
            {
                Positions = new int[numberOfStills];
                if (offset)
                {
                    Positions[0] = 5;
                    Positions[numberOfStills - 1] = 95;
                }
                else
                {
                    Positions[0] = 0;
                    Positions[numberOfStills - 1] = 100;
                }

                if (numberOfStills > 2)
                {
                    int numberOfStepsBetweenExtremes = numberOfStills - 2;
                    int positionDelta = (offset ? 90 : 100) / (numberOfStepsBetweenExtremes + 1);
                    for (int i = 1; i <= numberOfStepsBetweenExtremes; i++)
                    {
                        Positions[i] = Positions[0] + (positionDelta * i);
                    }
                }
            }
        }
    }

    public class SecondsTimeBase : ITimeBase
    {
        public double[] Seconds;

        public override string ToString()
        {
            return string.Join(",", Seconds.Select(s => s.ToString("0.00", CultureInfo.InvariantCulture)).ToArray()) ?? "";
        }

        /// <summary>
        /// For offset 2, duration 12 and three stills, delta is (12-4)/2=4, giving 2, 6 and 10,
        /// printed as "2.00,6.00,10.00". The loop also rewrites the last slot with offset plus
        /// (n-1) times delta.
        /// </summary>
        public SecondsTimeBase(int offset, double duration, int numberOfStills)
        {
            Seconds = new double[numberOfStills];
            Seconds[0] = offset;
            Seconds[numberOfStills - 1] = (duration - offset);
            double positionDelta = ((duration - offset * 2) / (numberOfStills - 1));
            for (int i = 1; i < numberOfStills; i++)
            {
                Seconds[i] = (offset + i * positionDelta);
            }
        }
    }

    public class FramesTimeBase : ITimeBase
    {
        public int Frames;

        public override string ToString()
        {
            return Frames.ToString();
        }

        public FramesTimeBase(int frames)
        {
            Frames = frames;
        }
    }
}
