/*
 * Stand-in for the Windows libraries setupapi.dll, hid.dll and cfgmgr32.dll, for the device
 * enumeration the signature pad detection of quateza.Sdk.Biometric.Signature makes (SetupApi, Hid,
 * CfgMgr32). Mono maps these names to this library through the dllmap in
 * quateza.Sdk.Biometric.Signature.dll.config.
 * The setting SETUPAPI_HID_DEVICE (environment, read once) names the path of one attached HID
 * device, e.g. "\\?\hid#vid_wacsignpad&pid_wacom stu 540#1" for a Wacom STU 540 as the SDK knows it;
 * the enumeration of HID interfaces reports that one device. Unset, no device is attached: every
 * device information set is empty, so an enumeration ends at once with ERROR_NO_MORE_ITEMS, as on a
 * Windows machine without pads.
 */
#include <errno.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_NO_MORE_ITEMS 259

/* GUID_DEVINTERFACE_HID, the device interface class of HID devices. */
static const unsigned char hid_guid[16] = {
    0xb2, 0x55, 0x1e, 0x4d, 0x6f, 0xf1, 0xcf, 0x11, 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30
};

/* SP_DEVICE_INTERFACE_DATA and SP_DEVINFO_DATA as the SDK declares them; the detail data holds the
   path in 256 characters, which Mono marshals as UTF-8 here. */
typedef struct { int size; unsigned char guid[16]; int flags; void *reserved; } interface_data;
typedef struct { unsigned int size; unsigned char guid[16]; unsigned int devinst; void *reserved; } devinfo_data;
typedef struct { unsigned int size; char path[256]; } interface_detail_data;

static int empty_set;

static const char *device_path(void)
{
    static int read;
    static const char *path;
    if (!read) {
        path = getenv("SETUPAPI_HID_DEVICE");
        read = 1;
    }
    return path != NULL && path[0] != '\0' ? path : NULL;
}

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
    interface_data *data = deviceInterfaceData;
    if (memberIndex > 0 || device_path() == NULL || memcmp(interfaceClassGuid, hid_guid, sizeof(hid_guid)) != 0) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    memcpy(data->guid, hid_guid, sizeof(hid_guid));
    data->flags = 1;
    errno = 0;
    return 1;
}

int SetupDiGetDeviceInterfaceDetail(void *deviceInfoSet, void *deviceInterfaceData, void *detailData, unsigned int detailDataSize, unsigned int *requiredSize, void *deviceInfoData)
{
    interface_detail_data *detail = detailData;
    devinfo_data *info = deviceInfoData;
    if (device_path() == NULL) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    if (requiredSize != NULL)
        *requiredSize = sizeof(interface_detail_data);
    if (detail != NULL) {
        strncpy(detail->path, device_path(), sizeof(detail->path) - 1);
        detail->path[sizeof(detail->path) - 1] = '\0';
    }
    if (info != NULL)
        info->devinst = 1;
    errno = 0;
    return 1;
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

/* The device is attached to no other device node: its parent is the root (0), CR_SUCCESS. */
int CM_Get_Parent(unsigned int *parentDevInst, unsigned int devInst, unsigned int flags)
{
    *parentDevInst = 0;
    return 0;
}
