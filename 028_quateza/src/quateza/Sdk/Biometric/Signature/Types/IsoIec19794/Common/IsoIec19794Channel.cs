/*
 * Channels are numbered 15 down to 0, one value each. A and E alias AZ and EL, sharing their
 * values 2 and 1.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    public enum IsoIec19794Channel
    {
        X = 15,
        Y = 14,
        Z = 13,
        VX = 12,
        VY = 11,
        AX = 10,
        AY = 9,
        T = 8,
        DT = 7,
        F = 6,
        S = 5,
        TX = 4,
        TY = 3,
        AZ = 2,
        EL = 1,
        R = 0,
        A = AZ,
        E = EL
    }
}
