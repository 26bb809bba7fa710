/*
 * Draws integers and bytes from one cryptographic generator, created once in the static
 * constructor and shared by every call. The two-argument overload uses rejection sampling so that
 * each value in the range is equally likely. The single-argument overload delegates to it with a
 * lower bound of 0, and GetBytes exposes the generator directly.
 */
namespace quateza.Sdk.Utilities
{
    using System;
    using System.Security.Cryptography;

    public static class RandomNumber
    {
        private static readonly RandomNumberGenerator generator;

        static RandomNumber()
        {
            generator = RandomNumberGenerator.Create();
        }

        public static int GetNext(int minValue, int maxValue)
        {
            if (minValue >= maxValue) {
                throw new ArgumentException("minValue >= maxValue. These are invalid parameters.");
            }
            long range = (long)maxValue - (long)minValue;
            // Largest multiple of range not above 2^32; draws at or above it are retried so the
            // modulo is unbiased, e.g. range 3 gives limit 4294967295 and rejects only that one
            // value.
            long limit = 4294967296L - 4294967296L % range;
            long next;
            byte[] buffer = new byte[4];
            do {
                RandomNumber.GetBytes(buffer);
                next = BitConverter.ToUInt32(buffer, 0);
            }
            while (next >= limit);
            return (int)((long)minValue + next % range);
        }

        public static int GetNext()
        {
            byte[] buffer = new byte[4];
            int value;
            do {
                RandomNumber.GetBytes(buffer);
                // Clearing the sign bit yields 0..int.MaxValue, and int.MaxValue itself is
                // redrawn, so the result is always below it.
                value = (int)BitConverter.ToUInt32(buffer, 0) & int.MaxValue;
            }
            while (value == int.MaxValue);
            return value;
        }

        public static int GetNext(int maxValue)
        {
            if (maxValue < 1) {
                throw new ArgumentException("maxValue < 1. This is an invalid parameter.", "maxValue");
            }
            return RandomNumber.GetNext(0, maxValue);
        }

        public static void GetBytes(byte[] bytes)
        {
            RandomNumber.generator.GetBytes(bytes);
        }
    }
}
