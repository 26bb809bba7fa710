using Microsoft.Win32;
using System;
using System.Linq;
using System.Security;

namespace TalriNix.Reg
{
    class RegistryManager
    {
        /// <summary>
        /// Used both as the registry key name under Classes and as the scheme prefix written to the
        /// browser allowlists.
        /// </summary>
        private const string protocol = "teldaBex";

        public void Setup()
        {
            AddProtocol();
            Whitelist();
        }

        public void AddProtocol()
        {
            try
            {
                Console.Write("Add custom TeldaBex protocol...");
                // Create protocol descriptor
                string display = "TeldaBex Protocol";
                // BaseDirectory ends with a separator, so the exe name is appended directly; "%1"
                // receives the whole launched link.
                string cmd = "\"" + AppDomain.CurrentDomain.BaseDirectory + "TeldaBex.exe" + "\" \"%1\"";

                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + protocol);
                key.SetValue("", display);
                // An empty "URL Protocol" value is what marks this Classes key as a link protocol
                // rather than a file type.
                key.SetValue("URL Protocol", "");
                RegistryKey command = key.CreateSubKey("Shell").CreateSubKey("Open").CreateSubKey("Command");
                command.SetValue("", cmd);
                Console.WriteLine("OK");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: ");
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Checks for the subkey first and swallows any failure, so missing keys or hives that
        /// refuse access do not stop the removal loop.
        /// </summary>
        private void RemoveSubKeyTree(RegistryKey key, string subKey)
        {
            try
            {
                if (key.GetSubKeyNames().Any(x => x == subKey))
                {
                    key.DeleteSubKeyTree(subKey);
                }
            }
            catch
            {
                // Good enough to remove previous keys, don't care if it's actually created
            }
        }

        public void Remove()
        {
            try
            {
                Console.Write("Remove custom TeldaBex protocol...");

                // Only the top level of each hive is searched; the key written by AddProtocol
                // under Software\Classes of the current user is reached through ClassesRoot.
                RemoveSubKeyTree(Registry.ClassesRoot, protocol);
                RemoveSubKeyTree(Registry.LocalMachine, protocol);
                RemoveSubKeyTree(Registry.CurrentUser, protocol);
                RemoveSubKeyTree(Registry.CurrentConfig, protocol);
                RemoveSubKeyTree(Registry.PerformanceData, protocol);
                RemoveSubKeyTree(Registry.Users, protocol);
                Console.WriteLine("OK");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: ");
                Console.WriteLine(e.Message);
            }
        }

        public void Whitelist()
        {
            try
            {

                Console.WriteLine("Whitelist TeldaBex protocol...");
                Whitelist("Google", "Chrome");
                Whitelist("Microsoft", "Edge");
                Console.WriteLine("Whitelist OK");
            }
            catch (Exception e)
            {
                Console.WriteLine("Whitelist error: ");
                Console.WriteLine(e.Message);
            }
        }

        private void Whitelist(string companyName, string productName)
        {
            RegistryKey key = CreateWhitelistRegKey(companyName, productName);

            // An existing entry whose value starts with the protocol, ignoring case, is reused so
            // repeated setups do not add duplicates.
            var keyNames = key.GetValueNames();
            string keyName = null;
            var lookingForProtocol = protocol.ToLower();
            foreach (var name in keyNames)
            {
                var value = key.GetValue(name) as string;
                if (value != null && value.ToLower().StartsWith(lookingForProtocol))
                {
                    keyName = name;
                    break;
                }

            }

            if (keyName == null)
            {
                // Allowlist entries are numbered values; the first unused number from 1 to 999 is
                // taken, and nothing is written if all are in use.
                for (int i = 1; i < 1000; i++)
                {
                    var iAsString = i.ToString();
                    if (!keyNames.Contains(iAsString))
                    {
                        keyName = iAsString;
                        break;
                    }
                }

                if (keyName != null)
                {
                    key.SetValue(keyName, protocol + "://*");
                }
            }
        }

        public RegistryKey CreateWhitelistRegKey(string companyName, string productName)
        {
            RegistryKey baseKey;
            try
            {
                // Writing to the machine hive needs elevation; without it a SecurityException
                // falls back to the current user's Software key.
                baseKey = Registry.LocalMachine.OpenSubKey("Software", true);
            }
            catch (SecurityException)
            {
                baseKey = Registry.CurrentUser.OpenSubKey("Software", true);
            }

            RegistryKey path;
            try
            {
                Console.WriteLine("Trying Software\\Policies");
                // OpenSubKey returns null rather than throwing when Policies is absent, so that
                // case falls back to Software as well.
                path = baseKey.OpenSubKey("Policies", true) ?? baseKey; // Prefer policies for machine-based lookup
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Console.WriteLine("Trying Software");
                path = baseKey;
            }

            // CreateSubKey opens existing keys, so this builds or reuses
            // Company\Product\URLAllowlist.
            return path.CreateSubKey(companyName, true).CreateSubKey(productName, true).CreateSubKey("URLAllowlist", true);
        }
    }
}
