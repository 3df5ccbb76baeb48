/*
 * Names of template parts that code looks up; each must equal the x:Name in the XAML exactly. Some
 * values differ from their constant names, such as PART_VideoImage and the PATH_ menu items, so
 * use the value. DragUserControl's default drag list holds two of these names.
 */
namespace ObreVel
{
	internal class XamlPartNames
	{
		public const string PART_PagePlayVideo = "PART_PagePlayVideo";

		public const string PART_PagePlayVideo_VideoImage = "PART_VideoImage";

		public const string PART_PagePlaybackControl = "PART_PagePlaybackControl";

		public const string PART_PageFavoriteDirectory = "PART_PageFavoriteDirectory";

		public const string PART_PageRemoteControl = "PART_PageRemoteControl";

		public const string PART_ScreenVideo = "PART_ScreenVideo";

		public const string PART_ScreenVideo_MenuPlayerSettings = "PART_menuPlayerSettings";

		public const string PART_ScreenVideo_MenuItemInputs = "PATH_MenuItemInputs";

		public const string PART_ScreenVideo_MenuItemInputAntenna = "PATH_MenuItemInputAntenna";

		public const string PART_ScreenVideo_MenuItemInputComponent = "PATH_MenuItemInputComponent";

		public const string PART_ScreenVideo_MenuItemInputComposite = "PATH_MenuItemInputComposite";

		public const string PART_ScreenVideo_MenuItemInputSVideo = "PATH_MenuItemInputSVideo";

		public const string PART_ScreenIxdarelDirectory = "PART_ScreenIxdarelDirectory";

		public const string PART_PageEncodingOptions = "PART_PageEncodingOptions";
	}
}
