/*
 * Turns CoE profile data into device parameters: each subindex entry of each object under a
 * CoE-described variable becomes one LogicalParameter carrying its read-only flag, object,
 * identifier and display name. Profile data of any other kind yields an empty array.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LORREVEX.DB;

    /// <summary>
    /// A CoE parameter factory
    /// </summary>
    public class CoeParameterFactory : IParameterFactory
    {
        public DeviceParameter[] CreateParameters(Infrastructure.ProfileData profileData, Device device)
        {
            var coe = profileData as Infrastructure.CoEProfileData;
            var result = new List<DeviceParameter>();

            if (coe != null)
            {
                foreach (var variableDesc in coe.CommsProfile.variable_list)
                {
                    var coeDescription = variableDesc.Item as Infrastructure.coe_description;

                    // Null when the variable has no characteristic or already has a display name,
                    // so existing names are not overwritten.
                    var dbCharacteristic = GetCharacteristicIfDisplayNameEmpty(device, variableDesc.name);

                    if (coeDescription != null && coeDescription.object_list != null)
                    {
                        foreach (var objDescription in coeDescription.object_list)
                        {
                            foreach (var subIndexInfo in objDescription.subindex_entry)
                            {
                                // The index is parsed as hexadecimal and the subindex as decimal,
                                // so "6040" and "2" give ProfileId(24640, 2). The subindex name is
                                // preferred over the object name.
                                var profileMetaData = new Infrastructure.CoEProfileMetaData
                                {
                                    IsReadonly = subIndexInfo.@readonly,
                                    ObjectDescription = objDescription,
                                    ProfileId = new Infrastructure.ProfileId(Convert.ToInt32(objDescription.index, 16), Convert.ToInt32(subIndexInfo.subindex, 10)),
                                    DisplayName = subIndexInfo.name ?? objDescription.name
                                };

                                // Set on every pass, so the characteristic keeps the display name
                                // of the last subindex processed for this variable.
                                if (dbCharacteristic != null)
                                {
                                    dbCharacteristic.DisplayedName = profileMetaData.DisplayName;
                                }

                                // Objects with several entries map to array elements at SubIndex -
                                // 1, so subindex 1 is element 0; single-entry objects become
                                // scalar parameters.
                                var parameter = objDescription.subindex_entry.Length > 1 ?
                                                new Parameter(variableDesc.name, profileMetaData.ProfileId.SubIndex - 1) :
                                                new Parameter(variableDesc.name);

                                result.Add(new LogicalParameter(parameter, profileMetaData, device));
                            }
                        }
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the characteristic only when the name is registered and its DisplayedName is
        /// null or empty; otherwise returns null.
        /// </summary>
        private static LORREVEX_DBCharacteristic GetCharacteristicIfDisplayNameEmpty(Device device, string varName)
        {
            LORREVEX_DBCharacteristic dbCharacteristic = null;

            if (device.BaseDevice.rtCharacteristics.ContainsKey(varName) && string.IsNullOrEmpty(device.BaseDevice.rtCharacteristics[varName].dbCharacteristic.DisplayedName))
            {
                dbCharacteristic = device.BaseDevice.rtCharacteristics[varName].dbCharacteristic;
            }

            return dbCharacteristic;
        }
    }
}
