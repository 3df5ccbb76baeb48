/*
 * Defines the named integer values the SBILBridge types use: log levels, device, stream and input
 * settings, event, operation and error codes, and bit masks. Enums marked [Flags] include
 * composite masks that are built from their single bits, so callers combine and test their members
 * with bitwise operators. The other enums hold one choice at a time. Read each member's value
 * rather than its position, because LogLevel and SBILErrorCode are not declared in numeric order.
 */
namespace SBILBridge.Defs {
    using System;

    /// <summary>
    /// By value, the order is Disable 0, Error 1, Warning 2, Trace 3.
    /// </summary>
    public enum LogLevel {
        Warning = 2,
        Trace = 3,
        Disable = 0,
        Error = 1
    }

    /// <summary>
    /// Automatic is 80, apart from the fixed ratios 0 through 4, so a range check on 0 to 4 does
    /// not include it.
    /// </summary>
    public enum SBILAspectRatio {
        SbilAspectRatioAutomatic = 80,
        SbilAspectRatio4x3Wb = 4,
        SbilAspectRatio4x3Pb = 3,
        SbilAspectRatio16x9LetterBox = 2,
        SbilAspectRatio16x9 = 1,
        SbilAspectRatio4x3 = 0
    }

    public enum SBILAudioType {
        SbilAudioTypeMono = 3,
        SbilAudioTypeRight = 2,
        SbilAudioTypeLeft = 1,
        SbilAudioTypeStereo = 0
    }

    public enum SBILChannelTuneFlag {
        SbilChannelTuneExplicit = 2,
        SbilChannelTuneDown = 1,
        SbilChannelTuneUp = 0
    }

    /// <summary>
    /// None is 0, so HasFlag(None) is true for every value; test for Extended with a bitwise mask
    /// instead.
    /// </summary>
    [Flags]
    public enum SBILChannelsScanFlag {
        SbilChannelsScanFlagExtended = 1,
        SbilChannelsScanFlagNone = 0
    }

    public enum SBILDeviceConfigResult {
        SbilDeviceConfigResultFailure = 0,
        SbilDeviceConfigResultSuccess = 1
    }

    /// <summary>
    /// Status 1 and Queue 2 are separate bits, so the value 3 represents both.
    /// </summary>
    [Flags]
    public enum SBILDeviceEventFlags {
        SbilDeviceEventQueue = 2,
        SbilDeviceEventStatus = 1
    }

    /// <summary>
    /// The values follow the connection cycle: Disconnected 0, Connecting 1, Connected 2,
    /// Disconnecting 3.
    /// </summary>
    public enum SBILDeviceStatus {
        SbilDeviceStatusDisconnecting = 3,
        SbilDeviceStatusConnected = 2,
        SbilDeviceStatusConnecting = 1,
        SbilDeviceStatusDisconnected = 0
    }

    /// <summary>
    /// Every member is negative. Misc.DbgStatusCodeA casts its int argument to uint, so these codes
    /// reach the native call as their unsigned bit patterns.
    /// </summary>
    public enum SBILErrorCode {
        ValueType = -1842085878,
        SbFwTimeBomb = -1842020308,
        SbFwStrmDisabled = -1842020309,
        SbFwStrmNotAvailable = -1842020333,
        SbFwUpInProgress = -1842020328,
        SbFwAuthFail = -1842020350,
        DeviceIncompatible = -1842085548,
        DeviceSsPingFailed = -1842085558,
        DeviceInvalidProductId = -1842085568,
        SbInvalidInputIdx = -1842085581,
        SbUnexpectedReqType = -1842085583,
        StreamBufferNotInit = -1842085597,
        StreamBufferNotAvail = -1842085598,
        RenderClipInProgress = -1842085605,
        RenderSeekInProgress = -1842085606,
        RenderNotOpen = -1842085607,
        RenderAlreadyOpen = -1842085608,
        StreamTransferred = -1842085616,
        StreamNotOpen = -1842085617,
        StreamAlreadyOpen = -1842085618,
        DeviceUnableLocate = -1842085624,
        DeviceClosedSession = -1842085625,
        DeviceNotConnected = -1842085626,
        DeviceNotOpen = -1842085627,
        DeviceAlreadyOpen = -1842085628,
        ProxyResponse = -1842085635,
        ProxyUnknownAuth = -1842085636,
        ProxyVersion = -1842085637,
        ProxyDenied = -1842085638,
        ProxyUnknownType = -1842085640,
        ProxyWinHttpType = -1842085642,
        ProxyParsing = -1842085645,
        HttpInvalidChunkSize = -1842085654,
        HttpResponse = -1842085655,
        HttpInvalidHeader = -1842085656,
        HttpInvalidVersion = -1842085657,
        HttpInvalidResponse = -1842085658,
        SrsReturnError = -1842085664,
        MessageTooBig = -1842085665,
        InvalidAddress = -1842085666,
        NoLocalIp = -1842085667,
        PeerClosedConnection = -1842085668,
        NoProperty = -1842085873,
        ValueIp = -1842085874,
        ValueInvalid = -1842085875,
        ValueEnum = -1842085876,
        ValueRange = -1842085877,
        Timeout = -1842085871
    }

