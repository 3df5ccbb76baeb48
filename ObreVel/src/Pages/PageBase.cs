/*
 * Fetches a named part of the page's template, applying the template first so the parts exist;
 * returns null when no part has that name.
 */
using System.Windows.Controls;

namespace ObreVel.Pages
{
	public class PageBase : UserControl
	{
		public object GetChild(string childName)
		{
			base.ApplyTemplate();
			return base.GetTemplateChild(childName);
		}
	}
}
