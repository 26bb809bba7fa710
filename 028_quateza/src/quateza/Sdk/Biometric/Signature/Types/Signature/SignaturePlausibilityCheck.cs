/*
 * Checks a signature container's packets against its device information. Packet times must never
 * decrease, each point must lie within the signature area, and each pressure must lie within the
 * device's range. It either returns true or throws SignatureDataIsInconsistentException at the
 * first packet that fails.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    using System;

    using quateza.Sdk.Biometric.Signature;
    using quateza.Sdk.Biometric.Signature.Exceptions;
    using quateza.Sdk.Biometric.Signature.Types.Device;

    public class SignaturePlausibilityCheck
    {
        public static bool CheckSignaturePlausibility(string signature)
        {
            // The string is parsed as XML by SignatureDataContainer.FromXmlString before the
            // container overload runs.
            return CheckSignaturePlausibility(SignatureDataContainer.FromXmlString(signature));
        }

        public static bool CheckSignaturePlausibility(SignatureDataContainer signature)
        {
            DeviceInformation devInf = signature.DeviceInformation;

            // prevSp is null for the first packet, so that packet skips the timing comparison.
            // Equal consecutive times pass and only a decrease throws. Example: times 10, 10, 9
            // throw at index 2.
            SignaturePacket prevSp = null;
            for (int i = 0; i < signature.SignaturePackets.Length; i++)
            {
                SignaturePacket sp = signature.SignaturePackets[i];

                if (prevSp != null)
                    if (prevSp.Time > sp.Time)
                        throw new SignatureDataIsInconsistentException(signature, String.Format("Incorrect timing sequence: signature points have timings {0} and {1} (indices {2} and {2}+1)!", prevSp.Time, sp.Time, i));

                // All bounds are inclusive. Y is compared with Bottom as its lower limit and Top
                // as its upper limit, so an area whose Bottom exceeds Top rejects every point.
                if (sp.X < devInf.SignatureArea.Left || sp.X > devInf.SignatureArea.Right || sp.Y < devInf.SignatureArea.Bottom || sp.Y > devInf.SignatureArea.Top)
                    throw new SignatureDataIsInconsistentException(signature, 
                        String.Format("Signature is outside signature area (X: [{0}; {1}], Y: [{2}; {3}]: signature point {4}:{5} at index {6}!",
                            devInf.SignatureArea.Left,
                            devInf.SignatureArea.Right,
                            devInf.SignatureArea.Bottom,
                            devInf.SignatureArea.Top,
                            sp.X,
                            sp.Y,
                            i));

                // Pressure limits are inclusive at both ends.
                if (sp.Pressure < devInf.Pressure.Minimum || sp.Pressure > devInf.Pressure.Maximum)
                    throw new SignatureDataIsInconsistentException(signature, 
                        String.Format("Illegal pressure value range [{0}; {1}], sp value {2} at index {3}!", 
                            devInf.Pressure.Minimum,
                            devInf.Pressure.Maximum,
                            sp.Pressure, 
                            i));

                prevSp = sp;
            }
            
            // Every failure throws, so reaching this line means all packets passed; false is never
            // returned.
            return true;
        }
    }
}
