/*
 * Queries the operating system: detects Mono and Windows, shuts Windows down through WMI, reads
 * hardware identifiers through WMI queries, and builds a string from the MAC addresses of physical
 * network adapters. The WMI and registry calls are Windows-only, and Shutdown is the only method
 * here that checks the platform itself.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Management;
using System.Management.Instrumentation;
using Microsoft.Win32;
using Microsoft.CSharp;

namespace EvvaVo
{
    public static class OSUtilites
    {
        public static bool IsRunningMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }

        public static bool IsWindowsPlatform()
        {
            // Mono running on Windows also reports Win32NT, so it is ruled out separately.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && !IsRunningMono();
        }
        

        /// <summary>
        /// Завершение работы Windows.
        /// </summary>
        public static void Shutdown()
        {
            if (IsWindowsPlatform())
            {
                ManagementClass mcWin32 = new ManagementClass("Win32_OperatingSystem");
                mcWin32.Get();

                // You can't shutdown without security privileges
                mcWin32.Scope.Options.EnablePrivileges = true;
                ManagementBaseObject mboShutdown = mcWin32.GetMethodParameters("Win32Shutdown");

                // Flag 1 means we want to shut down the system. Use "2" to reboot.
                mboShutdown["Flags"] = "1";
                mboShutdown["Reserved"] = "0";
                // Win32Shutdown is invoked on every operating-system instance WMI returns, each
                // time with the same parameter object.
                foreach (ManagementObject manObj in mcWin32.GetInstances())
                {
                    manObj.InvokeMethod("Win32Shutdown",
                                               mboShutdown, null);
                }
            }
        }
        
        private static string getMOSParameter(string entry, string parameter) 
        {
            string result = string.Empty;

            // Builds a WQL query such as SELECT ProcessorId FROM Win32_Processor. If several
            // instances match, the value of the last one wins, and no match leaves the empty
            // string; a null property value comes back as null.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + parameter + " FROM " + entry); 
            foreach (ManagementObject share in searcher.Get())
            {
                result = (string)share[parameter];
            }
            return result;
        }

        public static string getProcessorID()
        {
            return getMOSParameter("Win32_Processor", "ProcessorId");
        }

        public static string getMBSerial()
        {
            return getMOSParameter("Win32_BaseBoard", "SerialNumber");
        }

        public static string getBIOSSerial()
        {
            return getMOSParameter("Win32_BIOS", "SerialNumber");
        }

        public static string getProductUUID()
        {
            return getMOSParameter("Win32_ComputerSystemProduct", "UUID");
        }

        public static string getSortedPhyMAC()
        {
            string result = string.Empty;
            
            string keyPath = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\NetworkCards";
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
            // Adapter service names are uppercased so they compare with NetworkInterface.Id
            // regardless of case; a subkey without ServiceName contributes NOGUID instead.
            string[] subkeys = key.GetSubKeyNames();
            List<string> serviceNames = new List<string>();
            foreach (string subkey in subkeys)
            {
                RegistryKey skey = Registry.LocalMachine.OpenSubKey(keyPath + "\\" + subkey);
                serviceNames.Add(skey.GetValue("ServiceName", "NOGUID").ToString().ToUpper());
            }
            List<string> macs = new List<string>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                string id = ni.Id.ToUpper();
                if (serviceNames.Contains(id))
                    macs.Add(ni.GetPhysicalAddress().ToString());
            }
            // Sorting makes the result independent of the order in which interfaces are
            // enumerated. The MACs are joined with no separator, and no matching adapter gives an
            // empty string.
            macs.Sort();
            
            foreach (string mac in macs)
                result += mac;

            return result;
        }
    }
}
