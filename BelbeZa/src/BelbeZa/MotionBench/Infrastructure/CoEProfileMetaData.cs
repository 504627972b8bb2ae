/*
 * CoE meta data: carries the first object description beside the ProfileId that
 * CoEProfileData.InitProfileMetaData sets.
 */
using System.Linq.Expressions;
using BelbeZa.MotionBench.Devices.Domain.Profiles;

namespace BelbeZa.MotionBench.Infrastructure
{
    public class CoEProfileMetaData:ProfileMetaData
    {
        public coe_object_description ObjectDescription { get; set; }

        public override ProfileId ProfileId { get; set; }
    }
}
