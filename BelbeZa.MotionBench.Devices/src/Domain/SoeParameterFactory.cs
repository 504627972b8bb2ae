/*
 * Turns SoE profile data into device parameters, one for each variable described as SoE. Profile
 * data of any other kind yields an empty array.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System.Collections.Generic;
    using System.Linq;
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// A SoE parameter factory
    /// </summary>
    public class SoeParameterFactory : IParameterFactory
    {
        public DeviceParameter[] CreateParameters(Infrastructure.ProfileData profileData, Device device)
        {
            var soe = profileData as Infrastructure.SoEProfileData;
            var result = new List<DeviceParameter>();

            if (soe != null)
            {
                foreach (var variableDesc in soe.CommsProfile.variable_list)
                {
                    if (variableDesc.Item is Infrastructure.soe_description)
                    {
                        var profileMetaData = new Infrastructure.SoEProfileMetaData { Name = variableDesc.name };

                        // Populates the metadata before ProgramLengthName is checked; the new
                        // object sets only Name itself.
                        profileData.InitProfileMetaData(profileMetaData);

                        // A ProgrammedLengthParameter throws when its length name is empty or
                        // missing from the device, which aborts the whole call.
                        DeviceParameter deviceParaemter = profileMetaData.ProgramLengthName != null ?
                            new ProgrammedLengthParameter(new Parameter(variableDesc.name), device) :
                            new DeviceParameter(new Parameter(variableDesc.name), device);

                        if (deviceParaemter.ParameterType.IsArray)
                        {
                            // Array-typed parameters start at element 0.
                            deviceParaemter.Index = 0;
                        }

                        result.Add(deviceParaemter);
                    }
                }
            }

            return result.ToArray();
        }
    }
}
