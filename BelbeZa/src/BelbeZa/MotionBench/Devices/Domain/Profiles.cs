// Namespace named by the using lines of ProfileData, ProfileFactory and CoEProfileMetaData; the
// profile types they use (comms_profile_type and its parts) live in BelbeZa.MotionBench.Infrastructure.
namespace BelbeZa.MotionBench.Devices.Domain.Profiles
{
}
