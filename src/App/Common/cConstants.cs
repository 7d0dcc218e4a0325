/*
 * Holds tuning values read from binary data for selling samurai, rarity-up, and weapon
 * enhancement, selling and repair, along with the deck of samurai used in battle and a small
 * argument holder for 2D demo commands. Each constants class is filled by its load method, which
 * reads its fields from a cBinaryReader one after another, so the read order in load must match
 * the layout of the data. cDeck keeps two parallel seven-slot arrays: m_Member is the configured
 * lineup and m_Samurai is the battle order, which swaps and resumes can rearrange. setSamurai
 * writes both arrays and tracks deck membership through removeDeck/addDeck, while initializeParam
 * and packSamurai copy m_Member back over m_Samurai. Most battle queries look only at the first
 * RegularMax slots, and the reserve lookup scans the slots after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;

namespace Samurai.App.Common
{
	/// <summary>
	/// 売値の計算パラメータ
	/// </summary>
	public class cConstantsSamuraiSell
	{
		/// <summary>
		/// Each key string equals its own name; nothing in this class reads these keys.
		/// </summary>
		public const string RarityParam = "RarityParam";
		public const string LevelParam = "LevelParam";
		public const string GrowParam = "GrowParam";
		public const string EquipCompParam = "EquipCompParam";
		public const string LuckParam = "LuckParam";
		public const string Level = "Level";
		public const string GrowCount = "GrowCount";
		public const string CompCount = "CompCount";
		public const string Luck = "Luck";

		private string m_SellPriceExpression;
		private string m_SellLevelParamExpression;
		private string m_SellGrowParamExpression;
		private string m_SellEquipCompParamExpression;
		private string m_SellLuckParamExpression;
		private int[] m_RareFactor;

		public cConstantsSamuraiSell()
		{
		}

		public string SellPriceExpression
		{
			get
			{
				return m_SellPriceExpression;
			}
		}
		public string LevelParamExpression
		{
			get
			{
				return m_SellLevelParamExpression;
			}
		}
		public string GrowParamExpression
		{
			get
			{
				return m_SellGrowParamExpression;
			}
		}
		public string EquipCompParamExpression
		{
			get
			{
				return m_SellEquipCompParamExpression;
			}
		}
		public string LuckParamExpression
		{
			get
			{
				return m_SellLuckParamExpression;
			}
		}
		public int[] RareFactor
		{
			get
			{
				return m_RareFactor;
			}
		}

		/// <summary>
		/// The reader is consumed in sequence, so it reads five strings, then a factor count, then
		/// that many ints, in exactly this order.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			m_SellPriceExpression = reader.getString(1024);
			m_SellLevelParamExpression = reader.getString(1024);
			m_SellGrowParamExpression = reader.getString(1024);
			m_SellEquipCompParamExpression = reader.getString(1024);
			m_SellLuckParamExpression = reader.getString(1024);

			// The data stores its own count of rarity factors, but the array is always eRare.Max long,
			// so callers can index 0..7 without a bounds check.
			int lvn = reader.getInt();
			m_RareFactor = new int[(int)eRare.Max];
			// Counts above eRare.Max are clamped, so only the first eRare.Max factors are read into the
			// array.
			if(lvn > (int)eRare.Max)
			{
				lvn = (int)eRare.Max;
			}
			for(int i=0; i < lvn; i++)
			{
				this.m_RareFactor[i] = reader.getInt();
			}
			// Slots past the stored count repeat the last stored factor: with three stored factors
			// [a,b,c], every index from 3 up holds c.
			for(int i=lvn; i < (int)eRare.Max; i++)
			{
				this.m_RareFactor[i] = m_RareFactor[lvn-1];
			}
		}
	}

	/// <summary>
	/// 覚醒ポップアップのパラメータ
	/// </summary>
	public class cConstantsSamuraiRarityUp
	{
		public const string BaseRarityParam = "BaseRarityParam";
		public const string Material1RarityParam = "Material1RarityParam";
		public const string Material2RarityParam = "Material2RarityParam";
		public const string Material3RarityParam = "Material3RarityParam";
		public const string Material4RarityParam = "Material4RarityParam";
		public const string Material5RarityParam = "Material5RarityParam";

		//覚醒バトルで素材武将からスキル1のみ継承に必要なコンポジット値
		private int m_LeaderSkillUpComp;

		//覚醒によるスキル2の開放
		private int m_Skill2Open;

		//覚醒によるパッシブスキル枠数
		private int m_EquipSlots;

		//覚醒による戦法枠数
		private int m_CommandSlots;

		//覚醒による戦法特殊枠（絆値で空く枠）の枠数
		private int m_CommandSpecialSlot;

		//初期レアリティ
		private int m_RankInit;

		//最大レアリティ
		private int m_RankMax;

		//絆が一時閲覧可能に
		private int m_RankIntimacyOpen;

		//覚醒でグレードにより必殺技チェンジが可能に
		private int m_RankChangeSkill;

		//覚醒によりコスト
		private string m_RarityUpCostEval;

		public cConstantsSamuraiRarityUp()
		{
		}

		public int LeaderSkillUpComp
		{
			get
			{
				return this.m_LeaderSkillUpComp;
			}
		}
		public int Skill2Open
		{
			get
			{
				return this.m_Skill2Open;
			}
		}
		public int EquipSlots
		{
			get
			{
				return this.m_EquipSlots;
			}
		}
		public int CommandSlots
		{
			get
			{
				return this.m_CommandSlots;
			}
		}
		public int CommandSpecialSlot
		{
			get
			{
				return this.m_CommandSpecialSlot;
			}
		}
		public int RankInit
		{
			get
			{
				return this.m_RankInit;
			}
		}
		public int RankMax
		{
			get
			{
				return this.m_RankMax;
			}
		}
		public int RankIntimacyOpen
		{
			get
			{
				return this.m_RankIntimacyOpen;
			}
		}
		public int RankChangeSkill
		{
			get
			{
				return this.m_RankChangeSkill;
			}
		}
		public string RarityUpCostEval
		{
			get
			{
				return this.m_RarityUpCostEval;
			}
		}

		/// <summary>
		/// Nine ints, then one string, read in field declaration order; reordering these lines
		/// would shift every later value.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			this.m_LeaderSkillUpComp = reader.getInt();
			this.m_Skill2Open = reader.getInt();
			this.m_EquipSlots = reader.getInt();
			this.m_CommandSlots = reader.getInt();
			this.m_CommandSpecialSlot = reader.getInt();
			this.m_RankInit = reader.getInt();
			this.m_RankMax = reader.getInt();
			this.m_RankIntimacyOpen = reader.getInt();
			this.m_RankChangeSkill = reader.getInt();
			this.m_RarityUpCostEval = reader.getString(1024);
		}

		/// <summary>
		/// Indices 0 to 3 map to Material1 to Material4; any other index, including negatives and 4
		/// or more, falls to Material5RarityParam, so index 7 gives Material5RarityParam.
		/// </summary>
		public string GetMaterialParam(int index)
		{
			switch(index)
			{
				case 0:
					return Material1RarityParam;
				case 1:
					return Material2RarityParam;
				case 2:
					return Material3RarityParam;
				case 3:
					return Material4RarityParam;
				default:
					return Material5RarityParam;
			}
		}
	}

	/// <summary>
	/// 武器の強化・売却する値
	/// </summary>
	public class cConstantsWeapon
	{
		public const string CompositeParam = "CompositeParam";//コンポジット要素
		public const string Exp = "Exp";//武器強化の素体になる武器の取得経験値
		public const string PowerSum = "PowerSum";//合成素材になる武器の攻撃力合計値
		public const string AddExp = "AddExp";//合成素材になる武器の取得経験値加算値
		public const string SrcLevelSum = "SrcLevelSum";//合成素材になる武器の強化レベル合計値
		public const string FacilityLevel = "FacilityLevel";//武器屋の施設レベル
		public const string Price = "Price";//武器の価格
		public const string Level = "Level";//武器の強化レベル
		public const string LevelParam = "LevelParam";//武器強化レベルの倍率
		public const string ElementParam = "ElementParam";//属性数の倍率
		public const string EffectParam = "EffectParam";//特殊効果数の倍率
		public const string BrokenParam = "BrokenParam";//ブレイク数の倍率
		public const string SmithLevel = "SmithLevel";

		//パラメータ計算用
		//武器強化
		private string m_CompositeExpEval;//武器強化により得る経験値
		private string m_CompositePriceEval;//武器強化のコスト
		private string m_CompositeDiscountEval;//武器強化の最大割引額

		//武器売却
		private string m_SellPriceEval;//武器売却によって得る金額
		private string m_SellLevelParamEval;//武器売却価格強化レベルの倍率
		private string m_RpairRatioEval;//武器修理における価格の減少率
		private string m_RpairPriceEval;//武器修理の料金

		//武器強化における武器経験値の獲得値
		private int m_CompositeExpBase;//基礎値
		private int m_CompositeExpSame;//同じ種類の素体と素材の場合の倍率
		private int m_CompositeExpType;//武器攻撃力1あたりに与えられる素体経験値
		private int m_CompositeExpEffect;//特殊効果が無い武器は +1%
		private int m_CompositeExpElement;//武器に属性がある場合は +5%/ 1つ

		//武器強化の割引値
		private int m_CompositeDiscountMax;//割引の最大数値
		private int m_CompositeEffectOver;//特殊効果の最大数

		//武器売却パラメータ
		private int m_SellElementParamNone;//無属性の武器の売却価格強化レベルの倍率
		private int m_SellElementParamExist;//属性付き武器の売却価格強化レベルの倍率
		private int m_SellEffectParamNone;//特殊効果が無い武器の売却価格強化レベルの倍率
		private int m_SellEffectParamExist;//特殊効果が有る武器の売却価格強化レベルの倍率
		private int m_SellBrokenNone;//弱体効果無しの武器の売却価格強化レベルの倍率
		private int m_SellBrokenExist;//弱体効果が有る武器の売却価格強化レベルの倍率

		public cConstantsWeapon()
		{
		}

		public string CompositeExpEval
		{
			get
			{
				return this.m_CompositeExpEval;
			}
		}
		public string CompositePriceEval
		{
			get
			{
				return this.m_CompositePriceEval;
			}
		}
		public string CompositeDiscountEval
		{
			get
			{
				return this.m_CompositeDiscountEval;
			}
		}
		public string SellPriceEval
		{
			get
			{
				return this.m_SellPriceEval;
			}
		}
		public string SellLevelParamEval
		{
			get
			{
				return this.m_SellLevelParamEval;
			}
		}
		public string RpairRatioEval
		{
			get
			{
				return this.m_RpairRatioEval;
			}
		}
		public string RpairPriceEval
		{
			get
			{
				return this.m_RpairPriceEval;
			}
		}
		public int CompositeExpBase
		{
			get
			{
				return this.m_CompositeExpBase;
			}
		}
		public int CompositeExpSame
		{
			get
			{
				return this.m_CompositeExpSame;
			}
		}
		public int CompositeExpType
		{
			get
			{
				return this.m_CompositeExpType;
			}
		}
		public int CompositeExpEffect
		{
			get
			{
				return this.m_CompositeExpEffect;
			}
		}
		public int CompositeExpElement
		{
			get
			{
				return this.m_CompositeExpElement;
			}
		}
		public int CompositeDiscountMax
		{
			get
			{
				return this.m_CompositeDiscountMax;
			}
		}
		public int CompositeEffectOver
		{
			get
			{
				return this.m_CompositeEffectOver;
			}
		}
		public int SellElementParamNone
		{
			get
			{
				return this.m_SellElementParamNone;
			}
		}
		public int SellElementParamExist
		{
			get
			{
				return this.m_SellElementParamExist;
			}
		}
		public int SellEffectParamNone
		{
			get
			{
				return this.m_SellEffectParamNone;
			}
		}
		public int SellEffectParamExist
		{
			get
			{
				return this.m_SellEffectParamExist;
			}
		}
		public int SellBrokenNone
		{
			get
			{
				return this.m_SellBrokenNone;
			}
		}
		public int SellBrokenExist
		{
			get
			{
				return this.m_SellBrokenExist;
			}
		}

		/// <summary>
		/// Seven strings, then thirteen ints, read in the same order the fields are declared; the
		/// sequential reader makes this order part of the data format.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			this.m_CompositeExpEval = reader.getString(1024);
			this.m_CompositePriceEval = reader.getString(1024);
			this.m_CompositeDiscountEval = reader.getString(1024);
			this.m_SellPriceEval = reader.getString(1024);
			this.m_SellLevelParamEval = reader.getString(1024);
			this.m_RpairRatioEval = reader.getString(1024);
			this.m_RpairPriceEval = reader.getString(1024);
			this.m_CompositeExpBase = reader.getInt();
			this.m_CompositeExpSame = reader.getInt();
			this.m_CompositeExpType = reader.getInt();
			this.m_CompositeExpEffect = reader.getInt();
			this.m_CompositeExpElement = reader.getInt();
			this.m_CompositeDiscountMax = reader.getInt();
			this.m_CompositeEffectOver = reader.getInt();
			this.m_SellElementParamNone = reader.getInt();
			this.m_SellElementParamExist = reader.getInt();
			this.m_SellEffectParamNone = reader.getInt();
			this.m_SellEffectParamExist = reader.getInt();
			this.m_SellBrokenNone = reader.getInt();
			this.m_SellBrokenExist = reader.getInt();
		}

	}
	

	public class cDeck
	{
		/// <summary>
		/// Slots 0 to RegularMax-1 (0..3) form the front line that most battle checks scan; slots
		/// RegularMax to SamuraiMax-1 (4..6) are searched by getReservedSamuraiIndex. SubMax only
		/// sizes the Sub array sent by ToNetworkParam.
		/// </summary>
		public const int LeaderIndex = 0;
		public const int RegularMax = 4;
		public const int SubMax = 2;
		public const int BenchMax = 3;
		public const int SamuraiMax = 7;

		/// <summary>
		/// 出陣させるデッキ.
		/// </summary>
		cSamurai[] m_Samurai;

		/// <summary>
		/// デッキで設定した武将を入れておく配列
		/// </summary>
		cSamurai[] m_Member;

		/// <summary>
		/// デッキに入っている武将数
		/// </summary>
		int m_SamuraiNum;

		/// <summary>
		/// Created lazily by the TrapStatus getter and dropped by initializeParam and
		/// initializeParamForContinue, so the next access builds a new one.
		/// </summary>
		cTrapStatus m_TrapStatus = null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cDeck()
		{
			// Must exist before the first call to getRandomAliveSamuraiOnReserve, which clears and
			// refills this same list every time it runs.
			m_getRandomAliveSamuraiOnReserve_list = new ArrayList();

			m_Samurai = new cSamurai[SamuraiMax];
			m_Member = new cSamurai[SamuraiMax];
		}

		public cSamurai[] Samurai
		{
			get
			{ return m_Samurai; }
		}

		/// <summary>
		/// デストラクタ.
		/// </summary>
		~cDeck()
		{
			// Goes through setSamurai for every slot, so each current member gets a removeDeck
			// call.
			clear();
		}

		/// <summary>
		/// パラメタ初期化
		/// </summary>
		public void initializeParam(bool isAttachKunoichiGrade = true)
		{
			// cSamurai.HPMin is static, so this setting applies to every samurai: 1 while the
			// first tutorial is running, otherwise 0.
			cTutorialTable tutorialTable = cGameManager.GetInstance().ParamManager.TutorialTable;
            if( tutorialTable != null)
            {
                cSamurai.HPMin = tutorialTable.IsPlayingFirstTutorial ? 1 : 0;
            }

			// Runs before the per-samurai initializeParam below, so each member already holds, or
			// has lost, its kunoichi link when it is reinitialized.
			if(isAttachKunoichiGrade)
			{
				attachKunoichiGrade();
			}
			else
			{
				detachKunoichiGrade();
			}

			bool attached = false;
			m_TrapStatus = null;

			// Clears the trap link on the samurai still in the old battle order, before that order
			// is rebuilt from m_Member below.
			setTrapStatus(null);
			if(Kunoichi != null)
			{
				// InQuest survives the kunoichi reset only when grades are attached; with
				// isAttachKunoichiGrade false it always ends false.
				attached = Kunoichi.InQuest && isAttachKunoichiGrade;
				Kunoichi.initializeParam();
				Kunoichi.InQuest = attached;
			}

			for(int i=0; i < SamuraiMax; ++i)
			{
				// Restores the battle order from the configured lineup and undoes any earlier
				// swapReservedSamurai or resumeSamurai.
				m_Samurai[i] = m_Member[i];
				if( m_Samurai[i] != null)
				{
					m_Samurai[i].initializeParam(false);
					m_Samurai[i].updateMPAtQuestStart();
				}
			}
		}

		public void initializeParamAtTower(bool isAttachKunoichiGrade = true)
		{
			// The base call already runs updateMPAtQuestStart; the loop below then applies the
			// tower MP update after it.
			initializeParam(isAttachKunoichiGrade);

			for(int i=0; i < SamuraiMax; ++i)
			{
				m_Samurai[i] = m_Member[i];
				if( m_Samurai[i] != null)
				{
					m_Samurai[i].updateMPAtTowerStart();
				}
			}
		}

		/// <summary>
		/// 現在のくのいちの研究ランクをパラメーターに反映する.
		/// </summary>
		public void attachKunoichiGrade()
		{
			// Iterates m_Member rather than m_Samurai, so it reaches every configured member
			// whatever the current battle order.
			for(int i=0; i < SamuraiMax; ++i)
			{
				if( m_Member[i] != null)
				{
					m_Member[i].setKunoichi(this.Kunoichi);
				}
			}
		}

		/// <summary>
		/// 現在のくノ一の研究ランクがデッキ内の武将パラメーターに反映されないようにする.
		/// </summary>
		public void detachKunoichiGrade()
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				if( m_Member[i] != null)
				{
					m_Member[i].setKunoichi(null);
				}
			}
		}

		/// <summary>
		/// Unlike initializeParam, this keeps the current battle order, keeps InQuest
		/// unconditionally and passes true to each samurai's initializeParam.
		/// </summary>
		public void initializeParamForContinue()
		{
			m_TrapStatus = null;

			setTrapStatus(null);
			if(Kunoichi != null)
			{
				bool attached = Kunoichi.InQuest;
				Kunoichi.initializeParam();
				Kunoichi.InQuest = attached;
			}

			for(int i=0; i < SamuraiMax; ++i)
			{
				if( m_Samurai[i] != null)
				{
					m_Samurai[i].initializeParam(true);
				}
			}
		}


		public cKunoichi Kunoichi
		{
			get
			{
				// Read from the player on every access and never cached here; it can be null,
				// which most callers check first.
				cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				return player.Kunoichi;
			}
		}

		public void clear()
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				setSamurai(i, null);
			}
		}

		/// <summary>
		/// An out-of-range index changes nothing but still recounts. removeDeck is called on the
		/// old occupant before addDeck on the new one, even when both are the same samurai.
		/// </summary>
		public void setSamurai(int index, cSamurai samurai)
		{
			if(index >= 0 && index < SamuraiMax)
			{
				if(m_Member[index] != null)
				{
					m_Member[index].removeDeck();
				}
				m_Samurai[index] = m_Member[index] = samurai;
				if(samurai != null)
				{
					samurai.addDeck();
				}
			}

			//入れている武将数をカウント
			m_SamuraiNum = 0;
			// Counts the battle-order array, whereas the Count property counts m_Member.
			foreach(cSamurai s in m_Samurai)
			{
				if(s != null)
				{
					m_SamuraiNum++;
				}
			}
		}

		/// <summary>
		/// デッキの空いている場所にフレンド武将をセットする
		/// 既にフレンド武将がいる場合は上書きされる
		/// </summary>
		/// <param name="samurai"></param>
		public void setFriendSamurai(cSamurai samurai)
		{
			// 旧フレンド武将を消す
			clearFriendSamurai();

			// 空欄を消して前詰めする
			packSamurai();
			
			// フレンド武将を入れる
			for( int i = 0; i < SamuraiMax; ++i )
			{
				// Takes the first empty slot after packing; when all seven slots are filled, the
				// friend is not placed.
				if( m_Member[i] == null )
				{
					this.setSamurai(i, samurai);
					break;
				}
			}
		}

		/// <summary>
		/// フレンド武将を消す
		/// </summary>
		public void clearFriendSamurai()
		{
			// Nulls friend entries directly in both arrays without going through setSamurai, so no
			// removeDeck call or recount happens here.
			for( int i = 0; i < SamuraiMax; ++i )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].Friend )
					{
						m_Samurai[i] = null;
					}
				}

				if( m_Member[i] != null )
				{
					if( m_Member[i].Friend )
					{
						m_Member[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// 空欄を消して前詰めする
		/// </summary>
		public void packSamurai()
		{
			// For each empty slot, pulls up the next filled slot from later in m_Member:
			// [A,null,B,null,C] becomes [A,B,C,null,null]. m_Samurai is then overwritten to match,
			// which discards any swaps.
			for( int i = 0; i < SamuraiMax; ++i )
			{
				if( m_Member[i] == null )
				{
					//空欄なので次のメンバーを探している
					for( int j = i + 1; j < SamuraiMax; ++j )
					{
						if( m_Member[j] != null )
						{
							//メンバーが見つかった
							m_Member[i] = m_Member[j];//　空の場所に移す
							m_Member[j] = null;//もとは空になる
							break;
						}
					}
				}

				m_Samurai[i] = m_Member[i];
			}
		}

		public cSamurai getSamurai(int index)
		{
			if(index >= 0 && index < SamuraiMax)
			{
				return m_Samurai[index];
			}
			return null;
		}

		public cSamurai getLeaderSamurai()
		{
			// Reads the configured lineup, so the leader is unchanged even if slot 0 was swapped
			// out in battle.
			return m_Member[0];
		}

		public cSamurai getReservedSamurai()
		{
			int samuraiIndex = this.getReservedSamuraiIndex();

			if(samuraiIndex < 0)
			{
				return null;
			}

			return m_Samurai[samuraiIndex];
		}

		public int getReservedSamuraiIndex()
		{
			// Returns the first reserve slot that holds a samurai whose isSwitchable is true, or
			// -1 when there is none.
			for(int i=RegularMax; i < SamuraiMax; ++i)
			{
				if(m_Samurai[i] == null)
				{
					continue;
				}

				if(!m_Samurai[i].isSwitchable())
				{
					continue;
				}

				return i;
			}
			return -1;
		}

		public cSamurai getFriendSamurai()
		{
			// Searches the configured lineup, whereas getFriendSamuraiIndex reports the friend's
			// position in the battle order.
			foreach( cSamurai sam in m_Member )
			{
				if( sam != null )
				{
					if( sam.Friend )
					{
						return sam;
					}
				}
			}
			return null;
		}

		public cSamurai getFriendSamuraiNoGuest()
		{
			cSamurai sam = getFriendSamurai();
            if( sam != null )
			{
				if( !sam.Guest )
				{
					return sam;
				}
            }
			return null;
		}

		public int getFriendSamuraiIndex()
		{
			for( int i = 0 ; i < SamuraiMax ; ++i )
			{
				if( m_Samurai[i] != null )
				{
					if( m_Samurai[i].Friend )
					{
						return i;
					}
				}
			}
			return -1;
		}

		public void reset()
		{
		}

		//MP回復
		public void addMp(int num)
		{
			//デッキメンバー分をループ
			for(int i = 0 ; i < SamuraiMax ; ++ i )
			{
				//対象の武将を取得
				cSamurai samurai = m_Samurai[i];
				
				//MPを設定
				this.addMp( samurai, num );
			}
		}

		/// <summary>
		/// getSamurai returns null for an out-of-range index, and the overload below ignores null,
		/// so a bad index changes nothing.
		/// </summary>
		public void addMp(int index, int num)
		{
			//対象の武将を取得
			cSamurai samurai = getSamurai(index);
			
			//MPを設定
			this.addMp( samurai, num );
		}

		public void addMp(cSamurai samurai, int num)
		{
			//MP増減対象の武将がいなければ何もしない
			if( samurai == null )
			{
				return;
			}

			//死亡状態なら何もしない
			if( samurai.IsDead )
			{
				return;
			}

			//現在のMPの設定
			samurai.MP += num;
		}

		public void addMpByAction(int actorIndex , bool isWeak , bool isCritical)
		{
			Samurai.App.Battle.cBattleConstantsData param = cGameManager.GetInstance().ParamManager.BattleConstantsData;

			// Critical wins over weak: with both flags true, MPRecoveryByAttackCritical is added.
			if (isCritical == true)
			{
				this.addMp(actorIndex, param.MPRecoveryByAttackCritical);
			}
			else if (isWeak == true)
			{
				this.addMp(actorIndex, param.MPRecoveryByAttackWeak);
			}
			else
			{
				this.addMp(actorIndex, param.MPRecoveryByAttackNormal);
			}
		}

		/// <summary>
		/// Adds ratio percent of MPMax, multiplying before dividing with integer truncation: ratio
		/// 30 and MPMax 25 give 750/100 = 7.
		/// </summary>
		public void addMpRatio(int ratio)
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				//対戦に参加していない場合には何もしない
				if( m_Samurai[i] == null )
				{
					continue;
				}

				//死亡状態なら何もしない
				if( m_Samurai[i].IsDead )
				{
					continue;
				}

				//現在のMPの設定
				m_Samurai[i].MP = m_Samurai[i].MP + ( ratio * m_Samurai[i].MPMax / 100 );
			}
		}

		/// <summary>
		/// Same rule as addMpRatio(int), applied only to living samurai whose Element equals elm.
		/// </summary>
		public void addMpRatio(int ratio, eElement elm)
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				//対戦に参加していない場合には何もしない
				if( m_Samurai[i] == null )
				{
					continue;
				}

				//死亡状態なら何もしない
				if( m_Samurai[i].IsDead )
				{
					continue;
				}

				//対象の属性でないなら何もしない
				if( m_Samurai[i].Element != elm )
				{
					continue;
				}

				//現在のMPの設定
				m_Samurai[i].MP = m_Samurai[i].MP + ( ratio * m_Samurai[i].MPMax / 100 );
			}
		}

		public void addKunoichiMpRatio(int ratio)
		{
			if(this.Kunoichi != null)
			{
				// Same percentage rule: ratio 50 with MPMax 9 adds 450/100 = 4.
				this.Kunoichi.MP = this.Kunoichi.MP + ( ratio * this.Kunoichi.MPMax / 100 );
			}
		}

		public void addContinueMp()
		{
			if(this.Kunoichi != null)
			{
				this.Kunoichi.addContinueMp();
			}
			// Unlike most MP helpers here, this applies to dead samurai too.
			for(int i=0; i < SamuraiMax; ++i)
			{
				if( m_Samurai[i] == null )
				{
					continue;
				}
				m_Samurai[i].addContinueMp();
			}
		}

		public cTrapStatus TrapStatus
		{
			get
			{
				// The new status is handed only to samurai that are in m_Samurai at creation time.
				if(this.m_TrapStatus == null)
				{
					this.m_TrapStatus = new cTrapStatus();
					this.setTrapStatus(this.m_TrapStatus);
				}
				return this.m_TrapStatus;
			}
		}

		private void setTrapStatus(cTrapStatus trap)
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				if( m_Samurai[i] == null )
				{
					continue;
				}
				m_Samurai[i].setTrapStatus(trap);
			}
		}

		/// <summary>
		/// Only samurai with HP above 0 are hit, and the result is floored at 1, so this never
		/// kills: HP 30, HPMax 200 and percent 20 give 30-40 = -10, which becomes 1.
		/// </summary>
		public void addTrapDamage(int percent)
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				if(m_Samurai[i] == null)
				{
					continue;
				}
				if(m_Samurai[i].HP <= 0)
				{
					continue;
				}
				int hp = m_Samurai[i].HP - m_Samurai[i].HPMax * percent / 100;
				m_Samurai[i].HP = hp <= 0 ? 1 : hp;
			}
		}

		public int effectPowerSpotForKunoichi(int up)
		{
			// Returns the change actually stored, read back after the Life setter runs, rather
			// than the computed increase.
			int hp = this.Kunoichi.Life;
			this.Kunoichi.Life = this.Kunoichi.Life + this.Kunoichi.LifeMax * up / 100;
			return this.Kunoichi.Life - hp;
		}

		/// <summary>
		/// デッキのコスト
		/// </summary>
		public int Cost
		{
			// Sums DeckCost over the battle order and skips friend samurai, so a borrowed friend
			// adds nothing.
			get
			{
				int cost = 0;
				for( int i = 0 ; i < SamuraiMax ; ++i )
				{
					if( m_Samurai[i] == null )
					{
						continue;
					}
					if( m_Samurai[i].Friend )
					{
						continue;
					}
					cost = cost + m_Samurai[i].Data.DeckCost;
				}
				return cost;
			}
		}

		/// <summary>
		/// The new deck shares the same cSamurai objects; setSamurai calls addDeck on each one
		/// again, and the source's battle order becomes the clone's lineup.
		/// </summary>
		public cDeck clone()
		{
			cDeck deck = new cDeck();
			deck.copy(this);
			return deck;
		}

		public void copy(cDeck src)
		{
			for(int i=0; i < SamuraiMax; ++i)
			{
				setSamurai(i, src.getSamurai(i));
			}
			reset();
		}

		////////////////////////////////////////////////////////
		// 選択したデッキの武将IDを送達する
		////////////////////////////////////////////////////////
		public Samurai.Network.cDeckParam ToNetworkParam()
		{
			// 送達武将ID
			Samurai.Network.cDeckParam param = new Samurai.Network.cDeckParam();
			param.Samurai = new uint[RegularMax];
			param.Sub = new uint[SubMax];

			// Friends are skipped and the others are packed: the first four go to Samurai and the
			// next two to Sub, and any further ones are dropped. With a friend in slot 1, slot 2's
			// serial lands in Samurai[1]; unfilled entries stay 0.
			int count = 0;
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					if( ! m_Samurai[i].Friend )
					{
						if(count < RegularMax)
						{
							param.Samurai[count] = m_Samurai[i].Serial;
						}
						else if(count < RegularMax + SubMax)//つまりsubのインデックス数
						{
							param.Sub[count - RegularMax] = m_Samurai[i].Serial;
						}
						++count;
					}
				}
			}
			return param;
		}

		/// <summary>
		/// 編成属性チェック
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool checkElementSet( eElement e )
		{
			// Empty slots are ignored, so an empty deck returns true.
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					if(m_Samurai[i].Element != e)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 編成タイプチェック
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public bool checkTypeSet(eSamuraiType t)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					if(m_Samurai[i].SamuraiType != t)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same rule as checkElementSet, applied to Sex; checkTypeSet and checkWeaponTypeSet
		/// compare SamuraiType and WeaponType the same way.
		/// </summary>
		public bool checkSexSet(eSex s)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					if(m_Samurai[i].Sex != s)
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool checkWeaponTypeSet(eWeaponType t)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					if(m_Samurai[i].WeaponType != t)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Replaces the first member with a matching Serial at the same index in both arrays,
		/// without any addDeck or removeDeck call. It returns false when no member matches or when
		/// cGameManager.GetInstance() returns null.
		/// </summary>
		public bool updateSamurai(cSamurai samurai)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Member[i] == null)
				{
					continue;
				}
				if(m_Member[i].Serial == samurai.Serial)
				{
					cGameManager manager = cGameManager.GetInstance();
					if(manager != null)
					{
						m_Member[i] = m_Samurai[i] = samurai;
						return true;
					}
				}
			}
			return false;
		}

		public int TotalPower
		{
		    get
		    {
				// Covers all seven slots, reserves included, and counts dead samurai.
				int total = 0;
				for(int i=0; i<SamuraiMax; i++)
				{
					if(m_Samurai[i] != null)
					{
						total = total + m_Samurai[i].TotalPower;
					}
				}
				return total;
		    }
		}

		public int TotalLuck
		{
			get
			{
				// Only the front-line slots are counted, dead samurai included;
				// getRegularSamuraiLucks excludes the dead.
				int total = 0;
				for(int i=0; i<RegularMax; i++)
				{
					if(m_Samurai[i] != null)
					{
						total = total + m_Samurai[i].SamuraiLuck;
					}
				}
				return total;
			}
		}

		public int TotalAgility
		{
			get
			{
                int total = 0;
				for(int i=0; i<SamuraiMax; i++)
				{
					if(m_Samurai[i] != null)
					{
						total = total + m_Samurai[i].Agi;
					}
				}
				return total;
			}
		}

		public int getNumberOfExistSamurai()
		{
			// Counts living samurai in slots 0 to 3 only; getNumberOfSamurai counts the dead there
			// too.
			int count = 0;
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				++count;
			}
			return count;
		}

		public int getNumberOfSamurai()
		{
			int count = 0;
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				++count;
			}
			return count;
		}

		public ArrayList getExistSamuraiList()
		{
			ArrayList list = new ArrayList();
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				list.Add(sam);
			}
			return list;
		}

		public bool checkSamuraiInclude(cSamurai sam)
		{
			foreach(cSamurai s in m_Samurai)
			{
				// The casts to object force a reference comparison, so any == overload on cSamurai
				// is bypassed.
				if( (object)s == (object)sam )
				{
					return true;
				}
			}
			return false;
		}

		public bool checkDamagedSamurai()
		{
			// Scans all seven slots and counts the dead too, since a dead samurai's HP is below
			// HPMax.
			foreach(cSamurai s in m_Samurai)
			{
				if( s != null )
				{
					if( s.HP < s.HPMax )
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool checkDamagedSamuraiWithoutReserve()
		{
			for(int i=0; i < RegularMax; ++i)
			{
				cSamurai s = getSamurai(i);
                if( s != null && !s.IsDead )
				{
					if( s.HP < s.HPMax )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Removes ratio percent of HPMax, skips samurai at HP 1 or below, and floors the result at
		/// 1: HP 50, HPMax 200 and ratio 10 give (5000-2000)/100 = 30.
		/// </summary>
		public void decreaseHP(int ratio)
		{
			for(int i=0; i<SamuraiMax; i++)
			{
				if(m_Samurai[i] != null)
				{
					int hp = m_Samurai[i].HP;
					if(hp > 1)
					{
						hp = ( hp * 100 - ratio * m_Samurai[i].HPMax ) / 100;
						m_Samurai[i].HP = hp >= 1 ? hp : 1;
					}
				}
			}
		}
		
		public bool checkExistUnderHalfHPSamurai()
		{
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if( sam.IsDead )
				{
					continue;
				}
				if(sam.getHPRate() < 0.5f)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares pooled HP over pooled HPMax for slots 0 to 3. If nobody is counted, 0f/0f is
		/// NaN and NaN &lt; rate is false, so the result is false.
		/// </summary>
		public bool checkUnderHPRate(float rate, bool includeDead=false)
		{
			int hp=0;
			int hpmax=0;
			for(int i=0; i<RegularMax; ++i)
			{
				cSamurai sam = getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(!includeDead && sam.IsDead)
				{
					continue;
				}
				hp += sam.HP;
				hpmax += sam.HPMax;
			}
			float hpRate = (float)hp / (float)hpmax;
			if(hpRate < rate)
			{
				return true;
			}
			return false;
		}

		public bool checkUnderHPRateIncludeDead(float rate)
		{
			return checkUnderHPRate(rate,true);
		}

		/// <summary>
		/// lead is the slot index of the first samurai that qualifies, and stays 0 when none does.
		/// </summary>
		public ArrayList getSamuraiListEnableAllAttack(out int lead)
		{
			lead=0;
			ArrayList ret = new ArrayList();
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = this.getSamurai(i);
				if(sam == null)			{continue;}
				if(sam.IsDead)			{continue;}
				if(!sam.enableAllAttack()){continue;}
				if(ret.Count <= 0)
				{
					lead = i;
				}
				ret.Add(sam);
			}
			return ret;
		}

		public bool enableAllAttack()
		{
			int l;
			ArrayList list = getSamuraiListEnableAllAttack(out l);
			// At least two living front-line samurai able to attack all are needed; a single one
			// returns false.
			if(list.Count > 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scans living samurai in slots 0 to RegularMax-1 and matches UniqueId; the int overload
		/// just casts to eSamurai.
		/// </summary>
		public bool checkUniqueSamuraiOnReserve(eSamurai uniqueId)
		{
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = this.getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				if(sam.UniqueId == uniqueId)
				{
					return true;
				}
			}
			return false;
		}

		public bool checkUniqueSamuraiOnReserve(int uniqueId)
		{
			return checkUniqueSamuraiOnReserve((eSamurai)uniqueId);
		}

		public bool checkElementSamuraiOnReserve(eElement element)
		{
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = this.getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				if(sam.Element == element)
				{
					return true;
				}
			}
			return false;
		}

		public bool checkWeaponTypeSamuraiOnReserve(eWeaponType weaponType)
		{
			for(int i=0;i<RegularMax;++i)
			{
				cSamurai sam = this.getSamurai(i);
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				if(sam.WeaponType == weaponType)
				{
					return true;
				}
			}
			return false;
		}

		public bool ExistReserver
		{
			get
			{
				if(getReservedSamurai() == null)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Fails when index is outside 0..3, target is outside 4..6, or target is empty. An empty
		/// index slot is allowed and leaves target null. Only m_Samurai changes, so initializeParam
		/// undoes the swap.
		/// </summary>
		public bool swapReservedSamurai(int index, int target=RegularMax)
		{
			if(index < 0 || index >= RegularMax)
			{
				return false;
			}
			if(target < RegularMax || target >= SamuraiMax)
			{
				return false;
			}

			if(m_Samurai[target] == null)
			{
				return false;
			}
			cSamurai sam = m_Samurai[index];
			m_Samurai[index] = m_Samurai[target];
			m_Samurai[target] = sam;

			return true;
		}

		/// <summary>
		/// Reads SamuraiMax entries, so the array passed in needs at least seven elements; m_Member
		/// is left untouched.
		/// </summary>
		public void swapSamurai(cSamurai[] samurai)
		{
			for(int i=0;i<SamuraiMax;++i)
			{
				m_Samurai[i] = samurai[i];
			}
		}

		public cSamurai getMember(int index)
		{
			if(index >= 0 && index < SamuraiMax)
			{
				return m_Member[index];
			}
			return null;
		}

		public cSamurai getSamuraiBySerial(uint serial)
		{
			// Searches the configured lineup, so it finds members even while they are swapped out
			// of the battle order.
			foreach( cSamurai s in m_Member )
			{
				if(s != null)
				{
					if(s.Serial == serial)
					{
						return s;
					}
				}
			}
			return null;
		}

		public void resumeSamurai(int index, cSamurai sam)
		{
			if(index >= 0 && index < SamuraiMax)
			{
				// Writes the battle order only; m_Member and deck membership stay as they were.
				m_Samurai[index] = sam;
			}
		}

		public int Count
		{
			get
			{
				int count = 0; 
				foreach(cSamurai sam in m_Member)
				{
					if( sam != null )
					{
						++count;
					}
				}
				return count;
			}
		}

		public float getHPRate(bool includeDead=false)
		{
			int total = 0;
			int totalMax = 0;
			for(int i=0; i < RegularMax; ++i)
			{
				cSamurai sam = getSamurai(i);
				if( sam == null )
				{
					continue;
				}
				if(!includeDead && sam.IsDead)
				{
					continue;
				}
				total += sam.HP;
				totalMax += sam.HPMax;
			}

			// With no samurai counted, total and totalMax are both 0 and the result is NaN.
			float rate = (float)total / (float)totalMax;
			return rate;
		}

		public float getHPRateIncludeDead()
		{
			return getHPRate(true);
		}

		/// <summary>
		/// Returns serials of living samurai in slots 0 to 3, in slot order.
		/// </summary>
		public uint[] getRegularAlives()
		{
			List<uint> serials = new List<uint>();
			for(int i=0; i < RegularMax; ++i)
			{
				cSamurai sam = m_Samurai[i];
				if( sam != null )
				{
					if( ! sam.IsDead )
					{
						serials.Add(sam.Serial);
					}
				}
			}
			return serials.ToArray();
		}


		public int getRegularSamuraiLucks()
		{
			int luck = 0;
			for(int i=0; i < RegularMax; ++i)
			{
				cSamurai sam = m_Samurai[i];
				if( sam != null )
				{
					if( ! sam.IsDead )
					{
						luck += sam.SamuraiLuck;
					}
				}
			}
			return luck;
		}

		/// <summary>
		/// Picks from every filled slot, dead and reserve included. Random.Range with int bounds
		/// excludes the upper bound, so the index runs from 0 to count-1.
		/// </summary>
		public cSamurai getRandomSamurai()
		{
			cSamurai[] list = new cSamurai[SamuraiMax];
			int count = 0;
			for( int i = 0; i < SamuraiMax; ++i )
			{
				if( m_Samurai[i] != null )
				{
					list[count] = m_Samurai[i];
					++count;
				}
			}

			if( count > 0 )
			{
				return list[ UnityEngine.Random.Range(0, count) ];
			}
			return null;
		}

		//毎回リストをクリアして同じリストを使っていたので
		//毎回newしない事にします
		ArrayList m_getRandomAliveSamuraiOnReserve_list;

		/// <summary>
		/// Picks uniformly among living samurai in slots 0 to 3, using the shared list so nothing
		/// is allocated per call; returns null when none are alive.
		/// </summary>
		public cSamurai getRandomAliveSamuraiOnReserve()
		{
			ArrayList list = m_getRandomAliveSamuraiOnReserve_list;
			list.Clear();

			for(int i=0;i<RegularMax;++i)
			{
				cSamurai s = getSamurai(i);
				if(s == null)
				{
					continue;
				}
				if(s.IsDead)
				{
					continue;
				}
				list.Add(s);
			}
			if(list.Count <= 0)
			{
				return null;
			}
			return (cSamurai)list[ UnityEngine.Random.Range(0, list.Count) ];
		}

		/// <summary>
		/// Heals cureHP and cureMP percent of each maximum on living samurai in all seven slots,
		/// truncating like the other percentage helpers.
		/// </summary>
		public void cureHPMP(int cureHP, int cureMP)
		{
			foreach(cSamurai sam in m_Samurai)
			{
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					continue;
				}
				sam.HP += sam.HPMax * cureHP / 100;
				sam.MP += sam.MPMax * cureMP / 100;
			}
		}

		/// <summary>
		/// True as soon as any filled slot, reserves included, holds a dead samurai.
		/// </summary>
		public bool checkDead()
		{
			foreach(cSamurai sam in m_Samurai)
			{
				if(sam == null)
				{
					continue;
				}
				if(sam.IsDead)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Holds either a number or a text; each constructor sets the other field to its default, null
	/// or 0.
	/// </summary>
	public struct sDemo2DArgument
	{
		public int Number;
		public string Text;
		public sDemo2DArgument(int num)
		{
			Number = num;
			Text = null;
		}
		public sDemo2DArgument(string txt)
		{
			Text = txt;
			Number = 0;
		}
	}

	public class cDemo2DCommand
	{
		/// コンストラクタ.
		public cDemo2DCommand(eDemo2DCommand id, int args)
		{
			m_ID = id;
			// With args of zero or less no argument array is created.
			if(args > 0)
			{
				m_Arg = new sDemo2DArgument[args];
			}
		}

		public void setNumber(int index, int number)
		{
			m_Arg[index] = new sDemo2DArgument(number);
		}

		public void setString(int index, string text)
		{
			m_Arg[index] = new sDemo2DArgument(text);
		}

		public int    getNumber     (int index) { return m_Arg[index].Number;       }
		/// <summary>
		/// Numbers are stored as hundredths here, so a stored 150 reads as 1.5f.
		/// </summary>
		public float  getFloatNumber(int index) { return m_Arg[index].Number * 0.01f; }
		public string getString     (int index) { return m_Arg[index].Text;         }
		/// <summary>
		/// The stored number is cast straight to eDemo2DColor without any range check.
		/// </summary>
		public eDemo2DColor getColor(int index) { return (eDemo2DColor)m_Arg[index].Number;    }

		public eDemo2DCommand ID { get { return m_ID; } }

		eDemo2DCommand m_ID;
		sDemo2DArgument[] m_Arg;
	}
}
