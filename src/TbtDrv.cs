namespace TBT_FW_Update
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps the update library and the pnputil handling of its driver. The install flag covers
    /// only this process.
    /// </summary>
    class TbtDrv
    {
        static bool isDriverInstalled = false;
        static bool CertBit = false;

        [DllImport("fw_update64.dll")]
        unsafe static extern UInt16 fw_upd_init_lib_sw_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_release_lib_sw_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_connect_to_tbt_hw_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_acquire_tbt_sw_access_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_drive_lstx_low_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_invalidate_image_API();

        [DllImport("fw_update32.dll")]
        static extern UInt16 fw_upd_show_win_cert_question_mb_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_image_finalize_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_perform_power_cycle_API();

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_release_tbt_sw_access_API();

        [DllImport("fw_update64.dll")]
        unsafe static extern UInt16 fw_upd_image_read_dword_API(UInt32* p_dword_data, UInt16 dword_offset);

        [DllImport("fw_update64.dll")]
        static extern UInt16 fw_upd_image_write_dword_API(UInt32 p_dword_data, UInt16 dword_offset);




        /// <summary>
        /// Stops at the first step that fails and returns its status, or 0 when all succeed.
        /// </summary>
        public static Int32 TBT_SWHW_Init()
        {
            UInt16 err = 0;

            err = fw_upd_init_lib_sw_API();
            if (err != 0)
                return err;

            err = fw_upd_connect_to_tbt_hw_API();
            if (err != 0)
                return err;
           
            err = fw_upd_acquire_tbt_sw_access_API();
            if (err != 0)
                return err;

            err = fw_upd_drive_lstx_low_API();

            return err;
        }

        /// <summary>
        /// Returns pnputil's exit code, or 0xFF if this process already installed the driver. The
        /// .inf is taken from the current directory.
        /// </summary>
        public static Int32 DriverInstall()
        {
            if (isDriverInstalled == false)
            {
                Process Cmd = new Process();
                Cmd.StartInfo.FileName = "pnputil.exe";
                Cmd.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                Cmd.StartInfo.UseShellExecute = false;
                Cmd.StartInfo.CreateNoWindow = true;
                Cmd.StartInfo.Arguments = "-i -a tbt_s_drv.inf";
                Cmd.Start();
                Cmd.WaitForExit();
                isDriverInstalled = true;
                Int32 exitCode = Cmd.ExitCode;
                Cmd.Dispose();
                return exitCode;
            }
            return 0xFF;
        }
        /// <summary>
        /// Power-cycles through the library, then removes both device IDs, 1548 and 1547. The
        /// returned code comes from the second removal only, or is 0xFF if this process did not
        /// install the driver.
        /// </summary>
        public static Int32 DriverUninstall()
        {
            if (isDriverInstalled == true)
            {
                fw_upd_perform_power_cycle_API();

                Process Cmd = new Process();
                Cmd.StartInfo.FileName = "pnputil.exe";
                Cmd.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                Cmd.StartInfo.UseShellExecute = false;
                Cmd.StartInfo.CreateNoWindow = true;
                Cmd.StartInfo.Arguments = "remove \"PCI\\VEN_8086&DEV_1548\"";
                Cmd.Start();
                Cmd.WaitForExit();

                Cmd.StartInfo.Arguments = "remove \"PCI\\VEN_8086&DEV_1547\"";
                Cmd.Start();
                Cmd.WaitForExit();
                isDriverInstalled = false;
                Int32 exitCode = Cmd.ExitCode;
                Cmd.Dispose();
                return exitCode;
            }
            return 0xFF;
        }

        public static bool GetCertBit()
        {
            return CertBit;
        }
        
        /// <summary>
        /// Reads bit 26 of image dword 30. Example: 0x04000001 &amp; 0x04000000 = 0x04000000, and
        /// &gt;&gt; 26 gives 1, so true. On a failed read CertBit keeps its previous value.
        /// </summary>
        public unsafe static bool Update_TBT_Cert_status()
        {
            UInt16 err;
            
            err = TbtDrv.fw_upd_acquire_tbt_sw_access_API();

            UInt32 certDword = 0;
            UInt16 offset = 30;

            // get cert bit value
            err = TbtDrv.fw_upd_image_read_dword_API(&certDword, offset);
            if (err == 0)
            {
                certDword = certDword & 0x04000000;
                certDword = certDword >> 26;
                if (certDword == 1)
                {
                    CertBit = true;
                }
                else
                {
                    CertBit = false;
                }
            }

            err = TbtDrv.fw_upd_release_tbt_sw_access_API();
            return CertBit;
        }

        public unsafe static void Toggle_TBT_Cert()
        {
            TbtDrv.fw_upd_acquire_tbt_sw_access_API();

            UInt16 err;
            UInt32 certDword = 0;
            UInt16 offset = 30;


            err = TbtDrv.fw_upd_image_read_dword_API(&certDword, offset);

            // XOR flips only bit 26 and leaves the other 31 bits as read. A failed read writes
            // nothing, so the image is not overwritten with the unread zero.
            if (err == 0)
            {
                certDword ^= 0x04000000;
                TbtDrv.fw_upd_image_write_dword_API(certDword, offset);
            }

            // Re-reads after the write so CertBit matches the image. This call also releases
            // software access.
            Update_TBT_Cert_status();
        }


    }
}