    /// <summary>
    /// Firmware events lie above SbilEventFwEventBase (0x3e8, which is 1000): StrmStop is base+6,
    /// VideoLockPresent is base+8 and VideoLockAbsent is base+9. All other events are 0x17 or
    /// lower.
    /// </summary>
    public enum SBILEventCode {
        SbilEventFwVideoLockAbsent = 0x3f1,
        SbilEventFwVideoLockPresent = 0x3f0,
        SbilEventFwStrmStop = 0x3ee,
        SbilEventFwEventBase = 0x3e8,
        SbilEventInputChannelChanged = 0x17,
        SbilEventInputCfgSaved = 0x16,
        SbilEventInputCfgLoaded = 0x15,
        SbilEventInputChanged = 20,
        SbilEventStreamCtrlModeOff = 0x12,
        SbilEventStreamCtrlModeOn = 0x11,
        SbilEventStreamRestarting = 0x10,
        SbilEventStreamFlushing = 15,
        SbilEventStreamTransfer = 14,
        SbilEventStreamStopped = 13,
        SbilEventStreamStopping = 12,
        SbilEventStreamStarting = 11,
        SbilEventStreamStarted = 10,
        SbilEventDeviceConnect = 6,
        SbilEventDeviceClosed = 5,
        SbilEventDeviceClosing = 4,
        SbilEventDeviceOpening = 3,
        SbilEventDeviceOpen = 2,
        SbilEventError = 1,
        SbilEventNone = 0
    }

    public enum SBILGraphState {
        SbilGraphStatePaused = 2,
        SbilGraphStateRunning = 1,
        SbilGraphStateStopped = 0
    }

    /// <summary>
    /// The values are not contiguous: 0 through 8, then 20 through 22 (0x15 and 0x16).
    /// </summary>
    public enum SBILInputDeviceCategory {
        SbilInputDevDigitalAnt = 0x16,
        SbilInputDevAnalogAnt = 0x15,
        SbilInputDevBasicCable = 20,
        SbilInputDevCableBox = 8,
        SbilInputDevCd = 7,
        SbilInputDevDvdr = 6,
        SbilInputDevDvdp = 5,
        SbilInputDevPvr = 4,
        SbilInputDevVcr = 3,
        SbilInputDevSatellite = 2,
        SbilInputDevOther = 1,
        SbilInputDevUnconfigured = 0
    }

    /// <summary>
    /// CompAny (0xff0000) covers all four connector bits (0x20000, 0x40000, 0x80000 and 0x100000),
    /// so (flags &amp; CompAny) != 0 means at least one connector bit is set; the feature bits all
    /// sit below 0x100.
    /// </summary>
    [Flags]
    public enum SBILInputFlag {
        SbilInputFlagCompAny = 0xff0000,
        SbilInputFlagCompComponent = 0x100000,
        SbilInputFlagCompSVideo = 0x80000,
        SbilInputFlagCompComposite = 0x40000,
        SbilInputFlagCompCoaxial = 0x20000,
        SbilInputFlagChannelScanext = 0x80,
        SbilInputFlagChannelTune = 0x40,
        SbilInputFlagChannelList = 0x20,
        SbilInputFlagInternalTuner = 0x10,
        SbilInputFlagIrChannels = 4,
        SbilInputFlagExternalBox = 2,
        SbilInputFlagConfigured = 1
    }

    public enum SBILInputType {
        SbilInputTypeComponent = 4,
        SbilInputTypeSVideo = 3,
        SbilInputTypeComposite = 2,
        SbilInputTypeCoaxial = 1,
        SbilInputTypeNA = 0
    }

    /// <summary>
    /// As an unsigned pattern, Mask (-268435456) sets the top four bits, which include Ntsc, Pal
    /// and Secam, so flags &amp; Mask keeps only the standard bits.
    /// </summary>
    [Flags]
    public enum SBILInputVideoStd {
        SbilInputVideoStdMask = -268435456,
        SbilInputVideoStdSecam = 0x40000000,
        SbilInputVideoStdPal = 0x20000000,
        SbilInputVideoStdNtsc = 0x10000000,
        SbilInputVideoStdNone = 0
    }

    public enum SBILIpAddressType {
        SbilIpAddressTypeStatic = 3,
        SbilIpAddressTypeDhcp = 2,
        SbilIpAddressTypeDefault = 1
    }

    /// <summary>
    /// The delays step through 0, 500 and 0x3e8 (1000); KeyInfo.Delay is a plain int, so it can
    /// also hold values outside this set.
    /// </summary>
    public enum SBILIrKeySendDelay {
        SBILIrKeySendDelayLong = 0x3e8,
        SBILIrKeySendDelayMedium = 500,
        SBILIrKeySendDelaySmall = 0
    }

    public enum SBILLanQuality {
        SbilLanQualityBest = 3,
        SbilLanQualityBetter = 2,
        SbilLanQualityGood = 1,
        SbilLanQualityStandard = 0
    }

