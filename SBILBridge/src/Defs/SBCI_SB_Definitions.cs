/*
 * Declares int-backed enumerations that name numeric codes: a large set of property and statistic
 * identifiers grouped into numeric bands, a set of status codes also in bands, and small sets of
 * modes, states, resolutions, proxy kinds, callback ids and bit flags. No type here holds state or
 * logic; values are only compared, cast to and from int, or combined where [Flags] applies.
 * Because each enum is backed by int, any int casts in without error, so a cast value may match no
 * member listed here.
 */
using System;

namespace SBILBridge.Defs
{
    /// <summary>
    /// Members are numbered in bands with gaps: 0 to 4, 10 to 12, 20 to 30, 40 to 51, and 1000
    /// upward. A code inside a gap, such as 15, casts to this type but Enum.IsDefined reports false
    /// for it. The default value 0 is SbilCtxNone.
    /// </summary>
    public enum SBILStatusCode : int
    {
        SbilCtxNone = 0,
        SbilCtxConnect = 1,
        SbilCtxProxyGetSettings = 2,
        SbilCtxProxyRunScript = 3,
        SbilCtxProxyWpad = 4,
        SbilCtxResolveHost = 10,
        SbilCtxConnectHost = 11,
        SbilCtxHttpGet = 12,
        SbilCtxSbOpen = 20,
        SbilCtxSbClose = 21,
        SbilCtxSbGetConfig = 22,
        SbilCtxSbSetConfig = 23,
        SbilCtxSbLoadInputConfig = 24,
        SbilCtxSbSaveInputConfig = 25,
        SbilCtxSbFwUpgrade = 26,
        SbilCtxSbSendRecvMsg = 27,
        SbilCtxSbStreamStart = 28,
        SbilCtxSbStreamStop = 29,
        SbilCtxSbChangeInput = 30,
        SbilCtxSbLanDiscover = 40,
        SbilCtxSbSrsResolve = 41,
        SbilCtxSbStreamFlush = 42,
        SbilCtxSbStreamRestart = 43,
        SbilCtxSbStreamSetEncode = 44,
        SbilCtxSbInputChannelScan = 45,
        SbilCtxSbRenderStart = 46,
        SbilCtxSbSeek = 47,
        SbilCtxSbClipper = 48,
        SbilCtxSbSetConfigResult = 49,
        SbilCtxSbInputIrUpdate = 50,
        SbilCtxSbWanEnable = 51,
        /// <summary>
        /// The later members 1135, 1137 and 1179 all sit above this value, so a range test of code
        /// &gt;= 1000 takes in each of them along with the base itself.
        /// </summary>
        SbilCtxFwMsgBase = 1000,
        SbilCtxFwMsgInputSendkeys = 1135,
        SbilCtxFwMsgInputChannelChange = 1137,
        SbilCtxFwMsgInputChannelFinetune = 1179,
    }

