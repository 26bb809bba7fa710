using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Defines a vector object
    /// </summary>
    internal sealed class Vector
    {
        private readonly float m_fX;
        private readonly float m_fY;

        /// <summary>
        /// Default constructor limiting x and y values of vector to 0
        /// </summary>
        public Vector()
        {
            m_fX = 0;
            m_fY = 0;
        }

        /// <summary>
        /// Creates the vector from a start point to an end point
        /// </summary>
        public Vector(float fStartX, float fStartY, float fEndX, float fEndY)
        {
            // Stores only the difference, so vectors with equal offsets compare alike wherever
            // they start.
            m_fX = fEndX - fStartX;
            m_fY = fEndY - fStartY;
        }

        /// <summary>
        /// Gets the vector's length
        /// </summary>
        /// <returns>the vector's length</returns>
        public float Length()
        {
            return (float)Math.Sqrt(m_fX * m_fX + m_fY * m_fY);
        }

        /// <summary>
        /// gets the upper left psi of the vector
        /// </summary>
        /// <returns>the upper left psi</returns>
        public float Psi()
        {
            // Atan2 returns radians in (-pi, pi], measured from the positive X axis.
            return (float)Math.Atan2(m_fY, m_fX);
        }

        /// <summary>
        /// Gets the sector the current vector lies in, based on a direction and the number of total sectors
        /// </summary>
        /// <param name="direction">The direction for for psi</param>
        /// <param name="totalSectors">the total number of sectors</param>
        /// <returns>the current sector</returns>
        public int GetSector(float direction, int totalSectors)
        {
            float psi = this.Psi() + direction;
            if (psi < 0)
            {
                // Wraps negative angles into [0, 2pi) using 6.283 as an approximation of 2pi.
                psi += 6.283f;
            }
            // Example: psi 1.0, 8 sectors gives width 0.785 and sector 1. A direction offset can
            // push psi to 2pi or beyond, giving a sector of totalSectors or more. totalSectors of
            // zero makes the width infinite, so the result is 0.
            return (int)Math.Floor(psi / (6.283f / totalSectors));
        }
    }
}
