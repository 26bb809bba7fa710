
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Class for StepOver Signatures
    /// </summary>
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    internal class StepOverSignaturePacket : RawSignaturePacket
    {
        /// <summary>
        /// Set only by CreateDummyPacket; packets built any other way report false.
        /// </summary>
        private bool _isDummy;

        /// <summary>
        /// Create keeps this equal to Y, so Y can change later without losing the value used for
        /// hashing.
        /// </summary>
        private int _originalY;

        /// <summary>
        /// Returns if the packet is a stepover packet not containing
        /// actual signature data but rather grid end marking data
        /// </summary>
        public bool IsDummy => _isDummy;

        private void SetDummyPacketness(bool dummy)
        {
            _isDummy = dummy;
        }

        /// <summary>
        /// We need the original Y for proper hashing
        /// if Y is modified - in this case we safe it here
        /// </summary>
        public int OriginalY
        {
            get => _originalY;
            set => _originalY = value;
        }

        /// <summary>
        /// Creates a stepover packet that is invalid purposefully to mark grid borders
        /// </summary>
        /// <param name="timerTime">timer time</param>
        /// <returns>signature packet</returns>
        public static StepOverSignaturePacket CreateDummyPacket(long timerTime)
        {
            // X of int.MaxValue lets a reader tell a grid-border marker from a pen sample by X
            // alone. OriginalY is left at 0.
            StepOverSignaturePacket sigPacket = new StepOverSignaturePacket
            {
                X = int.MaxValue,
                Y = 1,
                Pressure = 1,
                TimerTime = timerTime
            };
            // Set after the initializer because the setter is private to this class and cannot
            // appear in the object initializer.
            sigPacket.SetDummyPacketness(true);
            return sigPacket;
        }

        /// <summary>
        /// Creates a stepover packet with the given values
        /// </summary>
        /// <param name="xCoord">x coordinate</param>
        /// <param name="yCoord">y coordinate</param>
        /// <param name="timerTime">timer time</param>
        /// <returns>signature packet</returns>
        public static StepOverSignaturePacket Create(int xCoord, int yCoord, long timerTime)
        {
            // Pressure is always 1 here, so these packets carry only position and time.
            StepOverSignaturePacket sigPacket = new StepOverSignaturePacket
            {
                X = xCoord,
                Y = yCoord,
                OriginalY = yCoord,
                Pressure = 1,
                TimerTime = timerTime
            };
            return sigPacket;
        }
    }
}
