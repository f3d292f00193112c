/*
 * Polls a condition every 20 ms until it holds. Once the deadline has passed, 20 seconds by
 * default, it throws a TimeoutException that names what was awaited.
 */
using System;
using System.Threading;

namespace WebCamDriver.Tests
{
    /// <summary>Waits for an asynchronous result with a bounded poll.</summary>
    internal static class Eventually
    {
        public static void Until(Func<bool> condition, string what, int seconds = 20)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                // The condition is tested before the deadline, so one that holds on the first call
                // returns at once, even with zero seconds.
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException("Still waiting for: " + what);
                }
                Thread.Sleep(20);
            }
        }
    }
}