    /// <summary>
    /// No member is 0, so default(SBILProperty), as held by an unassigned field of this type, is an
    /// unnamed value that differs from SbilPropUndefined at -1. Members are grouped by name prefix
    /// into bands of hundreds or thousands, from 10 up to 10000.
    /// </summary>
    public enum SBILProperty : int
    {
        SbilPropUndefined = -1,
        SbilPropModified = 10,
        SbilPropNeedSave = 11,
        SbilPropObjectId = 20,
        SbilPropFinderId = 21,
        SbilPropFinderAddress = 100,
        SbilPropFinderPortHttp = 101,
        SbilPropTimeoutSrsQuery = 102,
        SbilPropTimeoutLanDiscovery = 103,
        SbilPropPlayerType = 104,
        SbilPropSrsInfoRegister = 110,
        SbilPropSrsInfoLastUpdate = 111,
        SbilPropSrsInfoNumUpdates = 112,
        SbilPropSrsInfoPing = 113,
        SbilPropSrsInfoPingPeriod = 114,
        SbilPropSrsInfoNextPing = 115,
        SbilPropDiscoveryState = 120,
        SbilPropDiscoveryTime = 121,
        SbilPropDiscoveryInterface = 122,
        SbilPropDiscoveryProductId = 123,
        SbilPropDeviceAddress = 203,
        SbilPropDevicePort = 204,
        SbilPropDeviceName = 205,
        SbilPropDeviceConnectAddr = 207,
        SbilPropDeviceConnectPort = 208,
        SbilPropDeviceConnectById = 209,
        SbilPropDeviceLocateMethod = 210,
        SbilPropDeviceLastAddr = 211,
        SbilPropDeviceLastPort = 212,
        SbilPropDeviceUserName = 213,
        SbilPropDeviceUserPwd = 214,
        SbilPropDeviceIsLocal = 215,
        SbilPropDevicePingPeriod = 220,
        SbilPropDeviceDiscovery = 221,
        SbilPropDeviceSessionId = 222,
        SbilPropDeviceSessionFlags = 223,
        SbilPropDeviceStatus = 224,
        SbilPropDeviceConnStatus = 225,
        SbilPropDeviceConnQuality = 226,
        SbilPropDeviceNumInputs = 227,
        SbilPropDeviceCurrentInput = 228,
        /// <summary>
        /// No member lies strictly between 250 and 259, so this pair only marks the ends of a span.
        /// Read as inclusive, the span covers ten values, and 253, for example, casts here but is
        /// not defined.
        /// </summary>
        SbilPropDeviceInputBase = 250,
        SbilPropDeviceInputLast = 259,
        /// <summary>
        /// As with the input pair above, nothing is named between 260 and 264. Read as inclusive,
        /// the span holds five values.
        /// </summary>
        SbilPropDeviceAccountBase = 260,
        SbilPropDeviceAccountLast = 264,
        SbilPropSbcfgFinderId = 300,
        SbilPropSbcfgMac = 301,
        SbilPropSbcfgProductId = 302,
        SbilPropSbcfgFwVer = 303,
        SbilPropSbcfgHwVer = 304,
        SbilPropSbcfgIrVer = 305,
        SbilPropSbcfgFwDate = 306,
        SbilPropSbcfgDeviceName = 307,
        SbilPropSbcfgLanIpType = 308,
        SbilPropSbcfgLanAddr = 309,
        SbilPropSbcfgLanMask = 310,
        SbilPropSbcfgLanGateway = 311,
        SbilPropSbcfgLanPort = 312,
        SbilPropSbcfgLanFailed = 313,
        SbilPropSbcfgRouterIp = 314,
        SbilPropSbcfgRouterPort = 315,
        SbilPropSbcfgRouterUrl = 316,
        SbilPropSbcfgWanConfig = 317,
        SbilPropSbcfgWanAccess = 318,
        SbilPropSbcfgSrsPort = 320,
        SbilPropSbcfgSrsAddress = 321,
        SbilPropSbcfgSrsRegBox = 322,
        SbilPropSbcfgSrsRegPeriod = 323,
        SbilPropSbcfgSrsPingBack = 324,
        SbilPropSbcfgSrsPingPeriod = 325,
        SbilPropSbcfgDevCapsDvbt = 330,
        SbilPropSbcfgDevCapsLan = 331,
        SbilPropSbcfgDevCapsWan = 332,
        SbilPropDevCapsTimebomb = 333,
        SbilPropSbcfgDevCapsCns = 334,
        SbilPropDevCompatibleMask = 335,
        SbilPropSbaccountName = 350,
        SbilPropSbaccountDesc = 351,
        SbilPropSbaccountPassword = 352,
        SbilPropInputDevice = 400,
        SbilPropInputType = 401,
        SbilPropInputIsCurrent = 402,
        SbilPropInputVideostd = 403,
        SbilPropInputCountry = 404,
        SbilPropInputCurChannel = 405,
        SbilPropInputIrChDigits = 406,
        SbilPropInputIrChEnter = 407,
        SbilPropInputIrKeyDelay = 408,
        SbilPropInputIrKeyCount = 409,
        SbilPropInputIrKeyCodes = 410,
        SbilPropInputNumChannels = 411,
        SbilPropInputDevType = 420,
        SbilPropInputDevBrand = 421,
        SbilPropInputDevIrcode = 422,
        SbilPropInputDevFlags = 423,
        SbilPropInputDevId = 424,
        SbilPropInputBrightness = 430,
        SbilPropInputContrast = 431,
        SbilPropInputSaturation = 432,
        SbilPropInputHue = 433,
        SbilPropInputVolumeLeft = 434,
        SbilPropInputVolumeRight = 435,
        SbilPropInputZipcode = 436,
        SbilPropInputModel = 437,
        SbilPropInputLineupId = 438,
        SbilPropInputLastCh = 439,
        SbilPropProxySettings = 500,
        SbilPropProxyUseIe = 501,
        SbilPropProxyAutoDetect = 502,
        SbilPropProxyUseScript = 503,
        SbilPropProxyScript = 504,
        SbilPropProxyType = 505,
        SbilPropProxyAddress = 506,
        SbilPropProxyPort = 507,
        SbilPropProxyUserid = 508,
        SbilPropProxyPassword = 509,
        SbilPropProxyTestUrl = 510,
        /// <summary>
        /// The firmware members are declared out of numeric order: 600, then 607 down to 601, then
        /// 608. Only the assigned numbers matter. Enum.GetValues returns them sorted by unsigned
        /// value rather than in this order, which also puts SbilPropUndefined (-1) last.
        /// </summary>
        SbilPropFirmwareDataSize = 600,
        SbilPropFirmwareData = 607,
        SbilPropFirmwareDate = 606,
        SbilPropFirmwareFlags = 605,
        SbilPropFirmwareType = 604,
        SbilPropFirmwareVerBuild = 603,
        SbilPropFirmwareVerMinor = 602,
        SbilPropFirmwareVerMajor = 601,
        SbilPropFirmwareProductId = 608,
        SbilPropCapsFlags = 900,
        /// <summary>
        /// Each min and max pair steps by five, as with 910 and 915, so values such as 911 to 914
        /// have no member.
        /// </summary>
        SbilPropCapsVideoBrMin = 910,
        SbilPropCapsVideoBrMax = 915,
        SbilPropCapsVideoFpsMin = 920,
        SbilPropCapsVideoFpsMax = 925,
        SbilPropCapsAudioBrMin = 930,
        SbilPropCapsAudioBrMax = 935,
        SbilPropEventId = 1000,
        SbilPropEventError = 1001,
        SbilPropEventCloseReason = 1002,
        SbilPropEventCurChannel = 1003,
        SbilPropEventTotalChannels = 1004,
        SbilPropEventAddrSource = 1005,
        SbilPropEventInputIndex = 1006,
        /// <summary>
        /// These four values, 2081 to 2084, are declared ahead of the 2000 block but fall
        /// numerically between 2002 and 2503. A check by band must therefore use the numbers, not
        /// the members' place in the list.
        /// </summary>
        SbilSmsbPropFileCount = 2081,
        SbilSmsbPropDuration = 2082,
        SbilSmsbPropTempDirectory = 2083,
        SbilSmsbPropBufferDuration = 2084,
        SbilPropStreamState = 2000,
        SbilPropStreamControlMode = 2001,
        SbilPropStreamStrIdeal = 2002,
        SbilPropRenderMute = 2503,
        SbilPropRenderVolume = 2504,
        SbilPropRenderPrecharge = 2505,
        SbilPropRenderRc = 2506,
        SbilPropRenderRcAuto = 2507,
        SbilPropRenderRcRate = 2508,
        SbilPropRenderRcRange = 2509,
        SbilPropRenderFaststart = 2510,
        SbilPropRenderVrIdeal = 2511,
        SbilPropRenderVrInuse = 2512,
        SbilPropRenderSmoothing = 2514,
        SbilPropRenderLines = 2515,
        SbilPropRenderAspectRatio = 2516,
        SbilPropRenderMacrovision = 2517,
        SbilPropRenderStrInuse = 2519,
        SbilPropRenderLive = 2520,
        SbilPropRenderCropLeft = 2521,
        SbilPropRenderCropRight = 2522,
        SbilPropRenderCropTop = 2523,
        SbilPropRenderCropBottom = 2524,
        SbilPropKfVideoLock = 2530,
        SbilPropKfAspect = 2531,
        SbilPropKfMacrovision = 2532,
        SbilPropKfChannelNum = 2533,
        SbilPropKfVideoPresent = 2534,
        SbilPropRenderGraphState = 2562,
        SbilPropRenderClosedCaption = 2563,
        SbilPropRenderClipPath = 2564,
        SbilPropSrsWowMode = 2565,
        SbilPropSrsWowSpeakerSize = 2566,
        SbilStatStreamPacketRx = 2600,
        SbilStatStreamBitrate = 2601,
        SbilStatStreamPresentation = 2602,
        SbilStatVideoStreamFps = 2603,
        SbilStatVideoRenderFps = 2604,
        SbilStatVideoFramesDropped = 2605,
        SbilStatVideoBitrate = 2606,
        SbilStatVideoKeyframeInt = 2607,
        SbilStatVideoWidth = 2608,
        SbilStatVideoHeight = 2609,
        SbilStatRenderPrecharged = 2610,
        SbilStatRenderChargeLevel = 2611,
        SbilStatStreamBufferUsed = 2612,
        SbilStatStreamBufferSize = 2613,
        SbilStatRenderPlayspeed = 2614,
        SbilStatAudioBitrate = 2620,
        /// <summary>
        /// 2626 is listed before 2622 and 2623, and 2621, 2624 and 2625 have no member.
        /// </summary>
        SbilStatAudioSamplingRate = 2626,
        SbilStatAudioChannels = 2622,
        SbilStatAudioBits = 2623,
        SbilStatXdsProgramId = 2630,
        SbilStatXdsLengthInShow = 2631,
        SbilStatXdsProgramName = 2632,
        SbilStatXdsProgramType = 2633,
        SbilStatXdsRating = 2634,
        SbilStatXdsNetwork = 2635,
        SbilStatXdsCall = 2636,
        SbilStatXdsTsid = 2637,
        SbilStatXdsTime = 2638,
        SbilStatXdsTimezone = 2639,
        SbilStatXdsDescription = 2640,
        SbilStatXdsAudioServices = 2641,
        SbilStatXdsCaptionServices = 2642,
        /// <summary>
        /// 3000 both names a member and begins the encode band that continues from 3001 to 3013
        /// without gaps.
        /// </summary>
        SbilPropEncodeBase = 3000,
        SbilPropEncodeFixed = 3001,
        SbilPropEncodeProfile = 3002,
        SbilPropEncodeFrameRate = 3003,
        SbilPropEncodeIFrameInt = 3004,
        SbilPropEncodeResolution = 3005,
        SbilPropEncodeAudioOnly = 3006,
        SbilPropEncodeAudioType = 3007,
        SbilPropEncodeVideoBitrate = 3008,
        SbilPropEncodeAudioBitrate = 3009,
        SbilPropEncodeSmoothness = 3010,
        SbilPropEncodePrefilter = 3011,
        SbilPropEncodeHiresLan = 3012,
        SbilPropEncodeHiresWan = 3013,
        /// <summary>
        /// The param band runs 5000 to 5010 without gaps, then jumps to 5200 and 5201.
        /// </summary>
        SbilParamType = 5000,
        SbilParamId = 5001,
        SbilParamCode = 5002,
        SbilParamResponse = 5003,
        SbilParamAddress = 5004,
        SbilParamIp = 5005,
        SbilParamPort = 5006,
        SbilParamDescription = 5007,
        SbilParamTotal = 5008,
        SbilParamCurrent = 5009,
        SbilParamOffset = 5010,
        SbilParamProxy = 5200,
        SbilParamConnection = 5201,
        /// <summary>
        /// This is the highest value in the enum, far above the 5201 that precedes it.
        /// </summary>
        SbilPropDevDescription = 10000
    }

