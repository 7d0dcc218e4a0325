/*
 * Holds one enemy type's definition as read from a binary table and answers battle and asset
 * queries about it. load fills a header for every entry and, only when the entry is enabled, a
 * cEnemyParamData with stats, action tables, skills and element and status values; disabled
 * entries point at one shared static dummy instead. Most numeric stats are kept masked with
 * XorMask and unmasked again by their getters. Path properties turn the figure into model and
 * atlas names, and the atlas methods keep a local count alongside each atlas's own reference
 * count, raised by the load and add-reference methods and lowered by the release methods.
 */
namespace Samurai.App.Common {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Field;
	using Samurai.App.Battle;
	using UnityEngine;

	public class cEnemyData : cUnitCommonData {
		/// <summary>
		/// Key for Xor and Add: each masked field is stored as value ^ XorMask, and because
		/// applying the same XOR twice restores the value, the getters call Xor again to read it
		/// back.
		/// </summary>
		public static int XorMask = 0;

		public static int Count = 6501;

		public static int EnemyActionMax = 6;

		// ターンは10個まで
		public static int TurnMax = 10;

		public static int EnemySkillMax = 5;

		public static int WeakElementMax = 8;

		/// <summary>
		/// Health-fraction thresholds for getTurn: a rate of at least 0.6 selects Turn, at least
		/// 0.3 selects TurnA, and anything lower selects TurnB.
		/// </summary>
		public static float HpRateUpper = 0.6f;
		public static float HpRateLower = 0.3f;

		/// <summary>
		/// Per-enemy battle parameters; the int stats, CP values, TotalPower and per-element and
		/// anti-status entries are stored masked, while Exp, ActCycle, the figure numbers and
		/// DownParam are stored as read. Array lengths come from the static maxima at the moment
		/// each instance is constructed.
		/// </summary>
		private class cEnemyParamData {
			public eEnemyAction[] EnemyAction = new eEnemyAction[EnemyActionMax];

			/// <summary>
			/// Three action cycles of TurnMax entries each, chosen by getTurn from the current
			/// health rate.
			/// </summary>
			public eEnemyAction[] Turn = new eEnemyAction[TurnMax];
			public eEnemyAction[] TurnA = new eEnemyAction[TurnMax];
			public eEnemyAction[] TurnB = new eEnemyAction[TurnMax];

			public int Figure_samurai;
			public int Figure_weapon;
			public int HPMax;
			public int MPMax;
			public int Atk;
			public int Def;
			public int MAtk;
			public int MDef;
			public int Agi;
			public int Luck;
			public int Faith;
			public int Care;

			public int Sp_Atk;
			public int Sp_Def;
			public int Sp_MAtk;
			public int Sp_MDef;

            public int Exp;

			public int ActCycle;

			public eWeaponType WeaponType;

			public eEnemySkill[] EnemySkill = new eEnemySkill[EnemySkillMax];

			public bool[] WeakElement = new bool[WeakElementMax];
			/// <summary>
			/// Indexed by (int)eElement; each entry holds one masked byte from the record.
			/// </summary>
			public int[] ResistElement = new int[WeakElementMax];
			public int[] AbsorptionElement = new int[WeakElementMax];
			public int[] ReflexElement = new int[WeakElementMax];
			public int[] AntiStatus = new int[(int)eAntiStatus.Max];
			public bool PatternFix;
			public eBattleDownType DownType;
			public int DownParam;
			public bool HPCostFree;
			public bool CPInfinity;
			public int CPMax;
			public int CPDefault;
			public int CPGain;
			public eEnemyThink EnemyThink;
			public int TotalPower;
		}

		bool m_Enable;

		eEnemy			m_ID;
		string			m_Name;
		eBossEnemy		m_Boss;
		eElement		m_Element;
		eEnemyFigure	m_Figure;
		int				m_Figure_sub;
		float			m_Scale;
		ushort			m_SortNo;

		cEnemyParamData	m_Param;

		/// <summary>
		/// Shared by every disabled entry, so all of them read the same default-initialised values,
		/// and arrays handed out through WeakElement for those entries belong to this one object.
		/// </summary>
		static cEnemyParamData	m_DummyParam = new cEnemyParamData();

		/// <summary>
		/// Unmasks param, adds count and masks the sum again, so with stored s the result decodes
		/// to (s ^ XorMask) + count.
		/// </summary>
		private int Add(int param, int count) {
			return ((param ^ XorMask) + count) ^ XorMask;
		}

