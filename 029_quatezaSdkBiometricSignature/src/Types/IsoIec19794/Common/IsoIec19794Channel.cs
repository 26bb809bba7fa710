namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    /// <summary>
    /// Defines the coordinates the device capturing the signature
    /// supports in it's sample stream
    /// </summary>
    public enum IsoIec19794Channel
    {
        /// <summary>
        /// Horizontal X Coordinate
        /// </summary>
        X = 15,
        /// <summary>
        /// Vertical Y Coordinate
        /// </summary>
        Y = 14,
        /// <summary>
        /// Vertical Z Coordinate (pressure)
        /// </summary>
        Z = 13,
        /// <summary>
        /// Horizontal Velocity x Coordinate (Sample Rate * XVelocity)
        /// </summary>
        VX = 12,
        /// <summary>
        /// Vertical Velocity y Coordinate (Sample Rate * YVelocity)
        /// </summary>
        VY = 11,
        /// <summary>
        /// Horizontal Acceleration x Coordinate (Sample Rate^2 * XAcceleration)
        /// </summary>
        AX = 10,
        /// <summary>
        /// Vertical Acceleration y Coordinate (Sample Rate^2 * YAcceleration)
        /// </summary>
        AY = 9,
        /// <summary>
        /// Signal Time
        /// </summary>
        T = 8,
        /// <summary>
        /// Signal Delta Time
        /// </summary>
        DT = 7,
        /// <summary>
        /// Signal Finger contact touching the device surface
        /// </summary>
        F = 6,
        /// <summary>
        /// The sample is simulated
        /// </summary>
        S = 5,
        /// <summary>
        /// Device Tilt in x direction
        /// </summary>
        TX = 4,
        /// <summary>
        /// Device Tilt in y direction
        /// </summary>
        TY = 3,
        /// <summary>
        /// Device Tilt in z direction
        /// </summary>
        AZ = 2,
        /// <summary>
        /// Device Elevation
        /// </summary>
        EL = 1,
        /// <summary>
        /// Device Rotation
        /// </summary>
        R = 0,
        /// <summary>
        /// Azimuth, the same channel as <see cref="AZ"/>
        /// </summary>
        A = AZ,
        /// <summary>
        /// Elevation, the same channel as <see cref="EL"/>
        /// </summary>
        E = EL
    }
}
