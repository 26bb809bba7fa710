/*
 * Stand-in for the Windows libraries setupapi.dll and hid.dll, for the device enumeration the
 * signature pad detection of quateza.Sdk.Biometric.Signature makes (SetupApi, Hid). Mono maps
 * "setupapi.dll" and "hid.dll" to this library through the dllmap in
 * quateza.Sdk.Biometric.Signature.dll.config.
 * No pad is attached here: every device information set is empty, so an enumeration ends at once
 * with ERROR_NO_MORE_ITEMS, as on a Windows machine without pads.
 */
#include <errno.h>
#include <string.h>

#define ERROR_NO_MORE_ITEMS 259

/* GUID_DEVINTERFACE_HID, the device interface class of HID devices. */
static const unsigned char hid_guid[16] = {
    0xb2, 0x55, 0x1e, 0x4d, 0x6f, 0xf1, 0xcf, 0x11, 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30
};

static int empty_set;

void HidD_GetHidGuid(void *hidGuid)
{
    memcpy(hidGuid, hid_guid, sizeof(hid_guid));
}

void *SetupDiGetClassDevs(const void *classGuid, const void *enumerator, void *hwndParent, unsigned int flags)
{
    errno = 0;
    return &empty_set;
}

void *SetupDiGetClassDevsW(const void *classGuid, const void *enumerator, void *hwndParent, unsigned int flags)
{
    return SetupDiGetClassDevs(classGuid, enumerator, hwndParent, flags);
}

int SetupDiEnumDeviceInterfaces(void *deviceInfoSet, void *deviceInfoData, const void *interfaceClassGuid, unsigned int memberIndex, void *deviceInterfaceData)
{
    errno = ERROR_NO_MORE_ITEMS;
    return 0;
}

int SetupDiGetDeviceInterfaceDetail(void *deviceInfoSet, void *deviceInterfaceData, void *detailData, unsigned int detailDataSize, unsigned int *requiredSize, void *deviceInfoData)
{
    errno = ERROR_NO_MORE_ITEMS;
    return 0;
}

int SetupDiGetDeviceInterfaceDetailW(void *deviceInfoSet, void *deviceInterfaceData, void *detailData, unsigned int detailDataSize, unsigned int *requiredSize, void *deviceInfoData)
{
    return SetupDiGetDeviceInterfaceDetail(deviceInfoSet, deviceInterfaceData, detailData, detailDataSize, requiredSize, deviceInfoData);
}

int SetupDiDestroyDeviceInfoList(void *deviceInfoSet)
{
    errno = 0;
    return 1;
}