		private int Xor(int count) {
			return count ^ XorMask;
		}

		public bool Enable {
			get { return m_Enable; }
		}

		public eEnemy ID {
			get { return m_ID; }
		}

		public string Name {
			get { return m_Name; }
		}

		public eBossEnemy Boss {
			get { return m_Boss; }
		}

		public eElement Element {
			get { return m_Element; }
		}

		public eEnemyFigure Figure {
			get { return m_Figure; }
		}

		public int Figure_sub {
			get { return m_Figure_sub; }
		}

		public float Scale {
			get { return m_Scale; }
		}

		public ushort SortNo {
			get { return m_SortNo; }
		}

		public eSamurai Figure_samurai {
			get { return (eSamurai)m_Param.Figure_samurai; }
		}

		public eWeapon Figure_weapon {
			get { return (eWeapon)m_Param.Figure_weapon; }
		}

		/// <summary>
		/// The masked getters from here to TotalPower return Xor of the stored field, undoing the
		/// Xor applied when load read it.
		/// </summary>
		public int HPMax {
			get { return Xor(m_Param.HPMax); }
		}

		public int MPMax {
			get { return Xor(m_Param.MPMax); }
		}

		public int Atk {
			get { return Xor(m_Param.Atk); }
		}

		public int Def {
			get { return Xor(m_Param.Def); }
		}

		public int MAtk {
			get { return Xor(m_Param.MAtk); }
		}

		public int MDef {
			get { return Xor(m_Param.MDef); }
		}

		public int Agi {
			get { return Xor(m_Param.Agi); }
		}

		public int Luck {
			get { return Xor(m_Param.Luck); }
		}

		public int Faith {
			get { return Xor(m_Param.Faith); }
		}

		public int Care {
			get { return Xor(m_Param.Care); }
		}

		public int Sp_Atk {
			get { return Xor(m_Param.Sp_Atk); }
		}

		public int Sp_Def {
			get { return Xor(m_Param.Sp_Def); }
		}

		public int Sp_MAtk {
			get { return Xor(m_Param.Sp_MAtk); }
		}

		public int Sp_MDef {
			get { return Xor(m_Param.Sp_MDef); }
		}

		public int CPMax {
			get { return Xor(m_Param.CPMax); }
		}

		public int CPDefault {
			get { return Xor(m_Param.CPDefault); }
		}

		public int CPGain {
			get { return Xor(m_Param.CPGain); }
		}

		public int TotalPower {
			get { return Xor(m_Param.TotalPower); }
		}

        /// <summary>
        /// Exp and the plain getters after it return the stored value directly, because load did
        /// not mask those fields.
        /// </summary>
        public int Exp {
            get { return m_Param.Exp; }
        }

		public int ActCycle {
			get { return m_Param.ActCycle; }
		}

		public eWeaponType WeaponTypeDemo {
			get { return m_Param.WeaponType; }
		}

		/// <summary>
		/// Returns the internal array itself, so writes by a caller change this enemy's data, or
		/// the shared dummy for a disabled entry.
		/// </summary>
		public bool[] WeakElement {
			get { return m_Param.WeakElement; }
		}

		public bool PatternFix {
			get { return m_Param.PatternFix; }
		}

		public eBattleDownType DownType {
			get { return m_Param.DownType; }
		}

		public int DownParam {
			get { return m_Param.DownParam; }
		}

		public bool HPCostFree {
			get { return m_Param.HPCostFree; }
		}

		public bool CPInfinity {
			get { return m_Param.CPInfinity; }
		}

		public eEnemyThink EnemyThink {
			get { return m_Param.EnemyThink; }
		}

		/// <summary>
		/// (int)e is used directly as the index, so a value outside 0..WeakElementMax-1 throws
		/// IndexOutOfRangeException; the same holds for the other element getters, and for
		/// getAntiStatus outside 0..eAntiStatus.Max-1.
		/// </summary>
		public int getResistElement(eElement e) {
			int element = (int)e;
			return Xor(m_Param.ResistElement[element]);
		}

		public int getAbsorptionElement(eElement e) {
			int element = (int)e;
			return Xor(m_Param.AbsorptionElement[element]);
		}

		public int getReflexElement(eElement e) {
			int element = (int)e;
			return Xor(m_Param.ReflexElement[element]);
		}

