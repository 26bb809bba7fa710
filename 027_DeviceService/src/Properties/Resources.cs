namespace quateza.DeviceService.Properties
{
    /// <summary>
    /// Error codes and message parts of LocalResourcesLogic. Each one reads as its own name: their
    /// texts are not in this build.
    /// </summary>
    internal static class Resources
    {
        internal static string LocalResourcesLogic_Cannot_find_certificate_with_location_ => nameof(LocalResourcesLogic_Cannot_find_certificate_with_location_);
        internal static string LocalResourcesLogic_Fcx_smart_card_middleware_not_installed => nameof(LocalResourcesLogic_Fcx_smart_card_middleware_not_installed);
        internal static string LocalResourcesLogic_FindSigningCertificates_v2_Unable_to_access_smart_cards__0_ => nameof(LocalResourcesLogic_FindSigningCertificates_v2_Unable_to_access_smart_cards__0_);
        internal static string LocalResourcesLogic_SetUserRegistry_v1_cannot_be_opened_ => nameof(LocalResourcesLogic_SetUserRegistry_v1_cannot_be_opened_);
        internal static string LocalResourcesLogic_SignatureAction_Error => nameof(LocalResourcesLogic_SignatureAction_Error);
        internal static string LocalResourcesLogic_Smartcard_error => nameof(LocalResourcesLogic_Smartcard_error);
        internal static string LocalResourcesLogic_Smartcard_locked => nameof(LocalResourcesLogic_Smartcard_locked);
        internal static string LocalResourcesLogic_Smartcard_not_inserted => nameof(LocalResourcesLogic_Smartcard_not_inserted);
        internal static string LocalResourcesLogic_Smartcard_pin_incorrect => nameof(LocalResourcesLogic_Smartcard_pin_incorrect);
        internal static string LocalResourcesLogic_Smartcard_pin_input_canceled_by_user => nameof(LocalResourcesLogic_Smartcard_pin_input_canceled_by_user);
    }
}
