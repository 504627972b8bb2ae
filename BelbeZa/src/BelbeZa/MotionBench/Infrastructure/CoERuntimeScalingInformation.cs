/*
 * Keeps per-index scaling parameters (Rx and Tx mantissa and shift) for CoE values. Each index is
 * stored at most once, and GetScalingData returns neutral values for indexes that were never
 * added.
 */
using System;
using System.Collections.Generic;
using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.Infrastructure
{
    public class CoERuntimeScalingInformation : RuntimeScalingInformation
    {
        public struct ScalingData
        {
            public UInt32 RxMantissa;
            public UInt32 RxShift;
            public UInt32 TxMantissa;
            public UInt32 TxShift;
            public ScalingObject ScalingObject;
        }

        private Dictionary<int, ScalingData> scalingDataList = new Dictionary<int, ScalingData>();

        /// <summary>
        /// Gets or sets a value indicating whether this instance has scaling.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has scaling; otherwise, <c>false</c>.
        /// </value>
        public bool HasScaling
        {
            get;
            set;
        }

        public void AddScalingData(int index, UInt32 scalingRxMantissa, UInt32 scalingRxShift, UInt32 scalingTxMantissa, UInt32 scalingTxShift)
        {
            // The first entry wins: a second add for the same index is ignored rather than
            // replacing the stored data.
            if (!this.scalingDataList.ContainsKey(index))
            {
                ScalingData scalingData = new ScalingData { RxMantissa = scalingRxMantissa, RxShift = scalingRxShift, TxMantissa = scalingTxMantissa, TxShift = scalingTxShift };

                this.scalingDataList.Add(index, scalingData);
            }
        }

        public void AddScalingData(int index, ScalingData scalingData)
        {
            if (!this.scalingDataList.ContainsKey(index))
            {
                
                this.scalingDataList.Add(index, scalingData);
            }
        }

        public ScalingData GetScalingData(int index)
        {
            ScalingData scalingData;
            if (this.scalingDataList.ContainsKey(index))
            {
                scalingData = this.scalingDataList[index];
            }
            else
            {
                // An unknown index gets mantissa 1 and shift 0 on both sides, with ScalingObject
                // at its default. Nothing is added to the list here, so a later AddScalingData for
                // this index still takes effect.
                scalingData = new ScalingData{RxMantissa = 1, RxShift = 0, TxMantissa = 1, TxShift = 0};
            }
            return scalingData;
        }
    }
}
