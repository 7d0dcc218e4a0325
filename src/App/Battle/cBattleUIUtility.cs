/*
 * Provides static constants and lookup helpers shared by the battle UI. The switch-based helpers
 * map an eElement or icon enum to a colour, sprite name or animation name. For values they do not
 * list, they fall back to a default colour, a default name or null, so callers must handle null
 * results. The numeric helpers build names by zero-padding the enum's integer value to two digits.
 * FixScreenPosition clamps a position into the visible area using the current Screen size.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cBattleUIUtility
	{
		//----------------------------------------------------------------
		//  定数
		//----------------------------------------------------------------

		public static float TimeScaleFF { get {return 2.0f; } } // Fast Foward

		public const int ChakraMax = 15;
		public const int SamuraiMax = 4;
		public const int EnemyMax = 5;
		/// <summary>
		/// There are nine character slots: four samurai plus five enemies. UI arrays that are
		/// indexed per character are sized by this value.
		/// </summary>
		public const int CharaMax = SamuraiMax + EnemyMax;
		public const int PvpSamuraiMax = 4;
		public const int CommandMax = 7;

		public const int AllAttackMax = 8;

		public const int Continue = -1;
		public const int Cancel = -999;

		public const float SamuraiStatusOffset = 110.0f;
		public const int SkillCutInEnemyMax = 5;
		public const int SkillCutInSamuraiSimpleMax = 5;


		/// <summary>
		/// Unity colours take components from 0 to 1, so values on a 0–255 scale are divided by
		/// 255. For example, Special4's green channel is 180/255 ≈ 0.706.
		/// </summary>
		public static Color CommandUIColorNormal										{ get { return Color.white; } }
		public static Color CommandUIColorSpecial4										{ get { return new Color(0.0f, 180.0f/255.0f, 1.0f); } }
		public static Color CommandUIColorSpecial5										{ get { return new Color(1.0f, 230.0f/255.0f, 0.0f); } }

		public static Color GetElementColorBackground(eElement elm)
		{
			switch( elm )
			{
			case eElement.Fire:															return new Color(224.0f/255.0f,  31.0f/255.0f,  31.0f/255.0f);
			case eElement.Water:														return new Color( 74.0f/255.0f, 188.0f/255.0f, 255.0f/255.0f);
			case eElement.Thunder:														return new Color(255.0f/255.0f, 230.0f/255.0f,  24.0f/255.0f);
			case eElement.Wind:															return new Color(184.0f/255.0f, 242.0f/255.0f,  60.0f/255.0f);
			case eElement.Light:														return new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
			case eElement.Dark:															return new Color(160.0f/255.0f,  80.0f/255.0f, 212.0f/255.0f);
			default:																	return new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
			}
		}
		/// <summary>
		/// Returns a darker tint per element than GetElementColorBackground does. An unlisted
		/// element falls back to white, the same as in that method.
		/// </summary>
		public static Color GetElementColorSilhouette(eElement elm)
		{
			switch( elm )
			{
			case eElement.Fire:															return new Color( 56.0f/255.0f,  24.0f/255.0f,  24.0f/255.0f);
			case eElement.Water:														return new Color( 24.0f/255.0f,  48.0f/255.0f,  56.0f/255.0f);
			case eElement.Thunder:														return new Color( 48.0f/255.0f,  46.0f/255.0f,   8.0f/255.0f);
			case eElement.Wind:															return new Color( 46.0f/255.0f,  60.0f/255.0f,  16.0f/255.0f);
			case eElement.Light:														return new Color( 28.0f/255.0f,  28.0f/255.0f,   0.0f/255.0f);
			case eElement.Dark:															return new Color( 64.0f/255.0f,  48.0f/255.0f,  72.0f/255.0f);
			default:																	return new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
			}
		}

		/// <summary>
		/// Returns null for any element not listed, including Almighty. GetChakraAnimation2, by
		/// contrast, has an Almighty entry and falls back to "c_unknown".
		/// </summary>
		public static string GetChakraAnimation(eElement elm)
		{
			switch( elm )
			{
			case eElement.Fire:															return "c_fire";
			case eElement.Water:														return "c_water";
			case eElement.Wind:															return "c_wind";
			case eElement.Thunder:														return "c_earth";
			case eElement.Light:														return "c_light";
			case eElement.Dark:															return "c_dark";
			default:																	return null;
			}
		}
		public static string GetChakraAnimation2(eElement elm)
		{
			switch( elm )
			{
			case eElement.Fire:															return "ck_fire001";
			case eElement.Water:														return "ck_water001";
			case eElement.Wind:															return "ck_wind001";
			case eElement.Thunder:														return "ck_thunder001";
			case eElement.Light:														return "ck_light001";
			case eElement.Dark:															return "ck_dark001";
			case eElement.Almighty:														return "ck_universal001";
			default:																	return "c_unknown";
			}
		}

		public static string GetCommandBase(eElement elm)
		{
			switch( elm )
			{
			case eElement.Fire:															return "ComBase1";
			case eElement.Water:														return "ComBase2";
			case eElement.Wind:															return "ComBase3";
			case eElement.Thunder:														return "ComBase4";
			case eElement.Light:														return "ComBase5";
			case eElement.Dark:															return "ComBase6";
			default:																	return "ComBase0";
			}
		}

		/// <summary>
		/// None yields null. Other values are zero-padded to two digits, so value 3 gives
		/// "StatusIcon03" and 12 gives "StatusIcon12". Values of 100 or more produce three digits.
		/// </summary>
		public static string GetStatusIcon(eBattleStatusIcon icon)
		{
			int n = (int)icon;

			if( n == (int)eBattleStatusIcon.None ){										return null;}
			else if( n < 10 ){															return "StatusIcon0" + n;}
			else {																		return "StatusIcon" + n;}
		}
		/// <summary>
		/// Uses the same numbering as GetStatusIcon with the "st_icon" prefix, so value 7 gives
		/// "st_icon07".
		/// </summary>
		public static string GetStatusIcon2(eBattleStatusIcon icon)
		{
			int n = (int)icon;

			if( n == (int)eBattleStatusIcon.None ){										return null;}
			else if( n < 10 ){															return "st_icon0" + n;}
			else {																		return "st_icon" + n;}
		}

		/// <summary>
		/// Follows the same padding rule for command icons: value 5 gives "Com05" and None gives
		/// null.
		/// </summary>
		public static string GetCommandIcon(eCommandActionIcon icon)
		{
			int n = (int)icon;

			if( n == (int)eCommandActionIcon.None ){									return null;}
			else if( n < 10 ){															return "Com0" + n;}
			else {																		return "Com" + n;}
		}

		/// <summary>
		/// Only the eight kinds from Physical to Typical have samurai buttons. Every other value,
		/// listed or not, returns null.
		/// </summary>
		public static string GetCommandButton(eCommandActionIcon icon)
		{
			switch( icon )
			{
			case eCommandActionIcon.None:												return null;
			case eCommandActionIcon.Physical:											return "co_samu_c01";
			case eCommandActionIcon.Physical2:											return "co_samu_c09";
			case eCommandActionIcon.Magic:												return "co_samu_c02";
			case eCommandActionIcon.Heal:												return "co_samu_c03";
			case eCommandActionIcon.Positive:											return "co_samu_c04";
			case eCommandActionIcon.Negative:											return "co_samu_c05";
			case eCommandActionIcon.Special:											return "co_samu_c06";
			case eCommandActionIcon.Typical:											return "co_samu_c07";
			case eCommandActionIcon.Chakra:												return null;
			case eCommandActionIcon.Guard:												return null;
			case eCommandActionIcon.Leave:												return null;
			case eCommandActionIcon.Item:												return null;
			default:																	return null;
			}
		}

		/// <summary>
		/// The kunoichi set covers five kinds: Heal, Positive, Negative, Special and Chakra.
		/// Physical2 and every other value return null.
		/// </summary>
		public static string GetKunoichiCommandButton(eCommandActionIcon icon)
		{
			switch( icon )
			{
			case eCommandActionIcon.None:												return null;
			case eCommandActionIcon.Physical:											return null;
			case eCommandActionIcon.Magic:												return null;
			case eCommandActionIcon.Heal:												return "co_kuno_c01";
			case eCommandActionIcon.Positive:											return "co_kuno_c02";
			case eCommandActionIcon.Negative:											return "co_kuno_c03";
			case eCommandActionIcon.Special:											return "co_kuno_c04";
			case eCommandActionIcon.Typical:											return null;
			case eCommandActionIcon.Chakra:												return "co_kuno_c05l";
			case eCommandActionIcon.Guard:												return null;
			case eCommandActionIcon.Leave:												return null;
			case eCommandActionIcon.Item:												return null;
			default:																	return null;
			}
		}


		/// <summary>
		/// These give the size of the rectangle that FixScreenPosition keeps on screen, in the same
		/// units as its 1136-wide screen.
		/// </summary>
		private const int TARGET_ICON_RECT_WIDTH = 200;
		private const int TARGET_ICON_RECT_HEIGHT = 560;

		/// <summary>
		/// Treats pos as relative to the screen centre. The screen is taken as 1136 units wide, and
		/// its height follows the aspect ratio, computed in float because ww is multiplied first.
		/// Each axis is clamped so that a 200×560 rectangle centred on pos stays inside the screen.
		/// For example, on a 1920×1080 screen hh is 639, so x is limited to ±468 and y to ±39.5.
		/// </summary>
		public static Vector3 FixScreenPosition(Vector3 pos)
		{
			const float ww = 1136.0f;		// ワールド座標の画面幅
			float hh = ww * Screen.height / Screen.width;	// ワールド座標の画面高さ

			float xx = (ww - TARGET_ICON_RECT_WIDTH) * 0.5f;
			float yy = (hh - TARGET_ICON_RECT_HEIGHT) * 0.5f;

			if( pos.x < -xx ){ pos.x = -xx;}
			if( pos.x > xx ){ pos.x = xx;}

			if( pos.y < -yy ){ pos.y = -yy;}
			if( pos.y > yy ){ pos.y = yy;}

			return pos;
		}
	}
}
