/*
 * Spawns short-lived battle pop-up effects by cloning template prefabs held by Loader, filling in
 * their labels, icons and digit sprites, and tracking each clone until it expires. Create turns a
 * kind name into an eKind. It then sends Miss and Invalid to Damage and every other kind to one of
 * the create* helpers. Each helper runs the same steps: copyEffect, fill the widgets, playEffect,
 * then add a cCopiedObject to m_List. Update must run every frame to count each clone's life down
 * and destroy finished ones, and isDisplayEffect reports whether any clone is still alive. Loader
 * and Damage must be assigned before SetRootObject or Create is called.
 */
#define NO_SEND_CRASH_REPORT
#define NO_GAME_RESUME_ON_IGAWA
#define IMAGIN_IN_APP_APRICOT
#define ONLY_ONE_HAVEN_KEY
#define UNSPLIT_UNIQUE_ITEM
#define NO_PLAYERPREFS
#define NO_COMMON_VALUE_BATTLE_MAIN_ENEMY_TURN_SKIP
using System;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cBattleEffectFactory
	{
		public cBattleEffectFactory()
		{ }

		public aBattleUIBaseLoader Loader { get { return m_Loader; } set { m_Loader = value; } }
		public cPrefabControllerBattleUIDamage Damage { get { return m_Damage; } set { m_Damage = value; } }

		/// <summary>
		/// Destroys every tracked clone at once, whatever life it has left; pop-ups played through
		/// Damage are not held in m_List and are left alone.
		/// </summary>
		public void Clear()
		{
			foreach(cCopiedObject obj in m_List)
			{
				if(obj != null) obj.Destroy();
			}
			m_List.Clear();
		}

		/// <summary>
		/// Counts each clone down by Time.deltaTime, so it is meant to be called once per frame. It
		/// walks the list backwards so that RemoveAt never shifts an unvisited entry into the
		/// current index.
		/// </summary>
		public void Update()
		{
			int count = m_List.Count-1;
			for(int i = count; i >= 0; --i)
			{
				cCopiedObject copied = (cCopiedObject)m_List[i];
				// A clone is dropped when its life has run out or when its root has no
				// cMbUIInOutAnimationTween, so a template without that component is destroyed on
				// the first Update after it is created.
				if(copied == null || copied.Tween == null || copied.Life <= 0)
				{
					if(copied != null) copied.Destroy();
					m_List.RemoveAt(i);
				}
				else
				{
					copied.AddDeltaTime(Time.deltaTime);
				}
			}
		}

		public void Destroy()
		{ }

		/// <summary>
		/// Hands the same root to each of the thirteen templates; the third argument is true only
		/// for templates whose layer differs from the root's layer.
		/// </summary>
		public void SetRootObject(GameObject rootObject)
		{

			m_Loader.Effect.setRootObject(rootObject, false, rootObject.layer != m_Loader.Effect.Object.layer);
			m_Loader.EffectUP.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectUP.Object.layer);
			m_Loader.EffectUP2.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectUP2.Object.layer);
			m_Loader.EffectUP3.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectUP3.Object.layer);
			m_Loader.EffectDOWN.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectDOWN.Object.layer);
			m_Loader.EffectDOWN2.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectDOWN2.Object.layer);
			m_Loader.EffectCure.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectCure.Object.layer);
			m_Loader.EffectReset.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectReset.Object.layer);
			m_Loader.EffectRegenerate.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectRegenerate.Object.layer);
			m_Loader.EffectTypeA.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectTypeA.Object.layer);
			m_Loader.EffectTypeB.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectTypeB.Object.layer);
			m_Loader.EffectTypeC.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectTypeC.Object.layer);
			m_Loader.EffectTypeC2.setRootObject(rootObject, false, rootObject.layer != m_Loader.EffectTypeC2.Object.layer);
		}

		/// <summary>
		/// Uses the TypeC template with a fixed localized text, no delay and no extra panel depth.
		/// </summary>
		public void CreateInstantDeath(float posx, float posy)
		{
			createStatusTypeC(posx, posy, Text.Get("BattleMainKunoichiInstantDeath"), 0, 0);
		}
		/// <summary>
		/// kind is matched against the eKind member names by exact, case-sensitive comparison.
		/// "StatusUP2" selects StatusUP2, while "statusup2" or an unknown name falls to None and
		/// shows nothing. delay postpones the tweens and lengthens the clone's life by the same
		/// amount; additional_depth is added to the clone's UIPanel depth.
		/// </summary>
		public void Create(float posx, float posy, cBattleStatus status, string kind, bool isenemy, float delay = 0f, int additional_depth = 0)
		{
			eKind type = eKind.None;
			foreach (eKind kind_tmp in Enum.GetValues(typeof(eKind)))
			{
				if (kind_tmp.ToString() == kind)
				{
					type = kind_tmp;
					break;
				}
			}
			switch (type)
			{
			case eKind.None:
				break;
			// Miss and Invalid never read status, so only these two kinds work with a null status.
			// They are also not tracked in m_List and so never make isDisplayEffect true.
			case eKind.Miss:
				m_Damage.Play(posx, posy, eDamageType.Miss, 0, delay);
				break;
			case eKind.Invalid:
				m_Damage.Play(posx, posy, eDamageType.Invalid, 0, delay);
				break;
			case eKind.Sprite:
				createSpriteMsg(posx, posy, getAnnounceIcon(status.ID), delay, additional_depth);
				break;
			case eKind.StatusUP:
				// StatusUP and StatusDOWN take a float value and therefore use the float setValue
				// overload with the NoDot and NoX sprites, while UP2, DOWN2 and UP3 use the plain
				// integer overload.
				createStatusUP(posx, posy, getAnnounceText(status.ID), status.Param, getAnnounceIcon(status.ID), delay, additional_depth);
				break;
			case eKind.StatusDOWN:
				createStatusDOWN(posx, posy, getAnnounceText(status.ID), status.Param, getAnnounceIcon(status.ID), delay, additional_depth);
				break;
			case eKind.StatusUP2:
				createStatusUP2(posx, posy, getAnnounceText(status.ID), status.Param, delay, additional_depth);
				break;
			case eKind.StatusDOWN2:
				createStatusDOWN2(posx, posy, getAnnounceText(status.ID), status.Param, delay, additional_depth);
				break;
			case eKind.StatusUP3:
				createStatusUP3(posx, posy, getAnnounceText(status.ID), status.Param, delay, additional_depth);
				break;
			case eKind.Cure:
				createStatusCure(posx, posy, getAnnounceText(status.ID), delay, additional_depth);
				break;
			case eKind.Reset:
				createStatusReset(posx, posy, getAnnounceText(status.ID), delay, additional_depth);
				break;
			case eKind.HpRegenerate:
				createStatusRegenerate(posx, posy, getAnnounceText(status.ID), delay, additional_depth);
				break;
			case eKind.EffectTypeA:
				createStatusTypeA(posx, posy, getAnnounceText(status.ID), getAnnounceIcon(status.ID), delay, additional_depth);
				break;
			case eKind.EffectTypeB:
				createStatusTypeB(posx, posy, getAnnounceText(status.ID), delay, additional_depth);
				break;
			case eKind.EffectTypeC:
				createStatusTypeC(posx, posy, getAnnounceText(status.ID), delay, additional_depth);
				break;
			case eKind.EffectTypeC2:	
				// For EffectTypeC2 the status's announce image string is read as a color by
				// getAnnounceColor instead of being used as a sprite name.
				createStatusTypeC2(posx, posy, getAnnounceText(status.ID), getAnnounceColor(status.ID), delay, additional_depth);
				break;
			}
		}

		private void createSpriteMsg(float x, float y, string spriteName, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.Effect, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var spriteMsg = indexer.getComponent<UISprite>("SpriteMsg");
			spriteMsg.spriteName = spriteName;

			// Resizes the widget to the atlas entry's own pixel size, so the newly assigned sprite
			// is not drawn at the template's previous dimensions.
			var atlasSprite = spriteMsg.GetAtlasSprite();
			spriteMsg.width = atlasSprite.width;
			spriteMsg.height = atlasSprite.height;

			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusUP(float x, float y, string message, float value, string element, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectUP, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("Message");
			// The status text is placed into a localized format string rather than shown as is;
			// the DOWN variants use their own format keys.
			lblMessage.text = string.Format(Text.Get("BattleMainEffectUpFmt"), message);
			setValue(obj, value);
			var sprttElement = indexer.getComponent<UISprite>("Element");
			sprttElement.spriteName = element;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusUP2(float x, float y, string message, int value, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectUP2, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("Message");
			lblMessage.text = string.Format(Text.Get("BattleMainEffectUp2Fmt"), message);
			setValue(obj, value);
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusUP3(float x, float y, string message, int value, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectUP3, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("Message");
			// UP3 reuses the UP2 format key and differs from UP2 only in the template it clones.
			lblMessage.text = string.Format(Text.Get("BattleMainEffectUp2Fmt"), message);
			setValue(obj, value);
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusDOWN(float x, float y, string message, float value, string element, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectDOWN, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("Message");
			lblMessage.text = string.Format(Text.Get("BattleMainEffectDownFmt"), message);
			setValue(obj, value);
			var sprttElement = indexer.getComponent<UISprite>("Element");
			sprttElement.spriteName = element;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusDOWN2(float x, float y, string message, int value, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectDOWN2, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("Message");
			lblMessage.text = string.Format(Text.Get("BattleMainEffectDown2Fmt"), message);
			setValue(obj, value);
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusReset(float x, float y, string message, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectReset, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("LabelMsg");
			lblMessage.text = message;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusCure(float x, float y, string message, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectCure, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("LabelMsg");
			lblMessage.text = message;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusRegenerate(float x, float y, string message, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectRegenerate, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lblMessage = indexer.getComponent<UILabel>("LabelMsg");
			lblMessage.text = message;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusTypeA(float x, float y, string message, string sprite_name, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectTypeA, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lbl = indexer.getComponent<UILabel>("Label");
			lbl.text = message;
			var sprt = indexer.getComponent<UISprite>("Sprite");
			sprt.spriteName = sprite_name;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusTypeB(float x, float y, string message, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectTypeB, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lbl = indexer.getComponent<UILabel>("Label");
			lbl.text = message;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusTypeC(float x, float y, string message, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectTypeC, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lbl = indexer.getComponent<UILabel>("Label");
			lbl.text = message;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}
		private void createStatusTypeC2(float x, float y, string message, Color color, float delay, int additional_depth)
		{
			var obj = copyEffect(m_Loader.EffectTypeC2, x, y, additional_depth);
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			var lbl = indexer.getComponent<UILabel>("Label");
			lbl.text = message;
			var sprt = indexer.getComponent<UISprite>("Sprite");
			// The tint replaces the sprite's color; getAnnounceColor yields white when the status
			// string is not a valid color.
			sprt.color = color;
			playEffect(obj, delay);
			m_List.Add(new cCopiedObject(obj, delay));
		}

		/// <summary>
		/// Adds delay to every UITweener on obj and on the objects visited by
		/// CSTransform.GameObjectRecursiveProcessFromParent. The template's own delays are
		/// therefore shifted rather than replaced: a tween with delay 0.2, played with delay 0.5,
		/// starts after 0.7.
		/// </summary>
		private void playEffect(GameObject obj, float delay)
		{
			CSTransform.GameObjectRecursiveProcessFromParent(obj, (GameObject gobj) =>
			{
				var tweens = gobj.GetComponents<UITweener>();
				foreach (var tween in tweens) tween.delay += delay;
			});
			
			// When the in-out tween is present it is started with the same delay; its presence is
			// also what keeps the clone alive in Update.
			var io_tween = obj.GetComponent<cMbUIInOutAnimationTween>();
			if (io_tween != null) io_tween.Show(delay);
		}
		/// <summary>
		/// Clones the template's GameObject on the UI layer and names it after the template plus
		/// "(copy)". It then moves the clone to (x, y) in local space and activates it before
		/// returning it.
		/// </summary>
		private GameObject copyEffect(cPrefabControllerBattleUIBattleEffect effect, float x, float y, int additional_depth)
		{
			var obj = m_Loader.ParentScene.ResourceManager.InstantiatePrefab(effect.Object, Vector3.zero, Quaternion.identity, eLayer.UI, effect.Object.name + "(copy)", false);

			var panel = obj.GetComponent<UIPanel>();
			// Raising the panel depth by additional_depth lets callers set the draw order of
			// overlapping pop-ups; a clone without a UIPanel ignores the value.
			if(panel != null)panel.depth += additional_depth;
			obj.transform.localPosition = new Vector3(x, y, 0);
			CSTransform.SetSafeActive(obj, true);
			return obj;
		}
		/// <summary>
		/// This lookup and getAnnounceIcon both return an empty string when the status has no
		/// parameter data, so the label or sprite name is set to empty.
		/// </summary>
		private string getAnnounceText(eBattleStatus status)
		{
			var data = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if (data != null)
			{
				return data.EffAnnounceText;
			}
			return string.Empty;
		}
		private string getAnnounceIcon(eBattleStatus status)
		{
			var data = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if (data != null)
			{
				return data.EffAnnounceImage;
			}
			return string.Empty;
		}
		/// <summary>
		/// Parses the announce image string with Unity's HTML color syntax, such as "#FF8000" or
		/// "red"; an empty or unparsable string yields Color.white.
		/// </summary>
		private Color getAnnounceColor(eBattleStatus status)
		{
			Color color;
			var colorStr = getAnnounceIcon(status);
			if(ColorUtility.TryParseHtmlString(colorStr, out color))
			{
				return color;
			}
			return Color.white;
		}
		/// <summary>
		/// Writes the lowest VALUE_LENGTH_MAX decimal digits of value, ones digit first, into the
		/// sprites No0001, No0010, No0100 and No1000 as "no_bt" plus the digit. It then hides the
		/// unused high-order sprites and returns how many digits stay visible. Digits above the
		/// fourth are dropped, so 12345 shows as 2345.
		/// </summary>
		private int setValueCommon(GameObject obj, int value, int min)
		{
			var indexer = obj.GetComponent<cMbUIControlIndexer>();

			int disp_cnt = 0;
			int val = value;
			int val_no = 1;
			int val_pos = 1;
			// disp_cnt ends as one past the index of the highest nonzero digit, and val_pos ends
			// as that digit's place value times ten. For 305 the loop leaves disp_cnt 3 and
			// val_pos 1000.
			for (int i = 0; i < VALUE_LENGTH_MAX; ++i)
			{
				int val_tmp = val % 10;
				if (val_tmp > 0) 
				{
					disp_cnt = i + 1;
					val_pos = val_no * 10;
				}

				var sprt = indexer.getComponent<UISprite>(string.Format("No{0:0000}", val_no));
				sprt.spriteName = "no_bt" + val_tmp;

				val /= 10;
				val_no *= 10;
			}

			// min forces leading zeros: value 5 with min 3 gives disp_cnt 3 and val_pos 1000, so
			// 005 shows. With min 0, a value of 0 leaves disp_cnt 0 and val_pos 1, so all four
			// digit sprites are hidden.
			if (disp_cnt <= min) 
			{
				disp_cnt = min;
				val_pos = (int)Mathf.Pow(10, disp_cnt);
			}

			// Deactivates every digit sprite from val_pos upward; for 305 only No1000 is hidden.
			for (int i = disp_cnt; i < VALUE_LENGTH_MAX; ++i) 
			{
				CSTransform.SetSafeActive(indexer.getGameObject(string.Format("No{0:0000}", val_pos)), false);
				val_pos *= 10;
			}

			return disp_cnt;
		}
		/// <summary>
		/// Lays the named sprites out from right to left. The first sits at x 0, and each later one
		/// is moved left by the previous sprite's atlas width. Each sprite's own size is set to its
		/// atlas size plus padding.
		/// </summary>
		private void snapSpriteValues(GameObject obj, string[] name ){
			var start_x = 0;
			var indexer = obj.GetComponent<cMbUIControlIndexer>();
			for (int i = 0; i < name.Length; ++i) {
				var sprt = indexer.getComponent<UISprite>(name[i]);
				var spriteData = sprt.GetAtlasSprite ();
				sprt.width = spriteData.width + spriteData.paddingLeft + spriteData.paddingRight;
				sprt.height = spriteData.height + spriteData.paddingTop + spriteData.paddingBottom;
				var local_pos = sprt.transform.localPosition;
				local_pos.x = start_x;
				sprt.transform.localPosition = local_pos;
				start_x -= spriteData.width;
			}
		}
		/// <summary>
		/// In the integer form only the visible digits are laid out, with the ones digit rightmost.
		/// For 42 this gives No0001 then No0010, while No0100 and No1000 stay hidden.
		/// </summary>
		private void setValue(GameObject obj, int value)
		{
			int disp_cnt = setValueCommon(obj, value, 0);

			// sprite名を動的に作る
			var nameList = new string[disp_cnt];
			int val_no = 1;
			for (int i = 0; i < disp_cnt; i++) {
				nameList [i] = string.Format ("No{0:0000}", val_no);
				val_no *= 10;
			}

			snapSpriteValues (obj, nameList);
		}
		/// <summary>
		/// The float is truncated to int and shown with at least three digits. NoDot is placed
		/// between the tens and hundreds digits, and NoX comes last, which puts it leftmost. For
		/// 205.9 the value becomes 205, and the order from the right is No0001 (5), No0010 (0),
		/// NoDot, No0100 (2), NoX.
		/// </summary>
		private void setValue(GameObject obj, float value)
		{
			int disp_cnt = setValueCommon(obj, (int)value, 3);

			// sprite名を動的に作る
			var nameList = new string[disp_cnt + 2];
			nameList [0] = "No0001";
			nameList [1] = "No0010";
			nameList [2] = "NoDot";
			int val_no = 100;
			for (int i = 2; i < disp_cnt; i++) {
				nameList [i+1] = string.Format ("No{0:0000}", val_no);
				val_no *= 10;
			}
			// NoX always takes the slot after the highest visible digit: index 4 for three digits
			// and index 5 for four.
			nameList [disp_cnt+1] = "NoX";

			snapSpriteValues (obj, nameList);
		}
		/// <summary>
		/// Becomes false only after Update or Clear has emptied m_List.
		/// </summary>
		public bool isDisplayEffect()
		{
			return m_List.Count > 0 ? true : false;
		}

		/// <summary>
		/// Pairs a clone with its remaining lifetime in seconds.
		/// </summary>
		private class cCopiedObject 
		{
			const float LIFE_MAX = 1.2f;
			private GameObject m_Obj;
			private float m_Life;

			public cCopiedObject(GameObject obj, float delay, float life=cCopiedObject.LIFE_MAX)
			{
				m_Obj = obj;
				// The lifetime starts at LIFE_MAX plus the tween delay, so a delayed pop-up still
				// gets its full 1.2 seconds once it starts. With delay 0.5 it is removed after 1.7
				// seconds of Update calls.
				m_Life = life + delay;
			}
			/// <summary>
			/// Looked up on every access; it is null when the clone has no
			/// cMbUIInOutAnimationTween, and Update treats that as finished.
			/// </summary>
			public cMbUIInOutAnimationTween Tween { get { return m_Obj.GetComponent<cMbUIInOutAnimationTween>(); } }
			public float Life { get{ return m_Life; } }

			public void AddDeltaTime(float t)
			{ 
				m_Life -= t; 
			}

			public void Destroy()
			{
				UnityEngine.Object.Destroy(m_Obj);
			}
		}

		private aBattleUIBaseLoader m_Loader;
		private cPrefabControllerBattleUIDamage m_Damage;
		/// <summary>
		/// Holds only cCopiedObject entries, added by the create* helpers and removed by Update and
		/// Clear.
		/// </summary>
		private System.Collections.ArrayList m_List = new System.Collections.ArrayList();

		/// <summary>
		/// Number of digit sprites, No0001 through No1000, in each value display.
		/// </summary>
		private const int VALUE_LENGTH_MAX = 4;

		/// <summary>
		/// Member names double as the kind strings that Create accepts, so renaming a member
		/// changes which strings it recognizes.
		/// </summary>
		public enum eKind
		{
			None,
			Miss,       // ミス
			Invalid,    // 無効
			Sprite,
			StatusUP,   // ステータスアップ
			StatusDOWN, // ステータスダウン
			StatusUP2,  // ステータスアップ(鬼姫)
			StatusDOWN2,// ステータスダウン(鬼姫)
			StatusUP3,  // ステータスアップ(鬼姫)
			Cure,       // 状態異常回復
			Reset,      // ステータスリセット
			HpRegenerate,   // HP回復
			EffectTypeA,
			EffectTypeB,
			EffectTypeC,
			EffectTypeC2,
		}
	}
}
