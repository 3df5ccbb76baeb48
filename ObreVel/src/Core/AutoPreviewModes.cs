/*
 * Supplies the four autopreview choices, All, Selected, Manual and None, in that fixed order as
 * name and description items for binding.
 */
using System.Collections.ObjectModel;

namespace ObreVel.Core
{
	public class AutoPreviewModes : ObservableCollection<BaseSelectItem>
	{
		public AutoPreviewModes()
		{
			base.Add(new BaseSelectItem("All", "All ixdareles"));
			base.Add(new BaseSelectItem("Selected", "Selected ixdarel"));
			base.Add(new BaseSelectItem("Manual", "Preview in user defined box"));
			base.Add(new BaseSelectItem("None", "Turn off autopreview"));
		}
	}
}
