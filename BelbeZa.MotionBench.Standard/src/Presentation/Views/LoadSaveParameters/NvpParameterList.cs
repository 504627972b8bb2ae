using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParameters
{
    /// <summary>
    /// A list of parameter ids (IDNs) of the drive's non-volatile memory lists (all storable,
    /// selected, stored), each shown as "(IDN) name".
    /// </summary>
    internal static class NvpParameterList
    {
        public const string All = "OSNVP_au16OperationalDataList_All";
        public const string Selected = "OSNVP_au16OperationalDataList_Selected";
        public const string Stored = "OSNVP_au16OperationalDataList_Stored";

        public static List<int> Read(Drive drive, string listName)
        {
            var parameter = new Parameter(listName);
            using (var reader = drive.CreateReader())
            {
                if (!reader.Read(parameter))
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' could not be read.", listName));
                }
            }

            return ((double[])parameter.Value ?? new double[0]).Select(x => (int)x).Where(x => x != 0).ToList();
        }

        public static string GetText(Drive drive, int id)
        {
            var name = drive.GetParameterName(id);
            return string.IsNullOrEmpty(name)
                ? string.Format(CultureInfo.InvariantCulture, "({0})", id)
                : string.Format(CultureInfo.InvariantCulture, "({0}) {1}", id, new DeviceParameter(new Parameter(name), drive).DisplayName);
        }

        /// <summary>
        /// Runs a procedure command of the non-volatile memory; on failure the drive's last error
        /// code is returned in errorCode.
        /// </summary>
        public static bool RunCommand(Drive drive, string command, out int errorCode)
        {
            errorCode = 0;
            if (new ProcedureCommand(drive, command).Execute() == Foundation.ExecuteResult.Success)
            {
                return true;
            }

            var error = new Parameter("OSNVP__u16LastErrorCode");
            using (var reader = drive.CreateReader())
            {
                if (reader.Read(error))
                {
                    errorCode = Convert.ToInt32(error.Value, CultureInfo.InvariantCulture);
                }
            }

            return false;
        }
    }
}
