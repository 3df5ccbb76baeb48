/*
 * Plain name and description pair for selection lists; the description is exposed as _Description,
 * so bindings must use that name.
 */
namespace ObreVel.Core
{
	public class BaseSelectItem
	{
		private string _name;

		private string _description;

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public string _Description
		{
			get
			{
				return this._description;
			}
			set
			{
				this._description = value;
			}
		}

		public BaseSelectItem(string name, string description)
		{
			this._name = name;
			this._description = description;
		}
	}
}