		public int getAntiStatus(eAntiStatus st) {
			int status = (int)st;
			return Xor(m_Param.AntiStatus[status]);
		}

		/// <summary>
		/// Out-of-range indexes yield eEnemyAction.None instead of throwing.
		/// </summary>
		public eEnemyAction getEnemyAction(int index) {
			if(index < 0 || index >= EnemyActionMax) return eEnemyAction.None;
			return m_Param.EnemyAction[index];
		}

		/// <summary>
		/// Wraps index into 0..TurnMax-1 before choosing a table: with TurnMax 10, -3 becomes 7 and
		/// 23 becomes 3. A hpRate of 0.45 then reads TurnA, and a NaN rate fails both comparisons
		/// and falls through to TurnB.
		/// </summary>
		public eEnemyAction getTurn(int index, float hpRate) {
			int checkIndex = index;
			while(checkIndex < 0) checkIndex = checkIndex + TurnMax;
			if(checkIndex >= TurnMax) checkIndex = checkIndex % TurnMax;

			if(hpRate >= HpRateUpper) return m_Param.Turn[checkIndex];
			if(hpRate >= HpRateLower) return m_Param.TurnA[checkIndex];
			return m_Param.TurnB[checkIndex];
		}

		/// <summary>
		/// 敵が持っている行動の中に物理攻撃があるかどうかを返します。
		/// 無い場合は eEnemyAction.None が返ってきます
		/// </summary>
		public eEnemyAction getEnemyActionPhysicalAttack() {
			// Scans the slots in order and returns the first whose action data exists and is
			// physical, so slot order decides which action wins.
			foreach (eEnemyAction action in m_Param.EnemyAction) {
				cEnemyActionData actionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(action);
				if (actionData == null) continue;
				if (!actionData.isPhysicalAttack) continue;
				return action;
			}
			return eEnemyAction.None;
		}

		/// <summary>
		/// 敵が持っている行動の中に物理攻撃があるかどうかを返します。
		/// </summary>
		public cEnemyActionData getEnemyActionDataPhysicalAttack() {
			// Same scan as getEnemyActionPhysicalAttack, but yields the data record, or null when
			// no slot qualifies.
			foreach (eEnemyAction action in m_Param.EnemyAction) {
				cEnemyActionData actionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(action);
				if (actionData == null) continue;
				if (!actionData.isPhysicalAttack) continue;
				return actionData;
			}
			return null;
		}

		/// <summary>
		/// 敵が持っている行動の中に防御があるかどうかを返します。
		/// </summary>
		public eEnemyAction getEnemyActionGuard() {
			// First guard action in slot order; slots with no action data are skipped.
			foreach (eEnemyAction action in m_Param.EnemyAction) {
				cEnemyActionData actionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(action);
				if (actionData == null) continue;
				if (!actionData.isGuard) continue;
				return action;
			}
			return eEnemyAction.None;
		}

		/// <summary>
		/// 敵が持っている行動の中に防御があるかどうかを返します。
		/// </summary>
		public cEnemyActionData getEnemyActionDataGuard() {
			foreach (eEnemyAction action in m_Param.EnemyAction) {
				cEnemyActionData actionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(action);
				if (actionData == null) continue;
				if (!actionData.isGuard) continue;
				return actionData;
			}
			return null;
		}

		/// <summary>
		/// Out-of-range indexes yield eEnemySkill.None instead of throwing.
		/// </summary>
		public eEnemySkill getEnemySkill(int index) {
			if (index < 0 || index >= EnemySkillMax) return eEnemySkill.None;
			return m_Param.EnemySkill[index];
		}

		/// <summary>
		/// True when ResistanceDamageData's rate for the element is above 100; only the element
		/// decides the answer here.
		/// </summary>
		public bool checkWeakElement(eElement element) {
			return ResistanceDamageData.getResistanceElement(element) > 100;
		}

		/// <summary>
		/// AntiStatus Down percentage scaled to a fraction: a stored 40 gives 0.4.
		/// </summary>
		public float ResistDown {
			get { return getAntiStatus(eAntiStatus.Down) * 0.01f; }
		}

