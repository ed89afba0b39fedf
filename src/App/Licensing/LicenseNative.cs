/*
 * Wraps exports of the native library that set license inputs, verify an offline key and generate
 * serial or trial keys. Each wrapper forwards straight to the export of the same name. Strings are
 * marshalled as ANSI, and returned character pointers are copied into managed strings.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Licensing
{
    internal static class LicenseNative
    {
        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSVerifyOfflineLicenseKey")]
        private static extern bool CSVerifyOfflineLicenseKey(out int p0, out int p1, out int p2, out int p3, out int p4);

        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSSetOfflineLicenseKey")]
        private static extern void CSSetOfflineLicenseKey(string p0);

        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSSetSerialNumber")]
        private static extern void CSSetSerialNumber(string p0);

        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSSetMachineUUID")]
        private static extern void CSSetMachineUUID(string p0);

        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSGenerateSerialKey")]
        private static extern IntPtr CSGenerateSerialKey();

        [DllImport("EvlelorRedaction.dll", CharSet = CharSet.Ansi, EntryPoint = "CSGenerateTrialKey")]
        private static extern IntPtr CSGenerateTrialKey(int p0);

        /// <summary>
        /// The native side declares these as out parameters, so values passed in are ignored and
        /// all five are overwritten. The bool result comes straight from the native verification.
        /// </summary>
        public static bool VerifyLicense(ref int first, ref int second, ref int third, ref int fourth, ref int fifth)
        {
            return CSVerifyOfflineLicenseKey(out first, out second, out third, out fourth, out fifth);
        }

        public static void SetOfflineLicenseKey(string key)
        {
            CSSetOfflineLicenseKey(key);
        }

        public static void SetSerialNumber(string serialNumber)
        {
            CSSetSerialNumber(serialNumber);
        }

        public static void SetMachineUuid(string uuid)
        {
            CSSetMachineUUID(uuid);
        }

        public static string GetSerialKey()
        {
            // Marshal.PtrToStringAnsi copies the native text up to its terminating zero and
            // returns null if the native call returns a null pointer.
            return Marshal.PtrToStringAnsi(CSGenerateSerialKey());
        }

        public static string GetTrialKey(int days)
        {
            return Marshal.PtrToStringAnsi(CSGenerateTrialKey(days));
        }
    }
}
