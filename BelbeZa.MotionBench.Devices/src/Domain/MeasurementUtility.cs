using System;
using System.Linq;

namespace BelbeZa.MotionBench.Devices.Domain
{
    // This class is for use to align time stamps. For example, if you have two data series that you wish to 
    // draw on a single XY graph, need both the lists of data points to have the same number of elements and the
    // same time stamps. As it is possible that that may not be the case, this class can be used to give you 
    // lists of data points of the same length with time stamps aligned that are based off the ones provided.
    // NOTE: This class does not do any interpolation, so will not generate new data points or time stamps

    static public class MeasurementUtility
    {
        /// <summary>
        /// Results are only assigned when an aligned run exists. Otherwise the ref arguments keep
        /// whatever they held before, including when either input is empty.
        /// </summary>
        static public void AlignTimeStamps(MeasurementSample[] measurement1SamplesIn, MeasurementSample[] measurement2SamplesIn, ref MeasurementSample[] measurement1SamplesResult, ref MeasurementSample[] measurement2SamplesResult)
        {
            if (measurement1SamplesIn.Length != 0 && measurement2SamplesIn.Length != 0)
            {
                // Series 1 starts later, so its first timestamp is looked for inside series 2, and
                // series 1 is then copied from index 0.
                if (measurement1SamplesIn[0].Timestamp > measurement2SamplesIn[0].Timestamp)
                {
                    // If the start is never found, firstIndex stays -1 and count stays 0, so
                    // nothing is copied.
                    int firstIndex = -1;
                    // The scan index i runs over series 2 and the matched index over series 1,
                    // each limited to the length of its own series.
                    int index = 1;
                    int count = 0;
                    // The scan ends at the first mismatch after the match. Series 1 at 5,6,7 and
                    // series 2 at 3,4,5,6,7 gives firstIndex 2 and count 3.
                    for (int i = 0; ((i < measurement2SamplesIn.Length) && (firstIndex == -1 || index < measurement1SamplesIn.Length)); i++)
                    {
                        if (firstIndex == -1)
                        {
                            if (measurement2SamplesIn[i].Timestamp == measurement1SamplesIn[0].Timestamp)
                            {
                                firstIndex = i;
                                count++;
                            }
                        }
                        else if (measurement2SamplesIn[i].Timestamp == measurement1SamplesIn[index].Timestamp)
                        {
                            index++;
                            // Count includes the first match, so in the example above the
                            // result is 5,6,7.
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    int countRes = Math.Min(count, measurement1SamplesIn.Length);

                    if (countRes > 0)
                    {
                        measurement1SamplesResult = new MeasurementSample[countRes];
                        measurement2SamplesResult = new MeasurementSample[countRes];

                        Array.Copy(measurement1SamplesIn, measurement1SamplesResult, countRes);
                        Array.Copy(measurement2SamplesIn, firstIndex, measurement2SamplesResult, 0, countRes);
                    }
                }
                else if (measurement1SamplesIn[0].Timestamp < measurement2SamplesIn[0].Timestamp)
                {
                    // This branch mirrors the one above with the two series swapped. Here series 2
                    // starts later and is found inside series 1.
                    int firstIndex = -1;
                    int index = 1;
                    int count = 0;
                    for (int i = 0; ((i < measurement1SamplesIn.Length) && (firstIndex == -1 || index < measurement2SamplesIn.Length)); i++)
                    {
                        if (firstIndex == -1)
                        {
                            if (measurement1SamplesIn[i].Timestamp == measurement2SamplesIn[0].Timestamp)
                            {
                                firstIndex = i;
                                count++;
                            }
                        }
                        else if (measurement1SamplesIn[i].Timestamp == measurement2SamplesIn[index].Timestamp)
                        {
                            index++;
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    int countRes = Math.Min(count, measurement2SamplesIn.Length);

                    if (countRes > 0)
                    {
                        measurement1SamplesResult = new MeasurementSample[countRes];
                        measurement2SamplesResult = new MeasurementSample[countRes];

                        Array.Copy(measurement1SamplesIn, firstIndex, measurement1SamplesResult, 0, countRes);
                        Array.Copy(measurement2SamplesIn, measurement2SamplesResult, countRes);
                    }
                }
                else
                {
                    // When the first timestamps are equal, the shorter length is taken as-is and
                    // later timestamps are not compared.
                    int countRes = Math.Min(measurement2SamplesIn.Length, measurement1SamplesIn.Length);

                    if (countRes > 0)
                    {
                        measurement1SamplesResult = new MeasurementSample[countRes];
                        measurement2SamplesResult = new MeasurementSample[countRes];

                        Array.Copy(measurement1SamplesIn, measurement1SamplesResult, countRes);
                        Array.Copy(measurement2SamplesIn, measurement2SamplesResult, countRes);
                    }
                }
            }
        }
    }
}
