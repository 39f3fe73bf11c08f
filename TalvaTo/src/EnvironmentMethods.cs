/*
 * Reads the .NET Framework 4.x release number from the 32-bit view of the local machine registry,
 * writes it to the console, and maps it to a version string through a descending chain of minimum
 * thresholds.
 */
using Microsoft.Win32;
using System;

namespace TalvaTo
{


    // *****************************************************************************
    // This class use to methods related current environments
    // *****************************************************************************
    public class EnvironmentMethods
    {
        // *****************************************************************************
        /// <summary>
        /// Get current framework version
        /// </summary>
        /// <returns>.net version</returns>
        // *****************************************************************************
        public static string GetFrameworkVersion()
        {

            // Stays null when no threshold is reached, so callers get null for any release below
            // 378389.
            string Frameworkver = null;
            int ver = 0;
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {

                // Convert.ToInt32 turns a missing Release value (null) into 0, which then matches
                // no threshold.
                ver = Convert.ToInt32(ndpKey.GetValue("Release"));
                Console.WriteLine(ver);
            }


            // Checks run from highest to lowest so the first match wins; for example, 394802 fails
            // the 4.7 tests and yields "4.6.2".
            if (ver >= 461808)
                Frameworkver = "4.7.2";
            else if (ver >= 461308)
                Frameworkver = "4.7.1";
            else if (ver >= 460798)
                Frameworkver = "4.7";
            else if (ver >= 394802)
                Frameworkver = "4.6.2";
            else if (ver >= 394254)
                Frameworkver = "4.6.1";
            else if (ver >= 393295)
                Frameworkver = "4.6";
            else if (ver >= 393273)
                Frameworkver = "4.6";
            else if (ver >= 379893)
                Frameworkver = "4.5.2";
            else if (ver >= 378675)
                Frameworkver = "4.5.1";
            else if (ver >= 378389)
                Frameworkver = "4.5";

            return Frameworkver;


        }


    }
}
