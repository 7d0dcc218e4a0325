/*
 * Builds a skill icon's resource path with icons grouped into folders by hundreds; icon 1234 maps
 * to skill_icon_1200/skill_icon_1234.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cCommonUISkillIcon : aCommonUI2DIcon
	{
		public cCommonUISkillIcon()
		{
		}
		
		public override string getIconPath(int icon)
		{
			return string.Format("Actor2D/SkillIcon/skill_icon_{0:000}/skill_icon_{1:000}", (icon / 100) * 100, icon);
		}
	}
}
