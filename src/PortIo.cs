namespace TBT_FW_Update
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps the WinIo port-I/O library and its kernel driver, WinIo64.sys, which is taken from
    /// the current directory. It reads PCI configuration space and raises the BIOS's software SMI.
    /// </summary>
    class PortIo
    {
        const UInt16 PciConfigAddressPort = 0xCF8;
        const UInt16 PciConfigDataPort = 0xCFC;
        const UInt16 SmiCommandPort = 0xB2;
        const UInt16 SmiDataPort = 0xB3;

        /// <summary>
        /// The BIOS's software SMI that sets the Thunderbolt security level from SMI data port 0xB3.
        /// </summary>
        const Byte SmiSetSecurityLevelCommand = 0xE6;

        [DllImport("WinIo64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool InitializeWinIo();

        [DllImport("WinIo64.dll")]
        static extern void ShutdownWinIo();

        [DllImport("WinIo64.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool InstallWinIoDriver(String pszWinIoDriverPath, [MarshalAs(UnmanagedType.I1)] bool IsDemandLoaded);

        [DllImport("WinIo64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool RemoveWinIoDriver();

        [DllImport("WinIo64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        unsafe static extern bool GetPortVal(UInt16 wPortAddr, UInt32* pdwPortVal, Byte bSize);

        [DllImport("WinIo64.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SetPortVal(UInt16 wPortAddr, UInt32 dwPortVal, Byte bSize);

        /// <summary>
        /// Opens the library's driver, so true means it is installed and ready for port access.
        /// </summary>
        public static bool IsDriverInstalled()
        {
            return InitializeWinIo();
        }

        public static bool DriverInstall()
        {
            InstallWinIoDriver(Environment.CurrentDirectory + "\\WinIo64.sys", false);
            return InitializeWinIo();
        }

        public static bool DriverUninstall()
        {
            ShutdownWinIo();
            return RemoveWinIoDriver();
        }

        /// <summary>
        /// Reads a PCI configuration dword through configuration mechanism #1: the address goes to
        /// port 0xCF8 and the dword is read from port 0xCFC.
        /// </summary>
        public unsafe static UInt32 Read_PCI_Dword(Byte bus, Byte device, Byte function, Byte register)
        {
            UInt32 dword = 0;

            SetPortVal(PciConfigAddressPort, 0x80000000 | (UInt32)(bus << 16 | device << 11 | function << 8 | register & 0xFC), 4);
            GetPortVal(PciConfigDataPort, &dword, 4);
            return dword;
        }

        /// <summary>
        /// Asks the BIOS for a Thunderbolt security level: the level to the SMI data port, then the
        /// security-level command to the SMI command port.
        /// </summary>
        public static void Security_Level(Byte level)
        {
            SetPortVal(SmiDataPort, level, 1);
            SetPortVal(SmiCommandPort, SmiSetSecurityLevelCommand, 1);
        }
    }
}
