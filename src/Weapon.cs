/*
 * Declares weapon-related enumerations and a drop-quest struct, with no logic. Several enums add
 * alias members after Max that reuse existing values. Max therefore still counts only the primary
 * members, while the alias names compare equal to the numbers they copy.
 */
namespace Samurai
{
	namespace App
	{
		namespace Common
		{
			// 武器の技のエフェクト情報
			public enum eWeaponEffect
			{
				/// <summary>
				/// None is 0, No001 to No012 are 1 to 12, and Max is 13.
				/// </summary>
				None = 0,
				No001,
				No002,
				No003,
				No004,
				No005,
				No006,
				No007,
				No008,
				No009,
				No010,
				No011,
				No012,
				Max,

				/// <summary>
				/// The effects by what they do, No001 to No012 in order; NONE and Null are None.
				/// </summary>
				NONE = None,
				Null = None,
				/// <summary>
				/// Each alias equals a numbered member; for example CounterFire and No002 are both
				/// 2. A switch can therefore label only one of them, and ToString may return either
				/// name.
				/// </summary>
				ProcessChance = No001,
				CounterFire = No002,
				CounterSurge = No003,
				CounterSea = No004,
				CounterMountain = No005,
				CounterEarth = No006,
				AttackAfterSir = No007,
				CounterSirFire = No008,
				CounterSirSurge = No009,
				CounterSirSea = No010,
				CounterSirMountain = No011,
				CounterSirEarth = No012,
			};

			// 武器の進行度
			public enum eWeaponProgressItem
			{
				/// <summary>
				/// None is 0, No001 to No200 are 1 to 200, and Max is 201.
				/// </summary>
				None = 0,
				No001,
				No002,
				No003,
				No004,
				No005,
				No006,
				No007,
				No008,
				No009,
				No010,
				No011,
				No012,
				No013,
				No014,
				No015,
				No016,
				No017,
				No018,
				No019,
				No020,
				No021,
				No022,
				No023,
				No024,
				No025,
				No026,
				No027,
				No028,
				No029,
				No030,
				No031,
				No032,
				No033,
				No034,
				No035,
				No036,
				No037,
				No038,
				No039,
				No040,
				No041,
				No042,
				No043,
				No044,
				No045,
				No046,
				No047,
				No048,
				No049,
				No050,
				No051,
				No052,
				No053,
				No054,
				No055,
				No056,
				No057,
				No058,
				No059,
				No060,
				No061,
				No062,
				No063,
				No064,
				No065,
				No066,
				No067,
				No068,
				No069,
				No070,
				No071,
				No072,
				No073,
				No074,
				No075,
				No076,
				No077,
				No078,
				No079,
				No080,
				No081,
				No082,
				No083,
				No084,
				No085,
				No086,
				No087,
				No088,
				No089,
				No090,
				No091,
				No092,
				No093,
				No094,
				No095,
				No096,
				No097,
				No098,
				No099,
				No100,
				No101,
				No102,
				No103,
				No104,
				No105,
				No106,
				No107,
				No108,
				No109,
				No110,
				No111,
				No112,
				No113,
				No114,
				No115,
				No116,
				No117,
				No118,
				No119,
				No120,
				No121,
				No122,
				No123,
				No124,
				No125,
				No126,
				No127,
				No128,
				No129,
				No130,
				No131,
				No132,
				No133,
				No134,
				No135,
				No136,
				No137,
				No138,
				No139,
				No140,
				No141,
				No142,
				No143,
				No144,
				No145,
				No146,
				No147,
				No148,
				No149,
				No150,
				No151,
				No152,
				No153,
				No154,
				No155,
				No156,
				No157,
				No158,
				No159,
				No160,
				No161,
				No162,
				No163,
				No164,
				No165,
				No166,
				No167,
				No168,
				No169,
				No170,
				No171,
				No172,
				No173,
				No174,
				No175,
				No176,
				No177,
				No178,
				No179,
				No180,
				No181,
				No182,
				No183,
				No184,
				No185,
				No186,
				No187,
				No188,
				No189,
				No190,
				No191,
				No192,
				No193,
				No194,
				No195,
				No196,
				No197,
				No198,
				No199,
				No200,
				Max,
				/// <summary>
				/// No000 is placed after Max and equals None (0), so Max stays at 201.
				/// </summary>
				No000 = None,
			};

			// 剣の整列の仕方
			public enum eWeaponSort
			{
				/// <summary>
				/// The values run None = 0 through SortNo = 23, with Max at 24; Default, placed
				/// after Max, equals None.
				/// </summary>
				None = 0,
				Rare,
				Level,
				Element,
				WeaponType,
				HP,
				Atk,
				Def,
				MAtk,
				MDef,
				Agi,
				Luck,
				Faith,
				Care,
				AtkCrt,
				DefCrt,
				MAtkCrt,
				MDefCrt,
				Favorite,
				Serial,
				Material,
				CanDrill,
				Time,
				SortNo,
				Max,
				Default = None,
			}

			// 武器種類
			public enum eWeaponType
			{
				/// <summary>
				/// The types are numbered explicitly from 0 to 11, so Max is 12.
				/// </summary>
				None	 = 0,
				Sword    = 1,
				Axe      = 2,
				Spear    = 3,
				Bow      = 4,
				Gun      = 5,
				Staff    = 6,
				Material = 7,
				Kunoichi1   = 8,
				Kunoichi2   = 9,
				Kunoichi3   = 10,
				Kunoichi4   = 11,
				Max,

				/// <summary>
				/// Non and eNone are None. A weapon icon is shown for the six weapons after Shield up to
				/// Grade3.
				/// </summary>
				Non = None,
				eNone = None,
				/// <summary>
				/// Shield equals None (0) and Grade3 equals Staff (6), so a None-typed weapon also
				/// compares equal to Shield, and a Staff compares equal to Grade3.
				/// </summary>
				Shield = None,
				Grade3 = Staff,
			};

			// 戦利品ドロップクエスト情報
			public struct sItemDropQuest
			{
				/// <summary>
				/// A default sItemDropQuest has ID 0 and Difficulty equal to the zero value of
				/// eQuestDifficulty.
				/// </summary>
				public int                 ID;
				public eQuestDifficulty    Difficulty;
			};
		}
	}
}