		/// <summary>
		/// Reads fields in the exact order of the binary record, starting with the part base.load
		/// consumes, so reordering any read shifts every later value. The header is read for every
		/// entry and a disabled entry returns right after it. Scale is stored in hundredths, so 150
		/// becomes 1.5, and the name key pads the ID to three digits, e.g. ID 7 gives
		/// CommonEnemyName007.
		/// </summary>
		public void load(eEnemy id, cBinaryReader reader) {
			base.load(reader);

			m_ID = id;
			m_Name = Text.Get(string.Format("CommonEnemyName{0:000}", (int)m_ID));
			m_Enable = reader.getByte() == 1;
			m_Boss = (eBossEnemy)reader.getByte();
			m_Element = (eElement)reader.getByte();
			m_Figure = (eEnemyFigure)reader.getByte();
			m_Figure_sub = reader.getByte();
			m_Scale = reader.getShort() * 0.01f;
			m_SortNo = reader.getUShort();
			if (!m_Enable) {
				m_Param = m_DummyParam;
				return;
			}

			m_Param = new cEnemyParamData();
			// Stats are masked as they are stored; the getters reverse it.
			m_Param.HPMax = Xor(reader.getInt());
			m_Param.MPMax = Xor(reader.getInt());
			m_Param.Atk = Xor(reader.getInt());
			m_Param.Def = Xor(reader.getInt());
			m_Param.MAtk = Xor(reader.getInt());
			m_Param.MDef = Xor(reader.getInt());
			m_Param.Agi = Xor(reader.getInt());
			m_Param.Luck = Xor(reader.getInt());
			m_Param.Faith = Xor(reader.getInt());
			m_Param.Care = Xor(reader.getInt());
			m_Param.Sp_Atk = Xor(reader.getInt());
			m_Param.Sp_Def = Xor(reader.getInt());
			m_Param.Sp_MAtk = Xor(reader.getInt());
			m_Param.Sp_MDef = Xor(reader.getInt());
            m_Param.Exp = reader.getInt();
			// Action, turn and skill lists are fixed runs of ushort values whose counts come from
			// the static maxima.
			for (int i = 0; i < EnemyActionMax; ++i) {
				m_Param.EnemyAction[i] = (eEnemyAction)reader.getUShort();
			}
			for (int i = 0; i < TurnMax; ++i) {
				m_Param.Turn[i] = (eEnemyAction)reader.getUShort();
			}
			for (int i = 0; i < TurnMax; ++i) {
				m_Param.TurnA[i] = (eEnemyAction)reader.getUShort();
			}
			for (int i = 0; i < TurnMax; ++i) {
				m_Param.TurnB[i] = (eEnemyAction)reader.getUShort();
			}
			m_Param.ActCycle = reader.getUShort();
			m_Param.WeaponType = (eWeaponType)reader.getShort();
			m_Param.Figure_samurai = reader.getUShort();
			m_Param.Figure_weapon = reader.getUShort();
			for (int i = 0; i < EnemySkillMax; ++i) {
				m_Param.EnemySkill[i] = (eEnemySkill)reader.getUShort();
			}
			for (int i = 0; i < WeakElementMax; ++i) {
				m_Param.WeakElement[i] = (reader.getByte() == 1);
			}
			for (int i = 0; i < WeakElementMax; ++i) {
				// Element and anti-status values are single bytes, so each lies in 0..255 before
				// masking.
				m_Param.ResistElement[i] = Xor(reader.getByte());
			}
			for (int i = 0; i < WeakElementMax; ++i) {
				m_Param.AbsorptionElement[i] = Xor(reader.getByte());
			}
			for (int i = 0; i < WeakElementMax; ++i) {
				m_Param.ReflexElement[i] = Xor(reader.getByte());
			}
			for (int i = 0; i < (int)eAntiStatus.Max; ++i) {
				m_Param.AntiStatus[i] = Xor(reader.getByte());
			}
			m_Param.PatternFix = (reader.getByte() == 1);
			m_Param.DownType = (eBattleDownType)reader.getByte();
			m_Param.DownParam = reader.getInt();
			m_Param.HPCostFree = (reader.getByte() == 1);
			m_Param.CPInfinity = (reader.getByte() == 1);
			m_Param.CPMax = Xor(reader.getInt());
			m_Param.CPDefault = Xor(reader.getInt());
			m_Param.CPGain = Xor(reader.getInt());
			m_Param.EnemyThink = (eEnemyThink)reader.getUShort();
			// TotalPower is read as a ushort, unlike the int CP values before it.
			m_Param.TotalPower = Xor(reader.getUShort());
		}

