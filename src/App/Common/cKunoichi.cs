/*
 * Wraps a ninja's base data (m_Data) with per-player state: grade, equipped weapon, six equipment
 * flags, skin, MP and per-samurai intimacy values and limits. One constructor starts from base
 * data with full MP; the other looks the data up by the network parameter's ID and fills the state
 * through update, which rejects a mismatched ID. Stat boosts add the grade data's values, fetched
 * through a lazily cached cGameParamManager, to the equipped weapon's values, and the _Disp
 * variants divide by ten. Skills and commands unlock once Grade reaches the level stored in the
 * data, and the atlas methods forward to m_Data.
 */
namespace Samurai.App.Common {
	using System;
	using System.Collections;
	using System.Collections.Generic;
    using System.Linq;
	using Samurai.Network;
	using UnityEngine;

	/// <summary>忍者クラス</summary>
	public class cKunoichi {
		/// <summary>作成</summary>
		/// <param name="data">データ</param>
		public cKunoichi(cKunoichiData data) {
			// This path does not call update, so Grade, weapon, skin and equipment flags keep
			// their defaults and MP starts at the grade-0 maximum.
			this.m_Data = data;

			// The Life setter ignores its value; Life always reads LifeMax.
			this.Life = this.LifeMax;
			this.MP = this.MPMax;

			// フィールドスキルをロード
			this.m_FieldKunoichiSkill = new Samurai.App.Field.cFieldKunoichiSkill(this);
		} // public cKunoichi(cKunoichiData data) {

		/// <summary>作成</summary>
		/// <param name="param">パラメータ</param>
		public cKunoichi(cKunoichiParam param) {
			// The data is chosen by param.ID, so the ID check inside update passes unless the
			// manager returns data with another ID or null.
			this.m_Data = cGameManager.GetInstance().ParamManager.getKunoichiData((eKunoichi)param.ID);
			// Fresh dictionaries replace the ones from the field initialisers; both start empty.
			this.m_IntimacyList = new Dictionary<int, int>();
			this.m_LimitList = new Dictionary<int, bool>();
			// update sets grade, weapon, skin and equipment flags; MP is not assigned on this path
			// so m_MP keeps its default, and the field skill object is created on first use of
			// FieldKunoichiSkill.
			this.update(param);
		} // public cKunoichi(cKunoichiParam param) {

		private int Xor(int count) {
			// Applying the mask twice returns the original value, so the same call encodes on
			// write and decodes on read; with XorMask at 0 the stored value equals the real one,
			// and changing XorMask while values are stored makes them read back differently.
			return (count ^ cKunoichi.XorMask);
		}

		/// <summary>経験値</summary>
		public int Exp {
			get {
				return this.m_Exp;
			}
			set {
				this.m_Exp = value;
			}
		}

		/// <summary>体力</summary>
		public int Life {
			get {
				return this.LifeMax;
			}
			set {
			}
		}

		/// <summary>体力最大</summary>
		public int LifeMax {
			get {
				// Example: Life 100, LifeGrow 5 and Grade 3 give 100 + 15 = 115.
				return this.m_Data.Life + (this.m_Data.LifeGrow * this.Grade);
			}
		}

		/// <summary>忍術気力</summary>
		public int MP {
			get {
				// Decodes the masked field written by the setter.
				return this.Xor(this.m_MP);
			}
			set {
				// Values are clamped before encoding: with MPMax 40, setting 55 stores 40 and
				// setting -3 stores 0.
				if (value > this.MPMax) {
					value = this.MPMax;
				} else if (value < 0) {
					value = 0;
				}

				this.m_MP = this.Xor(value);
			}
		}

		/// <summary>忍術気力最大</summary>
		public int MPMax {
			get {
				// Grows linearly with Grade in the same way as LifeMax.
				return this.m_Data.Mp + (this.m_Data.MpGrow * this.Grade);
			}
		}

		/// <summary>体力比率</summary>
		public float LifeRate {
			get {
				// Constant, consistent with Life always equalling LifeMax.
				return 1;
			}
		}

		public int Grade {
			get {
				return this.m_Grade;
			}
			set { this.m_Grade = value; }
		}
		
