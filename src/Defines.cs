/*
 * Declares enumerations, small value structs, a callback delegate and two interfaces for the field
 * map, with no logic. The enums cover movement, direction, battle result, map symbols, effects,
 * model ids and shaders. Several enums end with aliases placed after Max, so the alias names reuse
 * existing numbers without changing the Max count.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Samurai
{
	namespace App
	{
		namespace Field
		{
			// 移動
			public enum eMove : int
			{
				/// <summary>
				/// The values are explicit from 0 to 8; Stop is 0 and the default.
				/// </summary>
				Stop = 0,
				Forward = 1,	// 足並みそろえて前進
				TurnLeft = 2,	// ターンして左向き
				Back = 3,		// 足並みそろえて後退
				TurnRight = 4,	// ターンして右向き
				StepLeft = 5,	// 足並みをそろえて左移動
				StepRight = 6,	// 足並みをそろえて右移動
				Slip = 7,		// 氷の上を滑る
				Wait = 8,
			}

			// 方向
			public enum eDir
			{
				/// <summary>
				/// The four directions are 0 to 3 in the order Forward, Left, Back, Right. None is
				/// -1, outside that range, so it is not a valid index into a four-element table.
				/// Note that default(eDir) is Forward, not None.
				/// </summary>
				Forward = 0,
				Left = 1,
				Back = 2,
				Right = 3,
				None = -1
			}

			// 戦闘の結果
			public enum eBattleResult
			{
				/// <summary>
				/// None is 0, so an unset result is neither Win nor Lose.
				/// </summary>
				None = 0,
				Win = 1,
				Lose = 2,
				Draw = 3,
				Escape = 4,
			}
			
			// シンボル
			public enum eFieldSymbol : int
			{
				/// <summary>
				/// The primary members run None = 0 to Portal = 13, for example Enemy is 8 and Boss
				/// is 9.
				/// </summary>
				None		= 0,
				ChakraS,
				ChakraL,
				TreasureS,
				TreasureL,
				Money,
				PowerSpotS,
				PowerSpotL,
				Enemy,
				Boss,
				Goal,
				Up,
				Down,
				Portal,

				/// <summary>
				/// These aliases equal Enemy (8), Boss (9), TreasureS (3) and TreasureL (4), so a
				/// switch cannot have case labels for both a name and its alias.
				/// </summary>
				EnemyParty = Enemy,
				BossParty = Boss,
				ChestNormal = TreasureS,
				ChestRare = TreasureL,
			}
			
			// フィールドエフェクト
			public enum eFieldEffect : int
			{
				/// <summary>
				/// ChakraGet1 is 0 and Max is 6, the number of effects before it.
				/// </summary>
				ChakraGet1 = 0,
				ChakraGet2,
				PowerSpot1,
				Treasure1,
				Money1,
				Warp1,
				Max,
			}

			// フィールドの敵の強力さを表すランク
			public enum eFieldEnemyPower
			{
				/// <summary>
				/// A is 0 through E at 4.
				/// </summary>
				A,
				B,
				C,
				D,
				E,
			}

			// フィールドモデル
			public enum eFieldModel : int
			{
				/// <summary>
				/// The values count up from None = 0, for example Floor01 = 5, Goal = 29,
				/// Obstacle01 = 63 and Shadow = 117, so Max is 118.
				/// </summary>
				None = 0,
				Background1,
				Background2,
				Background3,
				Background4,
				Floor01,
				Floor02,
				Floor03,
				Floor04,
				Floor05,
				Floor06,
				Floor07,
				Floor08,
				Floor09,
				Floor10,
				Floor11,
				Floor12,
				Floor13,
				Floor14,
				Floor15,
				Floor16,
				Decoration1,
				Decoration2,
				Decoration3,
				Decoration4,
				Decoration5,
				Decoration6,
				Decoration7,
				Decoration8,
				Goal,
				Chakra1,
				Chakra2,
				Chakra3,
				Power1,
				Power2,
				Power3,
				ItemChest1,
				ItemChest2,
				LockedChest,
				UniqueChest,
				MoneyChest1,
				Warp,
				GateSwitch,
				Gate,
				LockedGate,
				BarrierSwitch,
				Barrier,
				UpStair,
				DownStair,
				Portal,
				TrapA1,
				TrapA2,
				TrapA3,
				TrapB1,
				TrapB2,
				TrapB3,
				TrapB4,
				TrapB5,
				TrapC1,
				TrapC2,
				TrapD1,
				TrapD2,
				EventTarget,
				Obstacle01,
				Obstacle02,
				Obstacle03,
				Obstacle04,
				Obstacle05,
				Obstacle06,
				Obstacle07,
				Obstacle08,
				Obstacle09,
				Obstacle10,
				Obstacle11,
				Obstacle12,
				Obstacle13,
				Obstacle14,
				Obstacle15,
				Obstacle16,
				Obstacle17,
				Obstacle18,
				Obstacle19,
				Obstacle20,
				Obstacle21,
				Obstacle22,
				Obstacle23,
				Obstacle24,
				Obstacle25,
				Obstacle26,
				Obstacle27,
				Obstacle28,
				Obstacle29,
				Obstacle30,
				Obstacle31,
				Obstacle32,
				Obstacle33,
				Obstacle34,
				Obstacle35,
				Obstacle36,
				Obstacle37,
				Obstacle38,
				Obstacle39,
				Obstacle40,
				CharaModel,
				CharaModel2,
				CharaModel3,
				CharaModel4,
				CharaModel5,
				CharaModel6,
				CharaModel7,
				CharaModel8,
				CharaModel9,
				CharaModel10,
				EnemyModel1,
				EnemyModel2,
				EnemyWeapon1,
				EnemyWeapon2,
				Shadow,
				Max,

				/// <summary>
				/// Empty is placed after Max and equals None (0), so it leaves Max unchanged.
				/// </summary>
				Empty = None,
			};
			
			// シェーダーリスト
			public enum eShader : int
			{
				/// <summary>
				/// AddTransparent is 0 and therefore the default, and Max is 11. None comes after
				/// Max as 12, so a loop from 0 up to Max never reaches None.
				/// </summary>
				AddTransparent = 0,
				Opaque,
				OpaqueLightmap,
				Punch,
				PunchLightmap,
				Transparent,
				TransparentLightmap,
				OpaqueAdd,
				TransparentAdd,
				OpaqueTranslucent,
				TransparentTranslucent,
				Max,
				None,
			}
			
			// フィールドの床情報リスト
			public struct sFloorChip
			{
				/// <summary>
				/// A default sFloorChip has a null sprite and an all-zero Quaternion, which is not
				/// Quaternion.identity.
				/// </summary>
				public string sprite;
				public Quaternion rotate;
			}

			public struct sFloorData
			{
				/// <summary>
				/// The obj and rot fields are bytes, so each holds only 0 to 255. As a struct,
				/// sFloorData is copied on assignment.
				/// </summary>
				public byte obj1;
				public byte obj2;
				public byte rot1;
				public byte rot2;
				public float height;
				public bool noclip;
			}

			// 探索範囲を決める矩形
			public struct sRect
			{
				/// <summary>
				/// A default sRect has all four bounds at 0.
				/// </summary>
				public int xMin, xMax;
				public int yMin, yMax;
			}

			/// <summary>
			/// Receives the field controller instance that raises the callback.
			/// </summary>
			public delegate void FieldControllerCallback( aFieldController fc );

			// マルチプレイ時の敵アクター
			public interface iMbFieldActorEnemyMultiplay
			{
				/// <summary>
				/// In multiplayer the move takes an explicit target cell, while the single-play
				/// interface's move takes no arguments.
				/// </summary>
				void move( int targetX, int targetY );
			}

			// シングルプレイ時の敵アクター
			public interface iMbFieldActorEnemySingleplay
			{
				void move();
			}
		}
	}
}