		/// <summary>
		/// Builds enemy_&lt;figure&gt;_&lt;element&gt;_&lt;H|N&gt;: Figure 12 with Fire and
		/// Figure_sub 1 gives enemy_0012_fire_H; elements other than the six listed map to none,
		/// and any Figure_sub other than 1 gives N.
		/// </summary>
		public string PrefabName {
			get {
				string element;
				switch (Element) {
				case eElement.Fire:		element = "fire";		break;
				case eElement.Water:	element = "water";		break;
				case eElement.Thunder:	element = "thunder";	break;
				case eElement.Wind:		element = "wind";		break;
				case eElement.Light:	element = "light";		break;
				case eElement.Dark:		element = "dark";		break;
				default:				element = "none";		break;
				}
				string figure_sub;
				if(Figure_sub == 1) {
					figure_sub = "H";
				}else {
					figure_sub = "N";
				}
				return string.Format("enemy_{0:D4}_{1}_{2}", (int)Figure, element, figure_sub);
			}
		}

		/// <summary>
		/// Rolls an integer from 0 to 99 and succeeds when it is below the percentage, so 0 never
		/// succeeds, 30 succeeds on 30 of 100 rolls, and 100 or more always succeeds.
		/// </summary>
		public bool checkAntiStatus(eAntiStatus anti) {
			int		per = getAntiStatus(anti);

			// 0 〜 99 の乱数
			return (UnityEngine.Random.Range(0, 100) < per);
		}

