namespace SBILBridge {
    /// <summary>
    /// Uses the same event data type as AsyncEventHandler, so one handler body can serve both.
    /// </summary>
    public delegate void NotificationEventHandler(SBILEventArgs eventArgsPtr);
}
