/*
 * Fills one row of the quest deck detail dialog with either a samurai's stats or a kunoichi's stat
 * boosts, writing into the same set of labels. SetSamurai is a coroutine: on its first call it
 * creates the thumbnail, and on later calls it reuses it after releasing the old atlas. A null
 * samurai blanks the thumbnail and clears every label. SetKunoichi sets the portrait sprite,
 * element icon and grade, then writes signed, localized boost text. In both paths the four
 * critical labels get the localized critical title put in front of their value by GetCrtText.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cMbHomeUIQuestDeckDetailDialogItem : aMb {
		#region inspector
		/// HP
		[SerializeField] UILabel	m_Label_HP;

		/// CP
		[SerializeField] UILabel	m_Label_CP;

		/// 物理攻撃力
		[SerializeField] UILabel	m_Label_Atk;

		/// 物理クリティカル
		[SerializeField] UILabel	m_Label_Atk_Crt;

		/// 物理防御力
		[SerializeField] UILabel	m_Label_Def;

		/// 物理防御クリティカル
		[SerializeField] UILabel	m_Label_Def_Crt;

		/// 魔法攻撃力
		[SerializeField] UILabel	m_Label_Matk;

		/// 魔法クリティカル
		[SerializeField] UILabel	m_Label_Matk_Crt;

		/// 魔法防御力
		[SerializeField] UILabel	m_Label_Mdef;

		/// 魔法防御クリティカル
		[SerializeField] UILabel	m_Label_Mdef_Crt;

		/// 素早さ
		[SerializeField] UILabel	m_Label_Agi;

		/// 運命力
		[SerializeField] UILabel	m_Label_Luk;

		/// 信仰力
		[SerializeField] UILabel	m_Label_Faith;

		/// 回復力
		[SerializeField] UILabel	m_Label_Heal;

		/// サムライサムネイルの置き場
		[SerializeField] GameObject	m_IconParent;

		/// くのいちアイコン
		[SerializeField] UISprite	m_Sprite_Kunoichi;

		/// くのいちスプライト名
		private readonly string KUNOICHI_SPRITE_NAME = "mnq_status_kunoichi_00{0}";

		/// くのいち属性アイコン
		[SerializeField] UISprite	m_Sprite_Element;

		/// くのいちランク
		[SerializeField] UILabel	m_Label_Grade;
		#endregion

		/// サムライサムネイル
		cPrefabControllerCommonSamuraiThumb m_SamuraiThumb = null;

		#region プロパティ
		/// <summary>
		/// Stays null until the first SetSamurai call has finished creating the thumbnail, so
		/// callers must not use it before that.
		/// </summary>
		public cPrefabControllerCommonSamuraiThumb SamuraiThumb {
			get { return this.m_SamuraiThumb; }
		}
		#endregion

		#region イベント
		/// <summary>
		/// Must be run as a coroutine, because the thumbnail's creation and atlas loading are
		/// waited on through cGameManager.StartCoroutine.
		/// </summary>
		public IEnumerator SetSamurai(cSamurai samurai, aSceneController parentScene, int partyIndex) {
			if(this.m_SamuraiThumb == null) {
				this.m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(parentScene);
				// The thumbnail is created only once per item, and the parent is set only after
				// create has finished, so it is placed under m_IconParent.
				yield return cGameManager.StartCoroutine(
					this.m_SamuraiThumb.create(eLayer.UI_Over, 1));

				this.m_SamuraiThumb.setRootObject(this.m_IconParent, false, true);
			} else {
				// On reuse, the previous samurai's atlas is released first, so it does not stay
				// loaded alongside the next one.
				yield return cGameManager.StartCoroutine(
					this.m_SamuraiThumb.releaseAtlas());
			}

			// Runs for a null samurai too, before the null check, so the thumbnail never keeps
			// showing the previous samurai.
			this.m_SamuraiThumb.setSamurai(samurai, eSamuraiThumbType.None);

			if(samurai != null) {
				yield return cGameManager.StartCoroutine(
					this.m_SamuraiThumb.loadAtlas());

				// The CP label is filled from MPMax and the heal label from Care, so each label
				// matches the order of the parameters.
				this.SetSamuraiStatusText(
					samurai.HPMax,
					samurai.MPMax,
					samurai.Atk, samurai.Sp_Atk_Disp,
					samurai.Def, samurai.Sp_Def_Disp,
					samurai.MAtk, samurai.Sp_MAtk_Disp,
					samurai.MDef, samurai.Sp_MDef_Disp,
					samurai.Agi,
					samurai.Luck,
					samurai.Faith,
					samurai.Care);
			} else {
				// With no samurai, no atlas is loaded and every stat label is set to empty.
				this.m_SamuraiThumb.setBlank(false);
				this.SetNoneSamuraiStatusText();
			}
		}

		public void SetKunoichi(cKunoichi k) {
			// The ID is placed after the fixed "00", so ID 3 gives "mnq_status_kunoichi_003" and
			// ID 12 gives "mnq_status_kunoichi_0012".
			this.m_Sprite_Kunoichi.spriteName	= string.Format(KUNOICHI_SPRITE_NAME, (int)k.ID);
			this.m_Sprite_Element.spriteName	= Utility.getElementIconName(k.Element);
			this.m_Label_Grade.text				= k.Grade.ToString();
			this.SetKunoichiStatusText(
				k.HPBoost_Disp, k.MPBoost_Disp,
				k.AtkBoost_Disp, k.AtkCrtBoost_Disp,
				k.DefBoost_Disp, k.DefCrtBoost_Disp,
				k.MAtkBoost_Disp, k.MAtkCrtBoost_Disp,
				k.MDefBoost_Disp, k.MDefCrtBoost_Disp,
				k.AgiBoost_Disp,
				k.LuckBoost_Disp,
				k.FaithBoost_Disp,
				k.HealBoost_Disp);
		}
		#endregion

		#region プライベートメソッド
		
		/// <summary>
		/// ステータス表示 (サムライ)
		/// </summary>
		private void SetSamuraiStatusText(
			int hp, int cp, 
			int atk, int atkCtr, int def, int defCtr,
			int matk, int matkCtr, int mdef, int mdefCtr,
			int agi, int luk, int faith, int heal) {
			this.m_Label_HP.text		= hp.ToString();
			this.m_Label_CP.text		= cp.ToString();
			this.m_Label_Atk.text		= atk.ToString();
			this.m_Label_Def.text		= def.ToString();
			this.m_Label_Matk.text		= matk.ToString();
			this.m_Label_Mdef.text		= mdef.ToString();
			this.m_Label_Agi.text		= agi.ToString();
			this.m_Label_Luk.text		= luk.ToString();
			this.m_Label_Faith.text		= faith.ToString();
			this.m_Label_Heal.text		= heal.ToString();
			// Critical values are prefixed with the title, so 15 becomes the critical title, a
			// space, then "15".
			this.m_Label_Atk_Crt.text	= this.GetCrtText(atkCtr.ToString());
			this.m_Label_Def_Crt.text	= this.GetCrtText(defCtr.ToString());
			this.m_Label_Matk_Crt.text	= this.GetCrtText(matkCtr.ToString());
			this.m_Label_Mdef_Crt.text	= this.GetCrtText(mdefCtr.ToString());
		}

		/// <summary>
		/// ステータス表示 (サムライなし)
		/// </summary>
		private void SetNoneSamuraiStatusText() {
			this.m_Label_HP.text		= string.Empty;
			this.m_Label_CP.text		= string.Empty;
			this.m_Label_Atk.text		= string.Empty;
			this.m_Label_Def.text		= string.Empty;
			this.m_Label_Matk.text		= string.Empty;
			this.m_Label_Mdef.text		= string.Empty;
			this.m_Label_Agi.text		= string.Empty;
			this.m_Label_Luk.text		= string.Empty;
			this.m_Label_Faith.text		= string.Empty;
			this.m_Label_Heal.text		= string.Empty;
			this.m_Label_Atk_Crt.text	= string.Empty;
			this.m_Label_Def_Crt.text	= string.Empty;
			this.m_Label_Matk_Crt.text	= string.Empty;
			this.m_Label_Mdef_Crt.text	= string.Empty;
		}

		/// <summary>
		/// ステータス表示 (くのいち)
		/// </summary>
		private void SetKunoichiStatusText(
			float hp, float cp, 
			float atk, float atkCtr, float def, float defCtr,
			float matk, float matkCtr, float mdef, float mdefCtr,
			float agi, float luk, float faith, float heal) {
			this.m_Label_HP.text		= this.GetKunoichiStatusText(hp);
			this.m_Label_CP.text		= this.GetKunoichiStatusText(cp);
			this.m_Label_Atk.text		= this.GetKunoichiStatusText(atk);
			this.m_Label_Def.text		= this.GetKunoichiStatusText(def);
			this.m_Label_Matk.text		= this.GetKunoichiStatusText(matk);
			this.m_Label_Mdef.text		= this.GetKunoichiStatusText(mdef);
			this.m_Label_Agi.text		= this.GetKunoichiStatusText(agi);
			this.m_Label_Luk.text		= this.GetKunoichiStatusText(luk);
			this.m_Label_Faith.text		= this.GetKunoichiStatusText(faith);
			this.m_Label_Heal.text		= this.GetKunoichiStatusText(heal);
			// Passing true adds the critical title inside the up or down wrapper, not outside it.
			this.m_Label_Atk_Crt.text	= this.GetKunoichiStatusText(atkCtr, true);
			this.m_Label_Def_Crt.text	= this.GetKunoichiStatusText(defCtr, true);
			this.m_Label_Matk_Crt.text	= this.GetKunoichiStatusText(matkCtr, true);
			this.m_Label_Mdef_Crt.text	= this.GetKunoichiStatusText(mdefCtr, true);
		}

		/// <summary>
		/// くのいちのステータステキストを取得
		/// </summary>
		private string GetKunoichiStatusText(float value, bool isCrt = false) {
			// For a positive value, "+" is put in front of the formatted number, e.g. 5 becomes
			// "+" plus the CommonKunoichiStatus text, and the result goes inside
			// CommonParamUpFormat.
			if(value > 0) {
				string plusText = "+" + string.Format(Text.Get("CommonKunoichiStatus"), value);
				return string.Format(Text.Get("CommonParamUpFormat"), isCrt == false ? plusText : this.GetCrtText(plusText));
			}

			// For a negative value no sign is added, because formatting the value itself already
			// gives the minus, and the text goes inside CommonParamDownFormat.
			if(value < 0) {
				return string.Format(Text.Get("CommonParamDownFormat"), isCrt == false ? string.Format(Text.Get("CommonKunoichiStatus"), value) : this.GetCrtText(string.Format(Text.Get("CommonKunoichiStatus"), value)));
			}

			// Zero gets no sign and no up or down wrapper, and it is passed as a string, so any
			// numeric format specifier in CommonKunoichiStatus does not apply to it.
			string zeroText = string.Format(Text.Get("CommonKunoichiStatus"), value.ToString());
			return isCrt == false ? zeroText : this.GetCrtText(zeroText);
		}

		/// <summary>
		/// クリティカルのテキストを取得
		/// </summary>
		private string GetCrtText(string value) {
			// Every critical label, for a samurai or a kunoichi, is built here as the title, one
			// space, then the value text.
			return Text.Get("CommonCrtAtkTitle") + " " + value;
		}
		#endregion
	}
}
