/*
 * Holds a shared ten-second default notification expiration as a mutable static.
 */
using System;

namespace SharedLogic.Configuration
{
    public static class SharedGlobals
    {
        public static TimeSpan DEFAULT_NOTIFICATION_EXPIRATION_TIME = TimeSpan.FromSeconds(10);
    }
}