		/// <summary>
		/// Full resistance only: true when the value is exactly 100, where checkAntiStatus rolls
		/// against it instead.
		/// </summary>
		public bool checkResistStatus(eAntiStatus anti) {
			if(getAntiStatus(anti) == 100) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Local reference counts kept alongside each atlas's own count.
		/// </summary>
		int					m_AtlasRefer = 0;
		cUIAtlas			m_AtlasAsset = null;
		int					m_ThumbAtlasRefer = 0;
		cUIAtlas			m_ThumbAtlasAsset = null;
		
		public cUIAtlas AtlasAsset { set { m_AtlasAsset = value; } get { return m_AtlasAsset; } }
		public cUIAtlas ThumbAtlasAsset { set { m_ThumbAtlasAsset = value; } get { return m_ThumbAtlasAsset; } }

		/// <summary>
		/// Coroutine that raises the local count at once, then either loads Actor2D/ plus
		/// PrefabNameActor2DPath, yielding each frame until loading ends and releasing the loader
		/// after taking its atlas, or adds a reference to the atlas already held.
		/// </summary>
		public IEnumerator loadAtlas() {
			++m_AtlasRefer;
			if (AtlasAsset == null) {
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				string name = PrefabNameActor2DPath;

				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/" + name);
				while (sync.IsLoading) {
					yield return null;
				}
				AtlasAsset = sync.UIAtlas;
				sync.Release();
			} else {
				AtlasAsset.AddReference();
			}
		}

		/// <summary>
		/// Null until loadAtlas has finished or an atlas has been assigned.
		/// </summary>
		public UIAtlas getAtlas() {
			return AtlasAsset != null ? AtlasAsset.UIAtlas : null;
		}

		/// <summary>
		/// Releases one reference on the atlas; if its own count reaches 0, the atlas and local
		/// count are cleared. Otherwise the local count is lowered, and when it reaches 0 the atlas
		/// is dropped from this object.
		/// </summary>
		public void releaseAtlas() {
			if (AtlasAsset != null) {
				int refer = AtlasAsset.Release();
				if (refer == 0) {
					AtlasAsset = null;
					m_AtlasRefer = 0;
				}
			}
			if (m_AtlasRefer > 0) {
				--m_AtlasRefer;
				if (m_AtlasRefer == 0) {
					AtlasAsset = null;
				}
			}
		}

		/// <summary>
		/// Same flow as loadAtlas for the thumbnail atlas, using PrefabNameActor2DThumbPath.
		/// </summary>
		public IEnumerator loadThumbAtlas() {
			++m_ThumbAtlasRefer;
			if (ThumbAtlasAsset == null) {
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				string name = PrefabNameActor2DThumbPath;

				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/" + name);
				while (sync.IsLoading) {
					yield return null;
				}
				ThumbAtlasAsset = sync.UIAtlas;
				sync.Release();
			} else {
				ThumbAtlasAsset.AddReference();
			}
		}

		/// <summary>
		/// Adds one to both counts only when the thumbnail atlas is already present; otherwise
		/// returns false and leaves the counts unchanged.
		/// </summary>
		public bool isLoadedThumbAtlasAndAddRefer() {
			if(m_ThumbAtlasAsset == null) return false;
			++m_ThumbAtlasRefer;
			m_ThumbAtlasAsset.AddReference();
			return true;
		}

		public UIAtlas getThumbAtlas() {
			return ThumbAtlasAsset != null ? ThumbAtlasAsset.UIAtlas : null;
		}

		/// <summary>
		/// Mirrors releaseAtlas for the thumbnail atlas and its count.
		/// </summary>
		public void releaseThumbAtlas() {
			if (ThumbAtlasAsset != null) {
				int refer = ThumbAtlasAsset.Release();
				if (refer == 0) {
					ThumbAtlasAsset = null;
					m_ThumbAtlasRefer = 0;
				}
			}
			if (m_ThumbAtlasRefer > 0) {
				--m_ThumbAtlasRefer;
				if (m_ThumbAtlasRefer == 0) {
					ThumbAtlasAsset = null;
				}
			}
		}

		//モデルデータのパス名
		public string PrefabNamePath {
			// Enemy figures map to Actor/Enemy/<PrefabName>/<PrefabName>. Otherwise a samurai
			// model is used: without a param manager the path comes from Figure_samurai alone, so
			// 123 gives Actor/Samurai/samurai_0123/samurai_0123; with one, a temporary cSamurai is
			// built, given the weapon only when Figure_weapon is above 0, and its data supplies
			// the path.
			get {
				if(Figure > eEnemyFigure.None) {
					string name = PrefabName;
					return string.Format("Actor/Enemy/{0}/{0}", name);
				}else {
					cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
					if(paramManager == null) {
						string sName = string.Format("samurai_{0:0000}", m_Param.Figure_samurai);
						return string.Format("Actor/Samurai/{0}/{0}", sName);
					}else {
						cSamuraiData samuraiData = paramManager.getSamuraiData((eSamurai)m_Param.Figure_samurai);
						cSamurai samurai = new cSamurai(samuraiData);
						if(m_Param.Figure_weapon > 0) {
							cWeapon weapon = new cWeapon((eWeapon)m_Param.Figure_weapon);
							samurai.setWeapon(weapon);
						}
						return samuraiData.getActorPath(samurai);
					}
				}
			}
		}

		// アトラスファイル名
		public string PrefabNameActor2DPath {
			// Samurai atlases sit in folders grouped by tens: Figure_samurai 123 gives
			// Samurai/samurai_0120/samurai_0123, while enemy figure 12 with PrefabName
			// enemy_0012_fire_N gives Enemy/enemy_0012/enemy_0012_fire_N.
			get {
				if(Figure > eEnemyFigure.None) {
					string name = PrefabName;
					return string.Format("Enemy/enemy_{0:0000}/{1}", (int)Figure, name);
				}else {
					return string.Format("Samurai/samurai_{0:0000}/samurai_{1:0000}", (m_Param.Figure_samurai / 10) * 10, m_Param.Figure_samurai);
				}
			}
		}

		// アトラスファイル名
		public string PrefabNameActor2DThumbPath {
			// Thumbnails group samurai by hundreds, so 123 gives
			// SamuraiThumb/samurai_0100/samurai_0123_s; enemy names gain an _s suffix under
			// EnemyThumb.
			get {
				if(Figure > eEnemyFigure.None) {
					string name = PrefabName + "_s";
					return string.Format("EnemyThumb/enemy_{0:0000}/{1}", (int)Figure, name);
				}else {
					return string.Format("SamuraiThumb/samurai_{0:0000}/samurai_{1:0000}_s", (m_Param.Figure_samurai / 100) * 100, m_Param.Figure_samurai);
				}
			}
		}

		//参照カウントを増加させる（自力ロード用）
		public void AddReferenceAtlas() {
			// Does nothing while no atlas is held, so both counts only rise for an atlas already
			// assigned.
			if (AtlasAsset != null) {
				AtlasAsset.AddReference();
				++m_AtlasRefer;
			}
		}

		public void AddReferenceThumbAtlas() {
			if (ThumbAtlasAsset != null) {
				ThumbAtlasAsset.AddReference();
				++m_ThumbAtlasRefer;
			}
		}
	}
}
