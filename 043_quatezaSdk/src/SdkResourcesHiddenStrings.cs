/// <summary>
/// Stands in for the missing table of this assembly's hidden strings: it has no strings of its own,
/// each field holds its own name as text, so a field reads "dje_zA1XTYIOT9WL6Y__Y_ejd" wherever
/// that text is used.
/// </summary>
internal static class dje_ZDD11CRRI4Q7KIIN_dje
{
    internal static readonly string dje_zA1XTYIOT9WL6Y__Y_ejd = "dje_zA1XTYIOT9WL6Y__Y_ejd";
    internal static readonly string dje_zARN11FW4IMXZUA4_ejd = "dje_zARN11FW4IMXZUA4_ejd";
    internal static readonly string dje_zBIK0DQO2M5XMVOTQ_ejd = "dje_zBIK0DQO2M5XMVOTQ_ejd";
    internal static readonly string dje_zBWBHQA8O9L_KWCM3_ejd = "dje_zBWBHQA8O9L_KWCM3_ejd";
    internal static readonly string dje_zCC2U6TDT5BOYKGG5_ejd = "dje_zCC2U6TDT5BOYKGG5_ejd";
    internal static readonly string dje_zCMKIBC38KG7GPAK_ejd = "dje_zCMKIBC38KG7GPAK_ejd";
    internal static readonly string dje_zCX0DGDLXEB8DUK6_ejd = "dje_zCX0DGDLXEB8DUK6_ejd";
    internal static readonly string dje_zD27NDBPV9XU3RGAR_ejd = "dje_zD27NDBPV9XU3RGAR_ejd";
    internal static readonly string dje_zDFGH9TRFZLFEGL8N_ejd = "dje_zDFGH9TRFZLFEGL8N_ejd";
    internal static readonly string dje_zG6ZEGZWBW13QR8IH_ejd = "dje_zG6ZEGZWBW13QR8IH_ejd";
    internal static readonly string dje_zGEXBYH4URP0GRNS_ejd = "dje_zGEXBYH4URP0GRNS_ejd";
    internal static readonly string dje_zGORL7E5EKOQNW4C_ejd = "dje_zGORL7E5EKOQNW4C_ejd";
    internal static readonly string dje_zH699JQI4APEK5KJQ_ejd = "dje_zH699JQI4APEK5KJQ_ejd";
    internal static readonly string dje_zHT8XFY8BP5HD__U_ejd = "dje_zHT8XFY8BP5HD__U_ejd";
    internal static readonly string dje_zID3A6_MCUQ__T3X_ejd = "dje_zID3A6_MCUQ__T3X_ejd";
    internal static readonly string dje_zJQYH0KX9JUUKJWX_ejd = "dje_zJQYH0KX9JUUKJWX_ejd";
    internal static readonly string dje_zKTL_ICI4YW6T_3FA_ejd = "dje_zKTL_ICI4YW6T_3FA_ejd";
    internal static readonly string dje_zLHM8BV3TR72BNTA_ejd = "dje_zLHM8BV3TR72BNTA_ejd";
    internal static readonly string dje_zLRXN32GV_N7DT44B_ejd = "dje_zLRXN32GV_N7DT44B_ejd";
    internal static readonly string dje_zMDVG_V_VJ7ZN5BFO_ejd = "dje_zMDVG_V_VJ7ZN5BFO_ejd";
    internal static readonly string dje_zMFAIPHGB1RX__Y4_ejd = "dje_zMFAIPHGB1RX__Y4_ejd";
    internal static readonly string dje_zMNQHUIAS9T1KZ5XT_ejd = "dje_zMNQHUIAS9T1KZ5XT_ejd";
    internal static readonly string dje_zN1E5BAFGG0MJ4_T_ejd = "dje_zN1E5BAFGG0MJ4_T_ejd";
    internal static readonly string dje_zNIDRX10NS1NPGZ7R_ejd = "dje_zNIDRX10NS1NPGZ7R_ejd";
    internal static readonly string dje_zO8676D7ED7_4FTWT_ejd = "dje_zO8676D7ED7_4FTWT_ejd";
    internal static readonly string dje_zPTLWMZBCNZL_EDR_ejd = "dje_zPTLWMZBCNZL_EDR_ejd";
    internal static readonly string dje_zRIR06MTE1NSRGZLL_ejd = "dje_zRIR06MTE1NSRGZLL_ejd";
    internal static readonly string dje_zS1ZSBK70O7BQSFQJ_ejd = "dje_zS1ZSBK70O7BQSFQJ_ejd";
    internal static readonly string dje_zSCC6SNZTJ1XZRFYC_ejd = "dje_zSCC6SNZTJ1XZRFYC_ejd";
    internal static readonly string dje_zSWLLN49OH061O8C7_ejd = "dje_zSWLLN49OH061O8C7_ejd";
    internal static readonly string dje_zTDDKSIW9910RGN2R_ejd = "dje_zTDDKSIW9910RGN2R_ejd";
    internal static readonly string dje_zVW67F2D8J4WTH4EC_ejd = "dje_zVW67F2D8J4WTH4EC_ejd";
    internal static readonly string dje_zW93XT949B8HD3JZ_ejd = "dje_zW93XT949B8HD3JZ_ejd";
    internal static readonly string dje_zWV_81BSZX4Y6VHAB_ejd = "dje_zWV_81BSZX4Y6VHAB_ejd";
}
