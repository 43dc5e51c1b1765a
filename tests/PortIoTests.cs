namespace TBT_FW_Update.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using Xunit;

    /// <summary>
    /// PortIo as page 2 and the exit call it, against the port-I/O stand-in.
    /// </summary>
    public class PortIoTests
    {
        [DllImport("WinIo64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        unsafe static extern bool GetPortVal(UInt16 wPortAddr, UInt32* pdwPortVal, Byte bSize);

        unsafe static UInt32 ReadPort(UInt16 port)
        {
            UInt32 value = 0;
            GetPortVal(port, &value, 1);
            return value;
        }

        [Fact]
        public void DriverIsInstalledOnlyBetweenInstallAndUninstall()
        {
            PortIo.DriverInstall();
            Assert.True(PortIo.IsDriverInstalled());

            PortIo.DriverUninstall();
            Assert.False(PortIo.IsDriverInstalled());
        }

        [Fact]
        public void ReadPciDwordFindsTheControllerOnlyAtBus5Device0Function0()
        {
            PortIo.DriverInstall();

            Assert.Equal(0x15488086u, PortIo.Read_PCI_Dword(5, 0, 0, 0));
            Assert.Equal(0xFFFFFFFFu, PortIo.Read_PCI_Dword(0, 5, 0, 0));
            Assert.Equal(0xFFFFFFFFu, PortIo.Read_PCI_Dword(0, 0, 5, 0));
        }

        [Fact]
        public void SecurityLevelSendsTheLevelAndTheCommandToTheSmiPorts()
        {
            PortIo.DriverInstall();

            PortIo.Security_Level(0);
            Assert.Equal(0u, ReadPort(0xB3));
            Assert.Equal(0xE6u, ReadPort(0xB2));

            PortIo.Security_Level(1);
            Assert.Equal(1u, ReadPort(0xB3));
        }
    }
}
