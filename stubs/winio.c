/* Stand-in for the WinIo port-I/O library (WinIo64.dll) and its kernel driver, for the tests
 * on Linux; gcc builds it into a shared library named WinIo64.dll. It exports only the calls
 * PortIo makes and has no hardware behind it: it keeps the driver's installed state, answers
 * PCI configuration reads (address to 0xCF8, data from 0xCFC) from a one-entry table holding
 * the Thunderbolt controller at bus 5, device 0, function 0, and keeps the last values written
 * to the SMI ports 0xB2 and 0xB3 so they read back. */
#include <stdbool.h>
#include <stdint.h>

#define PCI_THUNDERBOLT_ADDRESS 0x80050000u /* bus 5, device 0, function 0, register 0 */
#define PCI_THUNDERBOLT_ID 0x15488086u

static bool installed, opened;
static uint32_t pci_address, smi_command, smi_data;

bool InstallWinIoDriver(const uint16_t *driver_path, bool demand_loaded)
{
    installed = true;
    return true;
}

bool RemoveWinIoDriver(void)
{
    installed = false;
    return true;
}

bool InitializeWinIo(void)
{
    opened = installed;
    return opened;
}

void ShutdownWinIo(void)
{
    opened = false;
}

bool SetPortVal(uint16_t port, uint32_t value, uint8_t size)
{
    if (!opened)
        return false;
    if (port == 0xCF8)
        pci_address = value;
    else if (port == 0xB2)
        smi_command = value;
    else if (port == 0xB3)
        smi_data = value;
    return true;
}

bool GetPortVal(uint16_t port, uint32_t *value, uint8_t size)
{
    if (!opened)
        return false;
    if (port == 0xCFC)
        *value = pci_address == PCI_THUNDERBOLT_ADDRESS ? PCI_THUNDERBOLT_ID : 0xFFFFFFFFu;
    else if (port == 0xB2)
        *value = smi_command;
    else if (port == 0xB3)
        *value = smi_data;
    else
        *value = 0xFFFFFFFFu;
    return true;
}