    /// <summary>
    /// Small is 0, Medium 1 and Large 2, declared from high to low. 0 is the default value.
    /// </summary>
    public enum SBILSrsWowSpeaker : int
    {
        SbilSrsWowSpeakerLarge = 2,
        SbilSrsWowSpeakerMedium = 1,
        SbilSrsWowSpeakerSmall = 0
    }

    /// <summary>
    /// None is 0 and is the default. Music is 1 and Tv is 2.
    /// </summary>
    public enum SBILSrsWowType : int
    {
        SbilSrsWowTv = 2,
        SbilSrsWowMusic = 1,
        SbilSrsWowNone = 0
    }

    /// <summary>
    /// All members are zero or negative: Off 0, On -1, Auto -2. Off is therefore the default, and
    /// any positive value has no name here.
    /// </summary>
    public enum SBILStreamControlMode : int
    {
        SbilStreamCtrlModeAuto = -2,
        SbilStreamCtrlModeOn = -1,
        SbilStreamCtrlModeOff = 0
    }

    /// <summary>
    /// Declared from 4 down to 0. The default 0 is SbilStreamStateIdle, and an int outside 0 to 4
    /// matches no member.
    /// </summary>
    public enum SBILStreamState : int
    {
        SbilStreamStateRestarting = 4,
        SbilStreamStateStopping = 3,
        SbilStreamStateStarted = 2,
        SbilStreamStateStarting = 1,
        SbilStreamStateIdle = 0
    }

