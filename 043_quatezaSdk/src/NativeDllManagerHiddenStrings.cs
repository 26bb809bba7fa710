/// <summary>
/// Stands in for the missing table of this assembly's hidden strings: it has no strings of its own,
/// each field holds its own name as text, so a field reads "dje_ZAGSKOIV0IX75_RI_dje" wherever
/// that text is used.
/// </summary>
internal static class dje_4_LB_WVUCB67F__N4_dje
{
    internal static readonly string dje_ZAGSKOIV0IX75_RI_dje = "dje_ZAGSKOIV0IX75_RI_dje";
    internal static readonly string dje_ZH7J1GWURAWVTGTH_dje = "dje_ZH7J1GWURAWVTGTH_dje";
    internal static readonly string dje_z4H35GVQZ72FIWAO_dje = "dje_z4H35GVQZ72FIWAO_dje";
    internal static readonly string dje_z62RJVCCETRYLLUZT_dje = "dje_z62RJVCCETRYLLUZT_dje";
    internal static readonly string dje_z84K8R4_KCZP8LIF_dje = "dje_z84K8R4_KCZP8LIF_dje";
    internal static readonly string dje_z9K3YFY5OB638MOEW_dje = "dje_z9K3YFY5OB638MOEW_dje";
    internal static readonly string dje_zD1BS9X7797DO4FPP_dje = "dje_zD1BS9X7797DO4FPP_dje";
    internal static readonly string dje_zECDR_K3WKWB_A_ES5_dje = "dje_zECDR_K3WKWB_A_ES5_dje";
    internal static readonly string dje_zFDBJI1G2KD4QDCGY_dje = "dje_zFDBJI1G2KD4QDCGY_dje";
    internal static readonly string dje_zHO1F_5AI9TY64KE5_dje = "dje_zHO1F_5AI9TY64KE5_dje";
    internal static readonly string dje_zI1P24VNC_9MDHJZK_dje = "dje_zI1P24VNC_9MDHJZK_dje";
    internal static readonly string dje_zI4ZPCRGXTWXINJJ_dje = "dje_zI4ZPCRGXTWXINJJ_dje";
    internal static readonly string dje_zIP0TBP6GR6W2FRT0_dje = "dje_zIP0TBP6GR6W2FRT0_dje";
    internal static readonly string dje_zJD_T922F5SNN70TY_dje = "dje_zJD_T922F5SNN70TY_dje";
    internal static readonly string dje_zKYQS3RU9DWM2BZD_dje = "dje_zKYQS3RU9DWM2BZD_dje";
    internal static readonly string dje_zLF_KVXRECS1C7KRYP_dje = "dje_zLF_KVXRECS1C7KRYP_dje";
    internal static readonly string dje_zM4CKJNEBY5GIHZZC_dje = "dje_zM4CKJNEBY5GIHZZC_dje";
    internal static readonly string dje_zORD1T7J6982M_LT_dje = "dje_zORD1T7J6982M_LT_dje";
    internal static readonly string dje_zQ80_NZ4OT8YQPYRN_dje = "dje_zQ80_NZ4OT8YQPYRN_dje";
    internal static readonly string dje_zVC9S_G2L0HWA_GH_dje = "dje_zVC9S_G2L0HWA_GH_dje";
    internal static readonly string dje_zVEGHDHYSGCZRUKWY_dje = "dje_zVEGHDHYSGCZRUKWY_dje";
    internal static readonly string dje_zVULNLYCVTZ59SCIO_dje = "dje_zVULNLYCVTZ59SCIO_dje";
    internal static readonly string dje_zWE7T_ZY4_ZOV0WCY_dje = "dje_zWE7T_ZY4_ZOV0WCY_dje";
    internal static readonly string dje_zXOYA7OGMGG0JVNGF_dje = "dje_zXOYA7OGMGG0JVNGF_dje";
    internal static readonly string dje_zXQY9QZP8CCNT67TD_dje = "dje_zXQY9QZP8CCNT67TD_dje";
    internal static readonly string dje_zY9LP3NI0QURBJC6_dje = "dje_zY9LP3NI0QURBJC6_dje";
    internal static readonly string dje_zYV3H_2V0BZO2WOD_8_dje = "dje_zYV3H_2V0BZO2WOD_8_dje";
    internal static readonly string dje_zZJHJMZPGDPIXJIQC_dje = "dje_zZJHJMZPGDPIXJIQC_dje";
}
