namespace TBT_FW_Update.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using Xunit;

    /// <summary>
    /// TbtDrv as pages 2 to 4 and the exit call it, against the firmware-update library and
    /// pnputil stand-ins. Each test sets up the shared state it needs, so the order does not matter.
    /// </summary>
    public class TbtDrvTests
    {
        const UInt16 CertDword = 30;

        [DllImport("fw_update64.dll")]
        unsafe static extern UInt16 fw_upd_image_read_dword_API(UInt32* p_dword_data, UInt16 dword_offset);

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_image_write_dword_API(UInt32 p_dword_data, UInt16 dword_offset);

        /// <summary>
        /// Connects and takes software access as page 2 does, then writes the cert dword.
        /// </summary>
        static void SeedCertDword(UInt32 value)
        {
            TbtDrv.TBT_SWHW_Init();
            Assert.Equal(0, fw_upd_image_write_dword_API(value, CertDword));
        }

        unsafe static UInt32 ReadCertDword()
        {
            UInt32 value = 0;
            TbtDrv.TBT_SWHW_Init();
            Assert.Equal(0, fw_upd_image_read_dword_API(&value, CertDword));
            return value;
        }

        [Fact]
        public void CertBitIsBit26OfDword30()
        {
            SeedCertDword(0x04000001);
            Assert.True(TbtDrv.Update_TBT_Cert_status());
            Assert.True(TbtDrv.GetCertBit());

            SeedCertDword(0x00000001);
            Assert.False(TbtDrv.Update_TBT_Cert_status());
            Assert.False(TbtDrv.GetCertBit());
        }

        [Fact]
        public void ToggleFlipsOnlyBit26()
        {
            SeedCertDword(0x04000001);
            TbtDrv.Toggle_TBT_Cert();
            Assert.Equal(0x00000001u, ReadCertDword());
            Assert.False(TbtDrv.GetCertBit());

            TbtDrv.Toggle_TBT_Cert();
            Assert.Equal(0x04000001u, ReadCertDword());
            Assert.True(TbtDrv.GetCertBit());
        }

        [Fact]
        public void FailedReadKeepsThePreviousCertBit()
        {
            SeedCertDword(0x04000001);
            Assert.True(TbtDrv.Update_TBT_Cert_status());

            SeedCertDword(0x00000001);
            TbtDrv.DriverInstall();
            TbtDrv.DriverUninstall();
            Assert.True(TbtDrv.Update_TBT_Cert_status());
        }

        [Fact]
        public void DriverInstallAndUninstallReturnPnputilsExitCodeOnce()
        {
            TbtDrv.DriverUninstall();
            Assert.Equal(0xFF, TbtDrv.DriverUninstall());

            // pnputil fails with 2 because tbt_s_drv.inf is not in the working folder.
            Assert.Equal(2, TbtDrv.DriverInstall());
            Assert.Equal(0xFF, TbtDrv.DriverInstall());

            Assert.Equal(0, TbtDrv.DriverUninstall());
        }
    }
}
