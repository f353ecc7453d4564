using System;
using System.Management;
using System.Linq;
using System.Net;

namespace DataManager
{
    /// <summary>
    /// Builds a byte array from hardware identifiers read through WMI: the disk signature, then the
    /// processor id, then the MAC address, in that order.
    /// </summary>
    public class MachineFingerprint
    {
        // Method to get HostName
        private string GetHostName()
        {
            return Dns.GetHostName();
        }

        // Method to get CPUId 
        private static string GetCode1()
        {
            string cpuInfo = string.Empty;
            ManagementClass mc = new ManagementClass( "Win32_Processor" );
            ManagementObjectCollection moc = mc.GetInstances();

            foreach ( ManagementObject mo in moc )
            {
                // Takes only the first processor returned. If none is returned, the empty initial
                // value is kept.
                cpuInfo = mo["ProcessorId"].ToString();
                break;
            }
            mc.Dispose();
            moc.Dispose();
            return cpuInfo;
        }

        // Method to get Hard-Disk(HDD) Hard-Disk Serial No.
        private static string GetCode2()
        {

            ManagementObjectSearcher searcher = new ManagementObjectSearcher();
            // Asks only for PNPDeviceID and Signature. Just the first drive in the result is read,
            // and the property is looked up as "signature".
            searcher.Query = new SelectQuery( "Win32_DiskDrive", "",
                                              new string[] { "PNPDeviceID", "Signature" } );
            ManagementObjectCollection moc = searcher.Get();
            ManagementObjectCollection.ManagementObjectEnumerator iter = moc.GetEnumerator();
            iter.MoveNext();
            ManagementBaseObject result = iter.Current;
            string diskId = result.Properties["signature"].Value.ToString().Trim();
            return diskId;
        }

        // Method to get MAC Address
        private static string GetCode3()
        {
            String mac = " ";
            using ( ManagementClass mc = new ManagementClass( "Win32_NetworkAdapterConfiguration" ) )
            {
                ManagementObjectCollection moc = mc.GetInstances();
                foreach ( ManagementObject mo in moc )
                {
                    // The loop runs over all adapters, so the MAC of the last IP-enabled adapter
                    // wins. If no adapter is IP-enabled, the initial value is returned.
                    if ( (bool)mo[ "IPEnabled" ] == true )
                    {
                        mac = mo[ "MacAddress" ].ToString();
                    }
                    mo.Dispose();
                }
            }
            return mac.ToString();
        }

        /// <summary>
        /// Each character's code is multiplied by its index, reduced modulo the arrKey entry at
        /// index % 17, and truncated to a byte. Example: 'A' (65) at index 3 gives 195 % 255 = 195.
        /// Index 0 always yields 0. The array is as long as the concatenated string.
        /// </summary>
        public static byte[] ComputeFingerprint()
        {
            String code = GetCode2() + GetCode1() + GetCode3();
            byte[] keycode = new byte[code.Count()];
            for ( int i = 0; i < code.Count(); i++ )
            {
                keycode[ i ] = ( byte ) ( code[ i ] * i % arrKey[ i % 17 ] );
            }
            return keycode;
        }
        /// <summary>
        /// Read with index i % 17, so only the first 17 entries are used.
        /// </summary>
        static int[] arrKey = { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };
    }
}
