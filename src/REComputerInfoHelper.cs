/*
 * Reads machine identifiers from WMI, the environment, network adapters and the registry, and
 * caches each one in a static field on first read. A cached value is reused only once it is
 * non-empty. An empty result is fetched again on the next read, while a null result is kept and
 * returned from then on without retry. REObjects passes MacAddress to the server request for
 * bucket settings. WMI and registry errors are not caught here, so they reach whoever reads the
 * property.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Management;
using Microsoft.Win32;

namespace REStartup
{
    public static class REComputerInfoHelper
    {
        /// <summary>
        /// cpu序列号
        /// </summary>
        private static string cpuInfo = string.Empty;
        /// <summary>
        /// 用户名
        /// </summary>
        private static string userName = string.Empty;
        /// <summary>
        /// 电脑名称
        /// </summary>
        private static string computeName = string.Empty;
        /// <summary>
        /// 系统GUID
        /// </summary>
        private static string systemGuid = string.Empty;
        /// <summary>
        /// 磁盘Id
        /// </summary>
        private static string diskId = string.Empty;
        /// <summary>
        /// mac地址
        /// </summary>
        private static string macAddress = string.Empty;

        /// <summary>
        /// CPU序列号
        /// </summary>
        public static string CPUInfo
        {
            get
            {
                // The query runs only while the cache holds an empty string.
                if (cpuInfo == string.Empty)
                    cpuInfo = GetCPUInfo();
                return cpuInfo;
            }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public static string UserName
        {
            get
            {
                if (userName == string.Empty)
                    userName = Environment.UserName;
                return userName;
            }
        }

        /// <summary>
        /// 计算机名
        /// </summary>
        public static string ComputeName
        {
            get
            {
                if (computeName == string.Empty)
                    computeName = Environment.MachineName;
                return computeName;
            }
        }

        //cpu序列号
        private static string GetCPUInfo()
        {
            // Reads ProcessorId from the first Win32_Processor instance only.
            return GetHardWareInfo("Win32_Processor", "ProcessorId");
        }
        //BIOS序列号
        private static string GetBIOSInfo()
        {
            return GetHardWareInfo("Win32_BIOS", "SerialNumber");
        }
        //基板序列号
        private static string GetBaseBoardInfo()
        {
            return GetHardWareInfo("Win32_BaseBoard", "SerialNumber");
        }

        //根据类型和键值返回值
        private static string GetHardWareInfo(string typePath, string key)
        {
            string info = string.Empty;
            // WQL query over the whole class; the loop reads the key from the first returned
            // instance and stops, so a class with several instances reports one. A missing or null
            // property becomes an empty string through Convert.ToString.
            string path = "Select * from " + typePath;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(path))
            using (ManagementObjectCollection collection = searcher.Get())
            foreach (ManagementBaseObject obj in collection)
            {
                // The using disposes that instance right after the value is read.
                using (obj) info = Convert.ToString(obj[key]).Trim();
                break;
            }
            return info;
        }


        /// <summary>
        /// 系统级UUID
        /// </summary>
        public static string SystemGuid
        {
            get
            {
                if (systemGuid == string.Empty)
                    systemGuid = GetSystemGuid();
                return systemGuid;
            }
        }

        /// <summary>
        /// 磁盘序列号
        /// </summary>
        public static string DiskId
        {
            get
            {
                if (diskId == string.Empty)
                    diskId = GetDiskId();
                return diskId;
            }
        }

        /// <summary>
        /// 获取系统级UUID
        /// </summary>
        /// <returns></returns>
        private static string GetSystemGuid()
        {
            // Starts as null, so with no instances SystemGuid receives null and keeps it.
            string result = null;
            SelectQuery query = new SelectQuery("select * from Win32_ComputerSystemProduct");
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(query))
            {
                // Every instance is visited, and the UUID of the last one read wins.
                foreach (ManagementBaseObject mo in mos.Get())
                {
                    using (mo)
                    {
                        result = Convert.ToString(mo["UUID"]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mac地址
        /// </summary>
        public static string MacAddress
        {
            get
            {
                if (macAddress == string.Empty)
                    macAddress = GetMacAddress();
                return macAddress;
            }
        }

        /// <summary>
        /// 获取磁盘ID
        /// </summary>
        /// <returns></returns>
        private static string GetDiskId()
        {
            string diskId = string.Empty;
            using (ManagementClass mc = new ManagementClass("Win32_PhysicalMedia"))
            using (ManagementObjectCollection moc = mc.GetInstances())
            foreach (ManagementObject mo in moc)
            using (mo)
            {
                // Only the instance whose text contains \PHYSICALDRIVE0 counts. A null
                // SerialNumber moves on to the next instance, and with no match the result stays
                // empty, so DiskId queries again next time.
                if (mo.ToString().Contains("\\PHYSICALDRIVE0"))
                {
                    PropertyData pd = mo.Properties["SerialNumber"];
                    object o = pd.Value;
                    if (o == null)
                    {
                        continue;
                    }
                    diskId = o.ToString().Trim();
                    break;
                }
            }
            return diskId;
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        private static string GetMacAddress()
        {
            StringBuilder sb = new StringBuilder();
            NetworkInterface[] n = NetworkInterface.GetAllNetworkInterfaces();
            if (n != null)
            {
                foreach (NetworkInterface ni in n)
                {
                    PhysicalAddress pa = ni.GetPhysicalAddress();
                    if (pa == null)
                    {
                        continue;
                    }
                    string refMac = pa.ToString();
                    // PhysicalAddress.ToString gives hex digits without separators, so a six-byte
                    // address is 12 characters. Shorter strings and addresses whose first three
                    // bytes are zero are skipped.
                    if (refMac.Length < 7)
                    {
                        continue;
                    }
                    if (refMac.Substring(0, 6) == "000000")
                    {
                        continue;
                    }
                    // Adapters whose name contains "vmware" in any letter case are skipped.
                    if (ni.Name.ToLower().IndexOf("vmware") > -1)
                    {
                        continue;
                    }

                    // Looks up the adapter's Connection key under HKLM by its Id; adapters without
                    // that key are skipped.
                    string regPath = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + ni.Id + "\\Connection";
                    using (RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath, false))
                    if (rk != null)
                    {
                        string pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                        int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                        // Returns the first adapter whose PnpInstanceID starts with "PCI" and
                        // whose interface type name does not contain "wireless".
                        if (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI")
                        if (ni.NetworkInterfaceType.ToString().ToLower().IndexOf("wireless") == -1) return ni.GetPhysicalAddress().ToString();
                    }
                }
                // Nothing is ever appended to sb, so with no matching adapter this is an empty
                // string and MacAddress tries again on its next read.
                return sb.ToString();
            }
            else
            {
                // Null when the adapter list itself is null; the property then keeps null.
                return null;
            }
        }
    }
}