		/// <summary>HP加算値</summary>
		public int HPBoost {
			get {
				// Every boost below follows this pattern: when there is no grade data the result
				// is 0 even with a weapon equipped, otherwise the grade value and the weapon value
				// are summed.
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.HP;
				}
				// Example: a grade Hp of 30 plus weapon HP of 12 gives 42.
				return (gradeData.Hp + weaponBoost);
			}
		}
		/// <summary>BP加算値</summary>
		public int MPBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.MP;
				}
				return (gradeData.Mp + weaponBoost);
			}
		}
		/// <summary>物理攻撃力加算値</summary>
		public int AtkBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Atk;
				}
				return (gradeData.Pattack + weaponBoost);
			}
		}
		/// <summary>物理防御力加算値</summary>
		public int DefBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Def;
				}
				return (gradeData.Pguard + weaponBoost);
			}
		}
		/// <summary>魔法攻撃力加算値</summary>
		public int MAtkBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.MAtk;
				}
				return (gradeData.Mattack + weaponBoost);
			}
		}
		/// <summary>魔法防御力加算値</summary>
		public int MDefBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.MDef;
				}
				return (gradeData.Mguard + weaponBoost);
			}
		}
		/// <summary>物理攻撃力クリティカル率加算値</summary>
		public int AtkCrtBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Sp_Atk;
				}
				return (gradeData.Pacrt + weaponBoost);
			}
		}
		/// <summary>物理防御力クリティカル率加算値</summary>
		public int DefCrtBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Sp_Def;
				}
				return (gradeData.Pgcrt + weaponBoost);
			}
		}
		/// <summary>魔法攻撃力クリティカル率加算値</summary>
		public int MAtkCrtBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Sp_MAtk;
				}
				return (gradeData.Macrt + weaponBoost);
			}
		}
		/// <summary>魔法防御力クリティカル率加算値</summary>
		public int MDefCrtBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Sp_MDef;
				}
				return (gradeData.Mgcrt + weaponBoost);
			}
		}
		/// <summary>素早さ加算値</summary>
		public int AgiBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Agi;
				}
				return (gradeData.Speed + weaponBoost);
			}
		}
		/// <summary>運勢加算値</summary>
		public int LuckBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Luck;
				}
				return (gradeData.Luc + weaponBoost);
			}
		}
		/// <summary>信心加算値</summary>
		public int FaithBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Faith;
				}
				return (gradeData.Faith + weaponBoost);
			}
		}
		/// <summary>醫療力加算値</summary>
		public int HealBoost {
			get {
				var gradeData = this.getGradeData();
				if (gradeData == null) {
					return 0;
				}
				var weaponBoost = 0;
				if (this.IsWeaponEquip) {
					weaponBoost = this.Weapon.Care;
				}
				return (gradeData.Heal + weaponBoost);
			}
		}
		/// <summary>HP加算値表示</summary>
		public float HPBoost_Disp {
			get {
				// Boost values are kept in tenths, so HPBoost 25 displays as 2.5; every _Disp
				// property below uses the same scale.
				return (1.0f * this.HPBoost) / 10.0f;
			}
		}
		/// <summary>BP加算値表示</summary>
		public float MPBoost_Disp {
			get {
				return (1.0f * this.MPBoost) / 10.0f;
			}
		}
		/// <summary>物理攻撃力加算値</summary>
		public float AtkBoost_Disp {
			get {
				return (1.0f * this.AtkBoost) / 10.0f;
			}
		}
		/// <summary>物理防御力加算値表示</summary>
		public float DefBoost_Disp {
			get {
				return (1.0f * this.DefBoost) / 10.0f;
			}
		}
		/// <summary>魔法攻撃力加算値表示</summary>
		public float MAtkBoost_Disp {
			get {
				return (1.0f * this.MAtkBoost) / 10.0f;
			}
		}
		/// <summary>魔法防御力加算値表示</summary>
		public float MDefBoost_Disp {
			get {
				return (1.0f * this.MDefBoost) / 10.0f;
			}
		}
		/// <summary>物理攻撃力クリティカル率加算値表示</summary>
		public float AtkCrtBoost_Disp {
			get {
				return (1.0f * this.AtkCrtBoost) / 10.0f;
			}
		}
		/// <summary>物理防御力クリティカル率加算値表示</summary>
		public float DefCrtBoost_Disp {
			get {
				return (1.0f * this.DefCrtBoost) / 10.0f;
			}
		}
		/// <summary>魔法攻撃力クリティカル率加算値表示</summary>
		public float MAtkCrtBoost_Disp {
			get {
				return (1.0f * this.MAtkCrtBoost) / 10.0f;
			}
		}
		/// <summary>魔法防御力クリティカル率加算値表示</summary>
		public float MDefCrtBoost_Disp {
			get {
				return (1.0f * this.MDefCrtBoost) / 10.0f;
			}
		}
		/// <summary>素早さ加算値</summary>
		public float AgiBoost_Disp {
			get {
				return (1.0f * this.AgiBoost) / 10.0f;
			}
		}
		/// <summary>運勢加算値</summary>
		public float LuckBoost_Disp {
			get {
				return (1.0f * this.LuckBoost) / 10.0f;
			}
		}
		/// <summary>信心加算値</summary>
		public float FaithBoost_Disp {
			get {
				return (1.0f * this.FaithBoost) / 10.0f;
			}
		}
		/// <summary>醫療力加算値</summary>
		public float HealBoost_Disp {
			get {
				return (1.0f * this.HealBoost) / 10.0f;
			}
		}

		/// <summary>ＩＤ</summary>
		public eKunoichi ID {
			get {
				return this.m_Data.ID;
			}
		}

		/// <summary>名前</summary>
		public string Name {
			get {
				return this.m_Data.Name;
			}
		}

		/// <summary>名前アルファベット</summary>
		public string NameAlphabet {
			get {
				return this.m_Data.NameAlphabet;
			}
		}

		/// <summary>属性</summary>
		public eElement Element {
			get {
				return this.m_Data.Element;
			}
		}

		/// <summary>大きさ</summary>
		public float Scale {
			get {
				return this.m_Data.Scale;
			}
		}

		/// <summary>使用武器制限</summary>
		public eWeaponType WeaponType {
			get {
				return this.m_Data.WeaponType;
			}
		}

		/// <summary>装備可能武器</summary>
		public eWeaponType WeaponEquipType {
			get {
				return this.m_Data.WeaponEquipType;
			}
		}

		/// <summary>追跡</summary>
		public eKunoichiPursuit Pursuit {
			get {
				return this.m_Data.Pursuit;
			}
		}

		/// <summary>忍者スキンＩＤ</summary>
		public eKunoichiSkinItem Skin {
			get { return this.m_Skin; }
			set { this.m_Skin = value; }
		}

		/// <summary>スキルを取得</summary>
		/// <param name="index">０…２</param>
		/// <returns>取得したスキル（覚えていない場合は<c>eKunoichiSkill.None</c>）</returns>
		public eKunoichiSkill getSkill(int index) {
			// Example: a skill whose required level is 2 is returned once Grade is 2 or more, and
			// None before that; the index goes to the data with no range check here.
			if (this.Grade >= m_Data.getSkillLevel(index)) {
				return m_Data.getSkill(index);
			} else {
				return eKunoichiSkill.None;
			}
		}

		public int getFieldSkillNum() {
			int count = 0;
			// Counts unlocked field skills from HomeSkillMax upward and stops at the first None,
			// so a locked slot hides any later unlocked ones.
			for (int i = cKunoichiData.HomeSkillMax; i < cKunoichiData.SkillMax; ++i) {
				if (this.getSkill(i) != eKunoichiSkill.None) {
					++count;
				} else {
					break;
				}
			}
			return count;
		}

		/// <summary>コマンドを取得</summary>
		/// <param name="index">０…５</param>
		/// <returns>取得したコマンド（覚えていない場合は<c>eKunoichiCommand.None</c>）</returns>
		public eKunoichiCommand getCommand(int index) {
			// Index 6 always yields No001 whatever the grade; other indices outside 0 to
			// CommandMax - 1 yield None.
			if(index == 6) {
				return eKunoichiCommand.No001;
			}
			if (0 <= index && index < cKunoichiData.CommandMax) {
				if (this.Grade >= m_Data.getCommandLevel(index)) {
					return m_Data.getCommand(index);
				}
			}

			return eKunoichiCommand.None;
		}

		public int getCommandNum() {
			int count = 0;
			// Counts consecutive unlocked commands from slot 0 and stops at the first gap.
			for (int i = 0; i < cKunoichiData.CommandMax; ++i) {
				if (this.getCommand(i) != eKunoichiCommand.None) {
					++count;
				} else {
					break;
				}
			}
			return count;
		}

		/// <summary>コマンドを取得（バトル用）
		/// バトルにこないときもあるため</summary>
		/// <param name="index">０…．．．</param>
		/// <returns>取得したコマンド（覚えていない場合は<c>eKunoichiCommand.None</c>）</returns>
		public eKunoichiCommand getCommandFromBattle(int index) {
			// Battle indices are shifted: 0 is the basic No001 command, 1 returns Max, and from 2
			// on the data slot is index - 2.
			if( index == 0 ){
				// 攻撃CMDはここでとってくる
				return eKunoichiCommand.No001;
			} else if( index == 1 ){
				// ■ストーリークリアるまで敵使用コマンドはなにが入っても無効（→ちゃんと出る）
				return eKunoichiCommand.Max;
			}
			// bufの最初にいつもnoneが入るから２
			else if (2 <= index && index < 2 + cKunoichiData.CommandMax) {
				// Example: battle index 3 reads data command 1 and is returned only when Grade
				// reaches that command's level.
				if (this.Grade >= m_Data.getCommandLevel(index-2)) {
					return m_Data.getCommand(index - 2);
				}
			}

			return eKunoichiCommand.None;
		}

		/// <summary>コマンドのインデックスを取得</summary>
		/// <param name="cmd">ＣＭＤ</param>
		/// <returns>インデックス（見つからなかったら-1）</returns>
		public int getCommandIndex(eKunoichiCommand cmd) {
			// None is rejected first because locked slots also report None and would otherwise
			// match the first locked slot.
			if (cmd == eKunoichiCommand.None) {
				return -1;
			}

			// Returns the first slot holding the command, counting only slots unlocked at the
			// current Grade.
			for (int i = 0; i < cKunoichiData.CommandMax; ++i) {
				if (cmd == this.getCommand(i)) {
					return i;
				}
			}

			return -1;
		}

		/// <summary>コマンドのインデックスを取得</summary>
		/// <param name="data">ＣＭＤ</param>
		/// <returns>インデックス（見つからなかったら-1）</returns>
		public int getCommandIndex(cKunoichiCommandData data) {
			// A null data object is treated like an unknown command.
			if (data == null) {
				return -1;
			}

			return this.getCommandIndex(data.ID);
		}

		/// <summary>フィールド忍法</summary>
		public Samurai.App.Field.cFieldKunoichiSkill FieldKunoichiSkill {
			get {
				// Created on demand, so the parameter constructor, which does not build it, still
				// gets one.
				if (m_FieldKunoichiSkill == null) {
					this.m_FieldKunoichiSkill = new Samurai.App.Field.cFieldKunoichiSkill(this);
				}

				return this.m_FieldKunoichiSkill;
			}
			set { this.m_FieldKunoichiSkill = value; }
		}

		/// <summary>クエスト参加中</summary>
		public bool InQuest {
			get { return this.m_InQuest; }
			set { this.m_InQuest = value; }
		}

		/// <summary>パラメーター初期化</summary>
		public void initializeParam() {
			// Resets field skills and the quest flag, then refills MP to the current grade's
			// maximum.
			this.FieldKunoichiSkill.initialize();
			this.m_InQuest = false;

			this.MP = this.MPMax;

		} // public void initializeParam() {

		/// <summary>続けるによる行動力増加</summary>
		public void addContinueMp() {
			// Continuing refills MP completely rather than adding a fixed amount.
			this.MP = this.MPMax;
		}
		
		// データ
		public cKunoichiData Data { get { return m_Data; } }

		public cKunoichi clone() {
			// Only the base data is carried over: the clone has grade 0, no weapon, cleared
			// equipment flags, no intimacy entries and full MP for grade 0.
			cKunoichi clone = new cKunoichi(this.m_Data);
			return clone;
		} // public cKunoichi clone() {

		/// <summary>体力比率を取得</summary>
		/// <returns>体力比率</returns>
		private float getLifeRate() {
			// Because Life returns LifeMax this is 1 for any nonzero LifeMax; 0 over 0 gives NaN.
			float rate = (float)this.Life / (float)this.LifeMax;

			return rate;
		} // private float getLifeRate() {

		/// <summary>忍法結果を忍者の状態に反映</summary>
		public void feedbackBattleKunoichiSkill() {
			this.FieldKunoichiSkill.feedbackBattleKunoichiSkill();
		} // public void feedbackBattleKunoichiSkill() {

		public float getKunoichiSkillEnergyDrainLevelRate() {
			return this.FieldKunoichiSkill.getEnergyDrainRate();
		}

		/// <summary>出撃可能かどうか</summary>
		/// <returns>出撃可能なら<c>true</c>、不可能なら<c>false</c></returns>
		public bool GetEnableSortie() {
			bool bResult = true;

			// ライフが1/4未満で出撃不可能
			if (this.getLifeRate() < 0.25f) {
				bResult = false;
			}

			return bResult;
		} // public bool GetEnableSortie() {

		/// <summary>親密度制限を設定する</summary>
		/// <param name="param">親密度パラメータ</param>
		public void SetIntimacyLimit(Samurai.Network.cIntimateParam param) {
			// SamuraiUniqueID and Limit are parallel arrays read by the same index; Dictionary.Add
			// throws ArgumentException for an ID already present, so calling this again for known
			// IDs throws, whereas UpdateIntimacyLimit inserts or overwrites.
			for (int i = 0; i < param.SamuraiUniqueID.Length; i++) {
				var uniqueId = param.SamuraiUniqueID[i];
				var limit = param.Limit[i];
				this.m_LimitList.Add(uniqueId, limit);
			}
		}

		/// <summary>親密度限界を更新する</summary>
		/// <param name="uniqueId">サムライユニークID</param>
		/// <param name="limit">限界フラグ</param>
		public void UpdateIntimacyLimit(eSamurai uniqueId, bool limit) {
			//リストが初期化されているか
			if (!this.m_LimitList.ContainsKey((int)uniqueId)) {
				//新規ユニークでも登録できるようにしておく。
				this.m_LimitList.Add((int)uniqueId, limit);
				return;
			}
			this.m_LimitList[(int)uniqueId] = limit;
		}

		/// <summary>親密度限界を取得する</summary>
		/// <param name="uniqueId">サムライユニークID</param>
		/// <returns>限界かどうかのフラグ</returns>
		public bool GetIntimacyLimit(eSamurai uniqueId) {
			//リストが初期化されているか
			if (!this.m_LimitList.ContainsKey((int)uniqueId)) {
				// A samurai with no recorded limit reads as not at the limit.
				return false;
			}
			return this.m_LimitList[(int)uniqueId];
		}

		/// <summary>親密度を設定する</summary>
		/// <param name="param">　親密度パラメータ</param>
		public void SetIntimacy(Samurai.Network.cIntimateParam param) {
			// Same parallel-array layout and duplicate-key rule as SetIntimacyLimit; each Intimate
			// value is cast to int before storing.
			for (int i = 0; i < param.SamuraiUniqueID.Length; i++) {
				var uniqueId = param.SamuraiUniqueID[i];
				var intimate = param.Intimate[i];
				this.m_IntimacyList.Add(uniqueId, (int)intimate);
			}
		}

		/// <summary>親密度を更新する</summary>
		/// <param name="uniqueId">　サムライのユニークID</param>
		/// <param name="intimate">　親密度</param>
		public void UpdateIntimacy(eSamurai uniqueId, int intimate) {
			//リストが初期化されているか
			if (!this.m_IntimacyList.ContainsKey((int)uniqueId)) {
				//新規ユニークでも登録できるようにしておく。
				this.m_IntimacyList.Add((int)uniqueId, intimate);
				return;
			}
			this.m_IntimacyList[(int)uniqueId] = intimate;
		}

		/// <summary>親密度を取得する</summary>
		/// <param name="uniqueId">　サムライのユニークID</param>
		/// <returns>　親密度（親密度が想定外のClassIDだった場合にはマイナス値が入る）</returns>
		public int GetIntimacy(eSamurai uniqueId) {
			//リストが初期化されているか
			if (!this.m_IntimacyList.ContainsKey((int)uniqueId)) {
				// -1 marks a samurai with no recorded intimacy.
				return -1;
			}
			return this.m_IntimacyList[(int)uniqueId];
		}

		/// <summary>親密度レベルを取得する</summary>
		/// <param name="uniqueId">　サムライのユニークID</param>
		/// <returns>　親密度レベル</returns>
		public int GetIntimacyLevel(eSamurai uniqueId) {
			//リストが初期化されているか
			if (!this.m_IntimacyList.ContainsKey((int)uniqueId)) {
				return -1;
			}

			if (null == this.m_ParamManager) {
				// The manager is fetched from the game manager singleton on first need and cached
				// in m_ParamManager; several methods repeat this check before use.
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			int intimate = this.m_IntimacyList[(int)uniqueId];
			// The raw intimacy value is mapped to a level through the manager's intimacy table.
			int level = this.m_ParamManager.getIntimateDataFromNum((uint)intimate).Level;

			int levelMax = this.m_ParamManager.getIntimacyLevelMax(this.ID, uniqueId);

			// The level is capped by the maximum for this ninja and samurai: level 7 with a
			// maximum of 5 returns 5.
			return (level >= levelMax) ? levelMax : level;
		}

		/// <summary>親密度レベルの上限を取得する</summary>
		/// <param name="uniqueId">　サムライのユニークID</param>
		/// <returns>　親密度レベル上限</returns>
		public int GetIntimacyLevelMax(eSamurai uniqueId) {
			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}
			return this.m_ParamManager.getIntimacyLevelMax(this.ID, uniqueId);
		}

		public int[] GetIntimacyUniqueIds() {
			if (this.m_IntimacyList == null) {
				return null;
			}

			// Returns a new array of the samurai IDs in the dictionary's enumeration order.
			return this.m_IntimacyList.Select(x => x.Key).ToArray();
		}

		/// <summary>武器</summary>
		public cWeapon Weapon {
			get {
				return this.m_Weapon;
			}
			set {
				this.m_Weapon = value;
			}
		} // public cWeapon Weapon {

		/// <summary>何番目の装備品かを取得（0-2:要求装備 3-5:アクササリ）</summary>
		/// <param name="slot">部位番号</param>
		/// <returns>装備の種類</returns>
		public eEquipItem getEquipItem(int slot) {
			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}
			// The grade data's Complist selects the equipment set, and slot then indexes into that
			// set.
			var gradeData = this.m_ParamManager.getKunoichiGradeData(this);
			var equipCompData = this.m_ParamManager.getEquipCompData((eEquipComp)gradeData.Complist);
			return equipCompData.getItem(slot);
		}

		/// <summary>何番目の装備品が所持しているかを取得（0-2:要求装備 3-5:アクササリ）</summary>
		/// <param name="slot">部位番号</param>
		/// <returns>装備していればtrue</returns>
		public bool IsEquipAccessory(int slot) {
			// Reads the array directly with no range check, unlike setEquipItem, so an index
			// outside the array throws IndexOutOfRangeException.
			return this.m_EquipItems[slot];
		}

		/// <summary>　何番目の装備品が所持しているかを登録（0-2:要求装備 3-5:アクササリ）</summary>
		/// <param name="index">部位番号</param>
		/// <param name="enable">装備していればtrue</param>
		public void setEquipItem(int index, bool enable) {
			if (0 <= index && index < 6) {
				// Indices outside 0 to 5 are ignored; after update this array is the same object
				// as param.Equip, so writes here show in that array too.
				this.m_EquipItems[index] = enable;
			}
		}

		/// <summary>出撃可能かどうかの状態をリセットする（階級上昇後に実行する）</summary>
		public void setEquipComp() {
			//階級アップ
			this.m_Grade += 1;
			//装備アイテムを未所持にセットする。
			System.Array.Clear(this.m_EquipItems, 0, 6);
		}

		/// <summary>階級上昇ができるかどうか　Trueで所持装備の階級が上限になっていない　かつ　出撃可能かどうか</summary>
		public bool canGradeUp() {
			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			//階級が最大値かどうか調べる
			bool gradeMax = (this.m_ParamManager.GetGradeMax(this) <= this.Grade);
			//装備が足りているかどうか調べる
			if (this.m_EquipItems.Where(x => !x).Count() != 0) {
				// Any slot still false blocks a grade-up before the maximum grade is considered;
				// with all six true, Grade 4 against a maximum of 5 returns true and Grade 5
				// returns false.
				return false;
			}

			return !gradeMax;
		}

		/// <summary>階級データ(忍ステータス)</summary>
		public cKunoichiGradeData getGradeData(){
			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			// The boost properties check this result for null and report 0 in that case.
			return m_ParamManager.getKunoichiGradeData(this);
		}

		/// <summary>忍術気力比率を取得</summary>
		/// <returns>忍術気力比率</returns>
		public float getMPRate() {
			// MP is clamped to 0 through MPMax, so the rate lies between 0 and 1 when MPMax is
			// positive.
			return (float)this.MP / (float)this.MPMax;
		} // public float getMPRate () {

		/// <summary>複数人格</summary>
		public System.Collections.ArrayList BattleStatusMulti {
			get { return this.m_BattleStatusMulti; }
			set { this.m_BattleStatusMulti = value; }
		}

		/// <summary>温泉演出から始まるデモ再生するか</summary>
		public bool SpaDemo {
			get { return this.m_SpaDemo; }
			set { this.m_SpaDemo = value; }
		}

		/// <summary>The spa she is bathing in, None when she is not.</summary>
		public eSpa Spa {
			get {
				var state = cGameManager.GetInstance().ParamManager.Spa.State;
				// Only one spa state is read: she counts as bathing in No1 when that shared state
				// is bathing and its ninja has her ID, and any other case gives None.
				return (state != null && state.isBathing && state.Kunoichi.ID == this.ID) ? eSpa.No1 : eSpa.None;
			}
		}

		/// <summary>The time her bath ends; now when she is not bathing.</summary>
		public cTime SpaTime {
			get {
				var spa = cGameManager.GetInstance().ParamManager.Spa;
				// Spa is None whenever the state is null, so spa.State is dereferenced only once
				// it is known to be non-null; a missing StartAt also returns a fresh cTime.
				if (this.Spa == eSpa.None || spa.State.StartAt == null) {
					return new cTime();
				}
				cTime end = new cTime(spa.State.StartAt);
				// The end time is a new cTime built from StartAt with the duration from
				// getMinute(eSpa.No1) added.
				end.add(0, 0, spa.getMinute(eSpa.No1), 0);
				return end;
			}
		}

		/// <summary>Whether her life is below its maximum.</summary>
		public bool Tired {
			get { return this.Life < this.LifeMax; }
		}

		/// <summary>癒し計算</summary>
		/// <returns>回復にかかる時間</returns>
		public int cure() {
			return 0;
		} // public int cure() {

		/// <summary>体力回復にかかる時間を取得</summary>
		/// <returns>回復にかかる時間</returns>
		public int FullLifeTime() {
			int nowLife = this.LifeMax - this.Life - 1;

			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			int nowLifeMins = nowLife * this.m_ParamManager.KunoichiLifeRecover;

			//この忍者の体力回復時間を足す
			nowLifeMins += this.cure();

			return nowLifeMins;
		} // public int FullLifeTime() {

		public void updateLife(uint life, string lifeAt) {
			
		} // public void updateLife(uint life, string lifeAt) {

		/// <summary>更新</summary>
		/// <returns>成否</returns>
		public bool update(Samurai.Network.cKunoichiParam param) {
			// Returns false without changing any state when there is no data or the parameter
			// belongs to another ninja.
			if (this.m_Data == null) {
				return false;
			}

			if (this.m_Data.ID != (eKunoichi)param.ID) {
				return false;
			}
			
			// Experience is set to 0 on every update instead of being read from the parameter.
			this.m_Exp = 0;
			// The equipment flag array is taken by reference, not copied.
			this.m_EquipItems = param.Equip;
			if (null == this.m_ParamManager) {
				this.m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			//武器更新
			if (0 < param.Weapon) {
				// A positive serial selects the matching weapon from the player's list and marks
				// it equipped; if no weapon has that serial, FirstOrDefault gives null and she
				// ends up unarmed, and a serial of 0 also means no weapon.
				this.m_Weapon = m_ParamManager.Player.KunoichiWeaponList.FirstOrDefault(x => x.Serial == param.Weapon);
				if (null != m_Weapon) {
					this.m_Weapon.Equip = true;
				}
			} else {
				this.m_Weapon = null;
			}
			this.m_Grade = param.Grade;
			this.m_Skin = (eKunoichiSkinItem)param.Skin;

			return true;
		} // public bool update(cKunoichiParam param) {

		/// <summary>アトラスのロード</summary>
		/// <param name="skinMode">スキンモード</param>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadAtlas(eKunoichiSkinMode skinMode = eKunoichiSkinMode.WithEvent, bool DLCDownloadMode = false) {
			// All atlas methods below forward directly to m_Data, so loading, releasing and
			// reference handling happen there.
			return this.m_Data.loadAtlas(skinMode, DLCDownloadMode);
		} // public System.Collections.IEnumerator loadAtlas() {

		/// <summary>アトラス解放</summary>
		public void releaseAtlas() {
			this.m_Data.releaseAtlas();
		} // public void releaseAtlas() {

		/// <summary>アトラスを取得</summary>
		/// <returns>アトラス</returns>
		public UIAtlas getAtlas() {
			return this.m_Data.getAtlas();
		} // public UIAtlas getAtlas() {

		/// <summary>アトラスの大きさを取得</summary>
		/// <param name="key">アトラス名</param>
		/// <returns>アトラスの大きさ</returns>
		public Vector2 getAtlasSize(string key) {
			return this.m_Data.getAtlasSize(key);
		} // public Vector2 getAtlasSize(string key) {

		/// <summary>リストサムネイルアトラスのロード</summary>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadThumbAtlas(bool DLCDownloadMode = false) {
			return this.m_Data.loadThumbAtlas(DLCDownloadMode);
		} // public System.Collections.IEnumerator loadThumbAtlas() {

		/// <summary>リストサムネイルアトラス解放</summary>
		public void releaseThumbAtlas() {
			this.m_Data.releaseThumbAtlas();
		} // public void releaseThumbAtlas() {

		/// <summary>リストサムネイルアトラスを取得</summary>
		/// <returns>リストサムネイルアトラス</returns>
		public UIAtlas getThumbAtlas() {
			return this.m_Data.getThumbAtlas();
		} // public UIAtlas getThumbAtlas() {

		/// <summary>リストサムネイルアトラスの大きさを取得</summary>
		/// <param name="key">リストサムネイルアトラス名</param>
		/// <returns>リストサムネイルアトラスの大きさ</returns>
		public Vector2 getThumbAtlasSize(string key) {
			return this.m_Data.getThumbAtlasSize(key);
		} // public Vector2 getThumbAtlasSize(string key) {

		/// <summary>ラベルアトラスのロード</summary>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadMarkAtlas(bool DLCDownloadMode = false) {
			return this.m_Data.loadMarkAtlas(DLCDownloadMode);
		} // public System.Collections.IEnumerator loadMarkAtlas() {

		/// <summary>ラベルアトラス解放</summary>
		public void releaseMarkAtlas() {
			this.m_Data.releaseMarkAtlas();
		} // public void releaseMarkAtlas() {

		/// <summary>ラベルアトラスを取得</summary>
		/// <returns>ラベルアトラス</returns>
		public UIAtlas getMarkAtlas() {
			return this.m_Data.getMarkAtlas();
		} // public UIAtlas getMarkAtlas() {

		/// <summary>ラベルアトラスの大きさを取得</summary>
		/// <param name="key">ラベルアトラス名</param>
		/// <returns>ラベルアトラスの大きさ</returns>
		public Vector2 getMarkAtlasSize(string key) {
			return this.m_Data.getMarkAtlasSize(key);
		} // public Vector2 getMarkAtlasSize(string key) {

		/// <summary>ブラーアトラスのロード</summary>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadMarkBlurAtlas(bool DLCDownloadMode = false) {
			return this.m_Data.loadMarkBlurAtlas(DLCDownloadMode);
		} // public System.Collections.IEnumerator loadMarkBlurAtlas() {

		/// <summary>ブラーアトラス解放</summary>
		public void releaseMarkBlurAtlas() {
			this.m_Data.releaseMarkBlurAtlas();
		} // public void releaseMarkBlurAtlas() {

		/// <summary>ブラーアトラスを取得</summary>
		/// <returns>ブラーアトラス</returns>
		public UIAtlas getMarkBlurAtlas() {
			return this.m_Data.getMarkBlurAtlas();
		} // public UIAtlas getMarkBlurAtlas() {

		/// <summary>温泉アトラスのロード</summary>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadSpaAtlas(bool DLCDownloadMode = false) {
			return this.m_Data.loadSpaAtlas(DLCDownloadMode);
		} // public System.Collections.IEnumerator loadSpaAtlas() {

		/// <summary>温泉アトラス解放</summary>
		public void releaseSpaAtlas() {
			this.m_Data.releaseSpaAtlas();
		} // public void releaseSpaAtlas() {

		/// <summary>温泉アトラスを取得</summary>
		/// <returns>温泉アトラス</returns>
		public UIAtlas getSpaAtlas() {
			return this.m_Data.getSpaAtlas();
		} // public UIAtlas getSpaAtlas() {

		/// <summary>温泉アトラスの大きさを取得</summary>
		/// <param name="key">温泉アトラス名</param>
		/// <returns>温泉アトラスの大きさ</returns>
		public Vector2 getSpaAtlasSize(string key) {
			return this.m_Data.getSpaAtlasSize(key);
		} // public Vector2 getSpaAtlasSize(string key) {


		/// <summary>追跡アトラスのロード</summary>
		/// <returns>コルーチン</returns>
		public System.Collections.IEnumerator loadPursuitAtlas(eKunoichiSkinMode skinMode = eKunoichiSkinMode.WithEvent, bool DLCDownloadMode = false) {
			return this.m_Data.loadPursuitAtlas(skinMode, DLCDownloadMode);
		} // public System.Collections.IEnumerator loadPursuitAtlas() {

		/// <summary>追跡アトラス解放</summary>
		public void releasePursuitAtlas() {
			this.m_Data.releasePursuitAtlas();
		} // public void releasePursuitAtlas() {

		/// <summary>追跡アトラスを取得</summary>
		/// <returns>追跡アトラス</returns>
		public UIAtlas getPursuitAtlas() {
			return this.m_Data.getPursuitAtlas();
		} // public UIAtlas getPursuitAtlas() {

		/// <summary>追跡アトラスの大きさを取得</summary>
		/// <param name="key">追跡アトラス名</param>
		/// <returns>追跡アトラスの大きさ</returns>
		public Vector2 getPursuitAtlasSize(string key) {
			return this.m_Data.getPursuitAtlasSize(key);
		} // public Vector2 getPursuitAtlasSize(string key) {

		/// <summary>アトラス参照を足しておく</summary>
		public void AddReferenceAtlas() {
			this.m_Data.AddReferenceAtlas();
		} // public void AddReferenceAtlas() {

		/// <summary>アトラス参照を足しておく（サムネイル）</summary>
		public void AddReferenceThumbAtlas() {
			this.m_Data.AddReferenceThumbAtlas();
		} // public void AddReferenceThumbAtlas() {

		/// <summary>アトラス参照を足しておく</summary>
		public void AddReferenceMarkAtlas() {
			this.m_Data.AddReferenceMarkAtlas();
		} // public void AddReferenceMarkAtlas() {

		/// <summary>スキン設定から着せ替えアセットのパスを返す</summary>
		public string ActorPathFromSkin(eKunoichiSkinItem itemID) {
			return this.m_Data.ActorPathFromSkin(itemID);
		} // public string ActorPathFromSkin() {

		/// <summary>体力割合[%]</summary>
		public int LifePercent {
			get {
				// Multiplies before dividing so integer division truncates only the final
				// percentage; a LifeMax of 0 throws DivideByZeroException.
				return (100 * this.Life / this.LifeMax);
			}
		}
		/// <summary>忍術気力赤点滅枠の色</summary>
		public Color ColorDyingFrame {
			// White with zero alpha, so the frame is drawn invisible.
			get { return new Color(1,1,1,0); }
		}

		/// <summary>武器を装備しているか</summary>

		public bool IsWeaponEquip
		{
			get
			{
				return ( null != this.Weapon);
			}
		}

		public UInt32 WeaponSerial
		{
			get
			{
				// 0 stands for no weapon, the same convention update uses for param.Weapon.
				return ( this.IsWeaponEquip )? this.Weapon.Serial : 0;
			}
		}

		public void setWeapon(App.Common.cWeapon weapon) {
			// The previous weapon is unequipped first, so it is released even when the new one is
			// rejected.
			if (this.m_Weapon != null) {
				this.m_Weapon.Equip = false;
			}
			// 装備武器リストに登録されていない場合/武器の武器タイプが適正じゃない場合はnullがはいる
			if (weapon == null || weapon.Type != this.WeaponEquipType) {
				// A weapon whose Type differs from WeaponEquipType is refused, leaving her with no
				// weapon rather than keeping the old one.
				weapon = null;
			}
			// 武器データを登録
			this.m_Weapon = weapon;
			
			// 武器の装備状態を変更
			if (this.m_Weapon != null) {
				// Only an accepted weapon gets its Equip flag set.
				this.m_Weapon.Equip = true;
			}
		}

		//X上体力
		private int m_Life;
		private int m_LifeBase;
		//X上行動力
		private int m_MP;
		//X上経験値
		private int m_Exp;
		//X上クエスト参加中
		private bool m_InQuest;
		//X上親密度,key:サムライID, value:親密度
		private Dictionary<int, int> m_IntimacyList = new Dictionary<int, int>();
		//X上親密度制限,key:サムライID, value:親密度制限かどうか
		private Dictionary<int, bool> m_LimitList = new Dictionary<int, bool>();

		///X上忍法
		private Samurai.App.Field.cFieldKunoichiSkill m_FieldKunoichiSkill;
		///X上階級
		private int m_Grade;
		///X上武器
		private cWeapon m_Weapon;
		/// <summary>X上装備品リスト</summary>
		private bool[] m_EquipItems = new bool[6];

		/// <summary>X上忍者スキン</summary>
		private eKunoichiSkinItem m_Skin;

		/// <summary>
		/// Filled lazily by the methods that need the manager and not cleared afterwards.
		/// </summary>
		cGameParamManager m_ParamManager;

		///X下強制終了フィールド
		public static int XorMask = 0;		// フィールド強制終了での改ざん対策
		///X下基本データ
		private cKunoichiData m_Data;
		///X下複数人格
		private System.Collections.ArrayList	m_BattleStatusMulti;

		///X下温泉演出でデモ開始
		private bool m_SpaDemo;
	} // public class cKunoichi {
} // namespace Samurai.App.Common {