    /// <summary>
    /// Values run 0 to 3 without gaps, and 0, SbilVideoRendererLegacy, is the default.
    /// </summary>
    public enum SBILVideoRenderer : int
    {
        SbilVideoRendererApplication = 3,
        SbilVideoRendererVRM9 = 2,
        SbilVideoRendererVRM7 = 1,
        SbilVideoRendererLegacy = 0,
    }

    /// <summary>
    /// Codes do not grow with size: 1 names 320x240 while 2 names 160x120, and 5 names 640x480, so
    /// comparing codes does not compare resolutions. 0 disables video and is the default.
    /// </summary>
    public enum SBILVideoResolution : int
    {
        SbilVideoDisable = 0,
        SbilVideo320x240 = 1,
        SbilVideo160x120 = 2,
        SbilVideo352x240 = 3,
        SbilVideo176x120 = 4,
        SbilVideo640x480 = 5,
        SbilVideo640x240 = 6,
        SbilVideo320x480 = 7,
        SbilVideo128x096 = 8,
        SbilVideo224x176 = 9,
        SbilVideo448x240 = 10,
        SbilVideo256x192 = 11,
    }

    /// <summary>
    /// SbilProxyDirect is 0 and therefore the default. The other four members run 1 to 4 without
    /// gaps.
    /// </summary>
    public enum SBILProxyType : int
    {
        SbilProxyDirect = 0,
        SbilProxyHttps = 1,
        SbilProxySocks = 2,
        SbilProxySocks4 = 3,
        SbilProxyHttp = 4,
    }