    public enum SBILLebowskiProfileType {
        SbilLbskProfileSitcom = 6,
        SbilLbskProfileMusic = 5,
        SbilLbskProfileNews = 4,
        SbilLbskProfileDrama = 3,
        SbilLbskProfileSport = 2,
        SbilLbskProfileGeneric = 1,
        SbilLbskProfileControl = 0
    }

    /// <summary>
    /// SbilMetaAll (7) is Xds 1 | Cc 2 | Application 4.
    /// </summary>
    [Flags]
    public enum SBILMetaInformationFlags {
        SbilMetaAll = 7,
        SbilMetaApplication = 4,
        SbilMetaCc = 2,
        SbilMetaXds = 1
    }

    /// <summary>
    /// The codes are grouped by range: 0 to 15 for general steps, 50 and 51 for async results, 0x65
    /// to 0x71 for device and connection, 0x3e8 to 0x3fc for sockets, 0x401 to 0x40a for HTTP and
    /// proxy, 0x410 to 0x415 for stream, cache and render, then firmware, WAN and compatibility.
    /// Misc.DbgOperationCodeA takes an int code.
    /// </summary>
    public enum SBILOperation {
        SbilOpCompatibility = 0x42f,
        SbilOpWanEnable = 0x42e,
        SbilOpFirmwareUpdate = 0x424,
        SbilOpRenderClip = 0x415,
        SbilOpRenderSeek = 0x414,
        SbilOpCacheStop = 0x413,
        SbilOpCacheStart = 0x412,
        SbilOpRenderStart = 0x411,
        SbilOpStreamStart = 0x410,
        SbilOpProxyParseStrings = 0x40a,
        SbilOpProxyWinhttpScript = 0x409,
        SbilOpProxyWinhttpOpen = 0x408,
        SbilOpProxyGetIeConfig = 0x407,
        SbilOpHttpPrepare = 0x402,
        SbilOpHttpRead = 0x401,
        SbilOpResolveAddress = 0x3fc,
        SbilOpSocketDisableNagle = 0x3f8,
        SbilOpSocketEnableBcast = 0x3f7,
        SbilOpSocketSetOption = 0x3f6,
        SbilOpSocketGetOption = 0x3f5,
        SbilOpSocketGetName = 0x3f4,
        SbilOpSocketSelect = 0x3f3,
        SbilOpSocketAbort = 0x3f2,
        SbilOpSocketReceive = 0x3f1,
        SbilOpSocketSend = 0x3f0,
        SbilOpSocketConnect = 0x3ef,
        SbilOpSocketRecvfrom = 0x3ee,
        SbilOpSocketSendto = 0x3ed,
        SbilOpSocketBind = 0x3ec,
        SbilOpSocketCreate = 0x3eb,
        SbilOpSocketUndefined = 0x3ea,
        SbilOpSocketSocket = 0x3e9,
        SbilOpSocketStartup = 0x3e8,
        SbilOpConnectionCheck = 0x71,
        SbilOpConnectionRecv = 0x70,
        SbilOpConnectionSend = 0x6f,
        SbilOpConnectionOpen = 110,
        SbilOpDeviceShutdown = 0x69,
        SbilOpDeviceSendMsg = 0x68,
        SbilOpDeviceEncryptMsg = 0x67,
        SbilOpDeviceWaitEvent = 0x66,
        SbilOpDeviceQueueReq = 0x65,
        SbilOpGetAsyncReqResult = 0x33,
        SbilOpGetAsyncReqData = 50,
        SbilOpGetNicInfo = 15,
        SbilOpUdpBroadcast = 14,
        SbilOpGetProperty = 13,
        SbilOpDllGetProc = 12,
        SbilOpDllLoad = 11,
        SbilOpQueryInterface = 7,
        SbilOpPostMessage = 6,
        SbilOpWaitResponse = 5,
        SbilOpCheckResponse = 4,
        SbilOpCheckState = 3,
        SbilOpCheckParam = 2,
        SbilOpCancel = 1,
        SbilOpNone = 0
    }

    /// <summary>
    /// SbilPlayerAll is -1, with every bit set, so it contains every other member, including the
    /// high-bit SbilPlayerUs mask.
    /// </summary>
    [Flags]
    public enum SBILPlayerType {
        SbilPlayerEurope = 0xf00000,
        SbilPlayerUs = -268435456,
        SbilPlayerSModem = 1,
        SbilPlayerAll = -1
    }

    /// <summary>
    /// Invalid is -1 and DevOnly is negative, so a signed check such as id &gt;= 0 excludes both of
    /// them.
    /// </summary>
    public enum SBILProductId {
        SbilProductIdDevOnly = -16777216,
        SbilProductIdProjector = 0x700,
        SbilProductIdSModem = 6,
        SbilProductId16 = 5,
        SbilProductIdTuner = 4,
        SbilProductIdAv = 3,
        SbilProductId15 = 2,
        SbilProductIdPro = 1,
        SbilProductIdClassic = 0,
        SbilProductIdInvalid = -1
    }

    public enum SBILProfileType {
        SbilProfileTypeXml = 2,
        SbilProfileTypeIni = 1,
        SbilProfileTypeNone = 0
    }
}
