using System;
using BelbeZa.MotionBench.Infrastructure;
using LORREVEX.DB;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Reads raw device values by address and caches them in the profile's AddressCache, so each
    /// address is fetched from the device only once until ResetProfile clears the cache.
    /// </summary>
    public static class AddressReader
    {
        /// Used as an input to call LORREVEX_RTLink.ReadRaw()
        private static int[] addresses = new int[1];
        /// Used as an input to call LORREVEX_RTLink.ReadRaw() 
        private static int[] sizes = new int[1];
        /// Used as an input to call LORREVEX_RTLink.ReadRaw() 
        private static byte[] addressExtensions = new byte[1];
        /// Used as an output to call LORREVEX_RTLink.ReadRaw() 
        private static byte[][] returnedByteArrays = new byte[1][];
        
        public static uint ReadUInt32(IConversionData conversionData, int address)
        {
            CoEProfileData profile = conversionData.ProfileData as CoEProfileData;
            uint returnValue;
            // The cache is keyed by address alone, not by size, so a value cached by one width is
            // returned by the others at the same address.
            if (!profile.AddressCache.ContainsKey(address))
            {
                addresses[0] = address;
                sizes[0] = sizeof(uint);
                // Only element 0 is filled, so each call reads exactly one value of the requested
                // size.
                returnedByteArrays = conversionData.RtDevice.rtLink.ReadRaw(addresses, addressExtensions, sizes);
                returnValue = BitConverter.ToUInt32(returnedByteArrays[0], 0);
                // The cached value is boxed as uint; a later hit converts it whatever type was
                // stored.
                profile.AddressCache.Add(address, returnValue);

            }
            else
            {
                returnValue = unchecked((uint)Convert.ToInt64(profile.AddressCache[address]));
            }
            return returnValue;
        }

        public static int ReadInt32(IConversionData conversionData, int address)
        {
            CoEProfileData profile = conversionData.ProfileData as CoEProfileData;
            int returnValue;
            if (!profile.AddressCache.ContainsKey(address))
            {
                addresses[0] = address;
                sizes[0] = sizeof(int);
                returnedByteArrays = conversionData.RtDevice.rtLink.ReadRaw(addresses, addressExtensions, sizes);
                returnValue = BitConverter.ToInt32(returnedByteArrays[0], 0);
                profile.AddressCache.Add(address, returnValue);
            }
            else
            {
                // This address may have been first cached by ReadUInt32 or ReadUInt16, which
                // store a uint, so the value is converted whatever its stored type.
                returnValue = unchecked((int)Convert.ToInt64(profile.AddressCache[address]));
            }
            return returnValue;
        }

        public static uint ReadUInt16(IConversionData conversionData, int address)
        {
            CoEProfileData profile = conversionData.ProfileData as CoEProfileData;
            uint returnValue;
            if (!profile.AddressCache.ContainsKey(address))
            {
                addresses[0] = address;
                sizes[0] = sizeof(ushort);
                returnedByteArrays = conversionData.RtDevice.rtLink.ReadRaw(addresses, addressExtensions, sizes);
                // The ushort widens to uint before caching, as ReadUInt32 stores it.
                returnValue = BitConverter.ToUInt16(returnedByteArrays[0], 0);
                profile.AddressCache.Add(address, returnValue);
            }
            else
            {
                returnValue = unchecked((ushort)Convert.ToInt64(profile.AddressCache[address]));
            }
            return returnValue;
        }

        public static int ReadInt16(IConversionData conversionData, int address)
        {
            CoEProfileData profile = conversionData.ProfileData as CoEProfileData;
            int returnValue;
            if (!profile.AddressCache.ContainsKey(address))
            {
                addresses[0] = address;
                sizes[0] = sizeof(short);
                returnedByteArrays = conversionData.RtDevice.rtLink.ReadRaw(addresses, addressExtensions, sizes);
                // The short is sign-extended to int, for example raw bytes FF FF give -1.
                returnValue = BitConverter.ToInt16(returnedByteArrays[0], 0);
                profile.AddressCache.Add(address, returnValue);
            }
            else
            {
                returnValue = unchecked((short)Convert.ToInt64(profile.AddressCache[address]));
            }
            return returnValue;
        }
    }
}
