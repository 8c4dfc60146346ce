using System;
using System.IO;
using Xunit;

namespace REStartup.Tests
{
    /// <summary>Machine identity through the WMI stand-in.</summary>
    public class ComputerInfoTests
    {
        [Fact]
        public void CPUInfoSystemGuidAndDiskId_ComeFromWmi()
        {
            Assert.Equal("BFEBFBFF000906EA", REComputerInfoHelper.CPUInfo);
            Assert.Equal("4C4C4544-0042-3510-8052-B4C04F333732", REComputerInfoHelper.SystemGuid);
            Assert.Equal("WD-WXA1A23B4567", REComputerInfoHelper.DiskId);
        }

        [Fact]
        public void DiskIdIsTheSerialOfPhysicalDrive0_AndCPUInfoIsEmptyForAProcessorWithoutId()
        {
            string wmi = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(wmi, @"Win32_PhysicalMedia
Tag=\\.\PHYSICALDRIVE1
SerialNumber=S1
Win32_PhysicalMedia
Tag=\\.\PHYSICALDRIVE0
Win32_PhysicalMedia
Tag=\\.\PHYSICALDRIVE0
SerialNumber=  S0 
Win32_PhysicalMedia
Tag=\\.\PHYSICALDRIVE2
SerialNumber=S2
Win32_Processor
DeviceID=CPU0");
            Environment.SetEnvironmentVariable("RESTARTUP_WMI_FILE", wmi);
            // A domain of its own, so that REComputerInfoHelper has not kept a DiskId or CPUInfo yet.
            AppDomain domain = AppDomain.CreateDomain("wmi", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The lambdas run inside the new domain, so each value comes back through that
                // domain's data slots.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("DiskId", REComputerInfoHelper.DiskId));
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("CPUInfo", REComputerInfoHelper.CPUInfo));
                Assert.Equal("S0", domain.GetData("DiskId"));
                Assert.Equal("", domain.GetData("CPUInfo"));
            }
            finally
            {
                AppDomain.Unload(domain);
                // Cleared so that other tests read the default wmi.txt again.
                Environment.SetEnvironmentVariable("RESTARTUP_WMI_FILE", null);
            }
        }
    }
}
