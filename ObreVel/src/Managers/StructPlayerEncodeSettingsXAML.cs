/*
 * Holds one named encoding profile: the name pages refer to as their quality, the preset name,
 * frame rate, bitrates, resolution, frame interval and smoothness. Helpers turn a resolution into
 * text and back for storage. As a struct it is copied on assignment, and Equals compares it field
 * by field.
 */
using SlingSDK.Core;

namespace ObreVel.Managers
{
	public struct StructPlayerEncodeSettingsXAML
	{
		public string ProfileName;

		public string ProfileNameEncodeSettings;

		public int FrameRate;

		public int VideoBitrate;

		public StreamVideoResolution VideoResolution;

		public int FrameInterval;

		public int VideoSmoothness;

		public int AudioBitrate;

		/// <summary>
		/// Needs an exact, case-sensitive match on the width-x-height text; anything else,
		/// including 128x96 itself, falls through to Res128x96.
		/// </summary>
		public static StreamVideoResolution ConvertFromString(string value)
		{
			if (value == "160x120")
			{
				return StreamVideoResolution.Res160x120;
			}
			if (value == "176x120")
			{
				return StreamVideoResolution.Res176x120;
			}
			if (value == "224x176")
			{
				return StreamVideoResolution.Res224x176;
			}
			if (value == "256x192")
			{
				return StreamVideoResolution.Res256x192;
			}
			if (value == "320x240")
			{
				return StreamVideoResolution.Res320x240;
			}
			if (value == "320x480")
			{
				return StreamVideoResolution.Res320x480;
			}
			if (value == "352x240")
			{
				return StreamVideoResolution.Res352x240;
			}
			if (value == "448x240")
			{
				return StreamVideoResolution.Res448x240;
			}
			if (value == "640x240")
			{
				return StreamVideoResolution.Res640x240;
			}
			if (value == "640x480")
			{
				return StreamVideoResolution.Res640x480;
			}
			return StreamVideoResolution.Res128x96;
		}

		/// <summary>
		/// Each listed resolution gives back text that ConvertFromString accepts, so those values
		/// round-trip; unlisted values are written as 128x96.
		/// </summary>
		public static string ConvertToString(StreamVideoResolution value)
		{
			switch (value)
			{
			case StreamVideoResolution.Res128x96:
				return "128x96";
			case StreamVideoResolution.Res160x120:
				return "160x120";
			case StreamVideoResolution.Res176x120:
				return "176x120";
			case StreamVideoResolution.Res224x176:
				return "224x176";
			case StreamVideoResolution.Res256x192:
				return "256x192";
			case StreamVideoResolution.Res320x240:
				return "320x240";
			case StreamVideoResolution.Res320x480:
				return "320x480";
			case StreamVideoResolution.Res352x240:
				return "352x240";
			case StreamVideoResolution.Res448x240:
				return "448x240";
			case StreamVideoResolution.Res640x240:
				return "640x240";
			case StreamVideoResolution.Res640x480:
				return "640x480";
			default:
				return "128x96";
			}
		}
	}
}
