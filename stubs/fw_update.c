/* Stand-in for the firmware-update library, fw_update64.dll, for the tests on Linux; gcc builds
 * it into a shared library named fw_update64.dll. It exports only the calls TbtDrv makes and
 * has no controller behind it: the firmware image is a small array of dwords in memory. Each
 * call returns 0 on success. An image read or write fails and leaves the data alone unless the
 * library is initialised, connected to the hardware and holds software access, or when the
 * offset is outside the image. */
#include <stdbool.h>
#include <stdint.h>

#define IMAGE_DWORDS 64
#define FW_UPD_ERROR 1

static uint32_t image[IMAGE_DWORDS];
static bool initialised, connected, sw_access;

uint16_t fw_upd_init_lib_sw_API(void)
{
    initialised = true;
    return 0;
}

uint16_t fw_upd_connect_to_tbt_hw_API(void)
{
    connected = true;
    return 0;
}

uint16_t fw_upd_acquire_tbt_sw_access_API(void)
{
    sw_access = true;
    return 0;
}

uint16_t fw_upd_release_tbt_sw_access_API(void)
{
    sw_access = false;
    return 0;
}

uint16_t fw_upd_drive_lstx_low_API(void)
{
    return 0;
}

uint16_t fw_upd_perform_power_cycle_API(void)
{
    connected = false;
    sw_access = false;
    return 0;
}

static bool image_reachable(uint16_t dword_offset)
{
    return initialised && connected && sw_access && dword_offset < IMAGE_DWORDS;
}

uint16_t fw_upd_image_read_dword_API(uint32_t *p_dword_data, uint16_t dword_offset)
{
    if (!image_reachable(dword_offset))
        return FW_UPD_ERROR;
    *p_dword_data = image[dword_offset];
    return 0;
}

uint16_t fw_upd_image_write_dword_API(uint32_t dword_data, uint16_t dword_offset)
{
    if (!image_reachable(dword_offset))
        return FW_UPD_ERROR;
    image[dword_offset] = dword_data;
    return 0;
}