    /// <summary>
    /// Ids run 0 to 2 without gaps, and 0 is also the default.
    /// </summary>
    public enum SBILRenderCallbackId : int
    {
        SbilRenderCallbackStart = 0,
        SbilRenderCallbackError = 1,
        SbilRenderCallbackKeyframeInfoChange = 2
    }



    /// <summary>
    /// [Flags] lets values be OR-ed, but only bit 1 is named. None at 0 is the empty set and the
    /// default, and HasFlag(SbilRenderStartNone) is true for any value because x &amp; 0 equals 0.
    /// </summary>
    [Flags]
    public enum SBILRenderStartFlags : int
    {
        SbilRenderStartNone = 0,
        SbilRenderStartCcLegacy = 1,
    }

    /// <summary>
    /// The three low members are single bits 1, 4 and 8. No member is 0, so a value with no flags
    /// set prints as the number 0.
    /// </summary>
    [Flags]
    public enum SBILRenderEventFlags : int
    {
        SBILRenderEventVideoAspect = 1,
        SBILRenderEventChannelChange = 4,
        SBILRenderEventVideoPresence = 8,
        /// <summary>
        /// 0x10000002 and 536870914 (that is, 0x20000002) each carry bit 0x2 besides one high bit.
        /// A test such as (x &amp; flag) != 0 is therefore true for either when only bit 0x2 is
        /// set, while HasFlag requires every bit of the member. For x = 0x10000002,
        /// HasFlag(SBILRenderEventVideoLock) is false because x &amp; 0x20000002 is 0x2.
        /// </summary>
        SBILRenderEventMacrovision = 0x10000002,
        SBILRenderEventVideoLock = 536870914,
    }


    /// <summary>
    /// No member is 0, so the default value is unnamed. Members 1 to 4 run without gaps, and the
    /// next member jumps to 100.
    /// </summary>
    public enum SMAsyncRequestProperty : int
    {
        SmPropRequestStatus = 1,
        SmPropRequestResult = 2,
        SmPropRequestData = 3,
        SmPropRequestTime = 4,
        SbRequestPropDiscovery = 100,
    }
}
