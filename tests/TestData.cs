using System;

namespace SpaceBuilder.Tests
{
    /// <summary>Data of one test: unique names and user IDs.</summary>
    public static class TestData
    {
        private static readonly Random random = new Random();

        /// <summary>A word no earlier run has used.</summary>
        public static string Unique()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A user ID of its own, so that a test's lists hold only its own items.</summary>
        public static int NewUserID()
        {
            lock (random)
                return random.Next(1000000, int.MaxValue / 2);
        }
    }
}
