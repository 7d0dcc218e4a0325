/*
 * Builds a command icon resource path by grouping icon numbers into folders of 100, so icon 1234
 * resolves to command_icon_1200/command_icon_1234.
 */
using Samurai.UI;
using Samurai.Network;
using UnityEngine;


namespace Samurai.App.Common
{
	/// <summary>
	/// コマンドアイコン
	/// </summary>
	public class cCommonUIHexIcon : aCommonUI2DIcon
	{
		public cCommonUIHexIcon()
		{
		}

        public override string getIconPath(int icon)
        {
		    return string.Format("Actor2D/CommandIcon/command_icon_{0:000}/command_icon_{1:000}",
				icon / 100 * 100, icon);
        }
	}
}
