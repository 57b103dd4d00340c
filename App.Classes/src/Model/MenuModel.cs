/*
 * Holds a menu entry's title and optional icon, null by default; the properties read and write the
 * same public fields.
 */
using System;

namespace App.Classes.Model
{
	public class MenuModel
	{
		public String title;
		public String icon;

		public MenuModel(String title, String icon=null)
        {
			this.title = title;
			this.icon = icon;
        }

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public string Icon
		{
			get
			{
				return icon;
			}
			set
			{
				icon = value;
			}
		}
	}
}
