namespace SBILBridge
{
    /// <summary>
    /// Diagnostic entry points; every method here has an empty body, so calling them has no effect.
    /// </summary>
    public class Debug
    {
        /// <summary>
        /// Trace levels by module.
        /// </summary>
        public static class MODULE
        {
            public const int MOD_SDK = 0;
        }

        #region public methods

        public static void WriteTraceInformation(
            int traceLevel,
            string messageTemplatePtr,
            params object[] messageArgPtrs)
        {
        }

        public static void WriteTraceInformation(
            int traceLevel,
            string messagePtr)
        {
        }

        public static void RegisterVideoSampleEvent()
        {
        }

        public static void RegisterVideoSampleQueueSize(
            uint queueSize)
        {
        }

        public static void ResetVideoSampleStatistics()
        {
        }

        public static void WriteVideoSamplesReport()
        {
        }

        public static void WriteObjectUsageReport()
        {
        }

        #endregion
    }
}
