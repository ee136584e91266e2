/*
 * Builds a per-machine identifier by packing system facts into one byte list, hashing it with MD5
 * and returning the hash as 32 upper-case hex characters. The kernel32 imports and marshalling
 * types feed GetCID2. GetCID2 reads the locale, OS version, Windows and system folders, processor
 * data, and the label and serial number of the C: volume. It also adds a tick count that it saves
 * under the current user's registry on first use, so later calls on the same account give the same
 * value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Text;

namespace Melrotor.Update
{
    class MachineIdentifier
    {
        /// <summary>
        /// Bit flags returned through GetVolumeInformation's flags parameter. GetCID2 receives them
        /// but never adds them to the hashed data.
        /// </summary>
        [Flags]
        private enum FileSystemFeature : uint
        {
            CaseSensitiveSearch = 1,
            CasePreservedNames = 2,
            UnicodeOnDisk = 4,
            PersistentACLS = 8,
            FileCompression = 0x10,
            VolumeQuotas = 0x20,
            SupportsSparseFiles = 0x40,
            SupportsReparsePoints = 0x80,
            VolumeIsCompressed = 0x8000,
            SupportsObjectIDs = 0x10000,
            SupportsEncryption = 0x20000,
            NamedStreams = 0x40000,
            ReadOnlyVolume = 0x80000,
            SequentialWriteOnce = 0x100000,
            SupportsTransactions = 0x200000,
        }
        [DllImport("kernel32.dll")]
        private static extern uint GetSystemDefaultLCID();
        [DllImport("kernel32.dll")]
        private static extern uint GetVersion();
        /// <summary>
        /// Sequential layout must follow the native SYSTEM_INFO field order, or every field read
        /// after the union lands on the wrong bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEM_INFO
        {
           internal _PROCESSOR_INFO_UNION uProcessorInfo;
           public uint dwPageSize;
           public IntPtr lpMinimumApplicationAddress;
           public IntPtr lpMaximumApplicationAddress;
           public IntPtr dwActiveProcessorMask;
           public uint dwNumberOfProcessors;
           public uint dwProcessorType;
           public uint dwAllocationGranularity;
           public ushort dwProcessorLevel;
           public ushort dwProcessorRevision;
        }
        /// <summary>
        /// Overlays the union. wProcessorArchitecture shares offset 0 with the low 16 bits of
        /// dwOemId, and only the architecture is read.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct _PROCESSOR_INFO_UNION
        {
            [FieldOffset(0)]
            internal uint dwOemId;
            [FieldOffset(0)]
            internal ushort wProcessorArchitecture;
            [FieldOffset(2)]
            internal ushort wReserved;
        }
        [DllImport("kernel32.dll")]
        private static extern void GetSystemInfo([MarshalAs(UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);
        /// <summary>
        /// SetLastError = true keeps the Win32 error code, which the failure branch in GetCID2
        /// turns into an exception.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern Boolean GetVolumeInformation(
        String RootPathName,
        StringBuilder VolumeNameBuffer,
        Int32 VolumeNameSize,
        out UInt32 VolumeSerialNumber,
        out UInt32 MaximumComponentLength,
        out FileSystemFeature FileSystemFlags,
        StringBuilder FileSystemNameBuffer,
        Int32 nFileSystemNameSize
    );
        /// <summary>
        /// Hashes the bytes and renders the digest as lower-case hex. GetCID2 upper-cases the
        /// result afterwards.
        /// </summary>
        private static string GetMd5Hash(MD5 md5Hash, byte[] arr)
        {
            // Compute the hash of the input bytes
            byte[] data = md5Hash.ComputeHash(arr);

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" always writes two digits, so byte 10 becomes "0a" and a 16-byte MD5 digest
                // becomes exactly 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        [DllImport("kernel32.dll")]
        private static extern UInt32 GetTickCount();
        /// <summary>
        /// With RegistryValue false, TickCount stays 0 and no registry access happens. The
        /// identifier then depends only on the hardware and OS values below.
        /// </summary>
        public static string GetCID2(bool RegistryValue = true)
        {
            string CCID2 = "";
            UInt32 TickCount = 0;
            if (RegistryValue)
            {
                string KeyName = @"Software\Melrotor";
                RegistryKey TimeCountRegKey = null;
                try
                {
                    TimeCountRegKey = Registry.CurrentUser.CreateSubKey(KeyName);
                }
                catch (Exception)
                {
                    TimeCountRegKey = null;
                }
                // If the key cannot be created or opened, the method returns the empty string
                // before any hashing takes place.
                if (TimeCountRegKey == null) return CCID2;
                // A missing "t" value reads as the default -1, which marks the first run for this
                // user.
                long code1 = Convert.ToInt64(TimeCountRegKey.GetValue("t", -1));
                if (code1 < 0)
                {
                    // Milliseconds since boot, stored once. Later runs reuse the same number, so
                    // it stays fixed for the account while differing between installs.
                    TickCount = GetTickCount();
                    TimeCountRegKey.SetValue("t", TickCount);
                }
                else
                {
                    TickCount = (UInt32)(code1);
                }
                TimeCountRegKey.Close();
            }

            // The order of appends is part of the identifier. Reordering or adding any field
            // changes every machine's ID.
            List<byte> data = new List<byte>();
            UInt32 systemDefaultLCID = GetSystemDefaultLCID();
            // BitConverter uses the machine's byte order, giving 4 bytes per uint here.
            byte[] LCIDBArr = BitConverter.GetBytes(systemDefaultLCID);
            data.AddRange(LCIDBArr);
            UInt32 ver = GetVersion();
            byte[] verBArr = BitConverter.GetBytes(ver);
            data.AddRange(verBArr);

            // Get WInDir
            string winDir = Environment.GetEnvironmentVariable("windir");
            // Convert to char array
            var charArr = winDir.ToCharArray();
            // Convert to byte array
            var Result = new byte[charArr.Length];
            // One byte per character. Convert.ToByte throws OverflowException for any character
            // above 255, so such a path aborts the whole call.
            for (int i = 0; i < charArr.Length; i++)
            {
                // Convert each char to bytes
                Result[i] = Convert.ToByte(charArr[i]);
            }
            data.AddRange(Result);
            string SystemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            var charArr2 = SystemDir.ToCharArray();
            var Result2 = new byte[charArr2.Length];
            for (int i = 0; i < charArr2.Length; i++)
            {
                // Convert each char to bytes
                Result2[i] = Convert.ToByte(charArr2[i]);
            }
            data.AddRange(Result2);
            SYSTEM_INFO SI = new SYSTEM_INFO();
            GetSystemInfo(ref SI);
            // Appends 2 bytes of architecture, then 4 bytes each for processor count and processor
            // type.
            data.AddRange(BitConverter.GetBytes(SI.uProcessorInfo.wProcessorArchitecture));
            data.AddRange(BitConverter.GetBytes(SI.dwNumberOfProcessors));
            data.AddRange(BitConverter.GetBytes(SI.dwProcessorType));
            StringBuilder VolumeName = new StringBuilder(1024);
            StringBuilder FileSystemName = new StringBuilder(1024);
            UInt32 serialNumOut, componenetLenOut;
            FileSystemFeature fsFlags;
            // Always queries the C: root, whatever drive holds Windows.
            bool ret = GetVolumeInformation("C:\\", VolumeName, VolumeName.Capacity, out serialNumOut, out componenetLenOut, out fsFlags, FileSystemName, FileSystemName.Capacity);
            if (!ret)
            {
                // A failed query throws here, so no partial identifier is ever hashed.
                Marshal.ThrowExceptionForHR(
                    Marshal.GetHRForLastWin32Error());
            }
            String strVolumeName = VolumeName.ToString();
            String strFileSystemName = FileSystemName.ToString();
            // Only the volume label goes into the hash. An empty label adds no bytes.
            var charArr3 = VolumeName.ToString().ToCharArray();
            var Result3 = new byte[charArr3.Length];
            for (int i = 0; i < charArr3.Length; i++)
            {
                // Convert each char to bytes
                Result3[i] = Convert.ToByte(charArr3[i]);
            }
            data.AddRange(Result3);
            data.AddRange(BitConverter.GetBytes(serialNumOut));
            data.AddRange(BitConverter.GetBytes(TickCount));
            using (MD5 md5Hash = MD5.Create())
            {
                CCID2 = GetMd5Hash(md5Hash, data.ToArray());
            }
            // Upper-cases the 32-character hex digest, for example "0a…" becomes "0A…".
            return CCID2.ToUpper();
        }
    }
}
