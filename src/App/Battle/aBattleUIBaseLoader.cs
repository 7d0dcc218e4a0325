/*
 * Loads a battle UI prefab as a hidden template and hands out its named parts. The constructor
 * instantiates the prefab, switches on every part registered in its cMbUIControlIndexer, then
 * hides the whole copy, so the template itself never shows. Parts are fetched by name through the
 * indexer: getCopyObject clones a part under the UI root, while getReplaceObject moves the
 * original there. createPrefab must run after construction to build the number, damage, effect and
 * touch controllers from named parts. Destroy releases those controllers, and clearObject destroys
 * the template and the extra order-item and hex-icon instances. Subclasses supply the command
 * count, the hex icons and the icon anchors.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Samurai.Serializable;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// Holds two groups of state: GameObjects it instantiates and owns (m_Obj and the two extras),
	/// and the controller objects built in createPrefab, which are released separately by Destroy.
	/// </summary>
	public abstract class aBattleUIBaseLoader
	{
		/// <summary>
		/// Parent for every copy and every moved part; looked up once in the constructor from the
		/// UI layer root.
		/// </summary>
		private GameObject m_RootObject;

		/// <summary>
		/// Hidden template instance whose parts are read by name through m_Indexer; it is null
		/// after clearObject.
		/// </summary>
		protected GameObject m_Obj;
		/// <summary>
		/// Set by createGameObjectUIOrderItem and createGameObjectUIHexIcon; each instance stays
		/// inactive and is destroyed by clearObject.
		/// </summary>
		protected GameObject m_ObjOrderItem;
		protected GameObject m_ObjHexIcon;

		protected aSceneController m_ParentScene;

		public abstract int CommandActionMax { get; }

		public abstract cPrefabControllerCommonUIHexIcon[] HexIcon { get; }

		public abstract GameObject[] IconAnchor { get; }

		/// <summary>
		/// Each controller below is null until createPrefab runs and becomes null again after
		/// Destroy, so callers should not keep them across those calls.
		/// </summary>
		cPrefabControllerBattleUINumber m_Number;
		public cPrefabControllerBattleUINumber Number{ get{ return m_Number; } }
		cPrefabControllerBattleUIDamage m_Damage;
		public cPrefabControllerBattleUIDamage Damage{ get{ return m_Damage; } }
		cPrefabControllerBattleUIBattleEffect m_Effect;
		public cPrefabControllerBattleUIBattleEffect Effect{ get { return m_Effect; } }
		cPrefabControllerBattleUIBattleEffectUP m_EffectUP;
		public cPrefabControllerBattleUIBattleEffectUP EffectUP{ get{ return m_EffectUP; } }
		cPrefabControllerBattleUIBattleEffectUP2 m_EffectUP2;
		public cPrefabControllerBattleUIBattleEffectUP2 EffectUP2{ get{ return m_EffectUP2; } }
		cPrefabControllerBattleUIBattleEffectUP3 m_EffectUP3;
		public cPrefabControllerBattleUIBattleEffectUP3 EffectUP3{ get{ return m_EffectUP3; } }
		cPrefabControllerBattleUIBattleEffectDOWN m_EffectDOWN;
		public cPrefabControllerBattleUIBattleEffectDOWN EffectDOWN{ get{ return m_EffectDOWN; } }
		cPrefabControllerBattleUIBattleEffectDOWN2 m_EffectDOWN2;
		public cPrefabControllerBattleUIBattleEffectDOWN2 EffectDOWN2{ get{ return m_EffectDOWN2; } }
		cPrefabControllerBattleUIBattleEffectCure m_EffectCure;
		public cPrefabControllerBattleUIBattleEffectCure EffectCure{ get{ return m_EffectCure; } }
		cPrefabControllerBattleUIBattleEffectReset m_EffectReset;
		public cPrefabControllerBattleUIBattleEffectReset EffectReset{ get{ return m_EffectReset; } }
		cPrefabControllerBattleUIBattleEffectRegenerate m_EffectRegenerate;
		public cPrefabControllerBattleUIBattleEffectRegenerate EffectRegenerate{ get{ return m_EffectRegenerate; } }
		cPrefabControllerBattleUIBattleEffectTypeA m_EffectTypeA;
		public cPrefabControllerBattleUIBattleEffectTypeA EffectTypeA{ get{ return m_EffectTypeA; } }
		cPrefabControllerBattleUIBattleEffectTypeB m_EffectTypeB;
		public cPrefabControllerBattleUIBattleEffectTypeB EffectTypeB{ get{ return m_EffectTypeB; } }
		cPrefabControllerBattleUIBattleEffectTypeC m_EffectTypeC;
		public cPrefabControllerBattleUIBattleEffectTypeC EffectTypeC{ get{ return m_EffectTypeC; } }
		cPrefabControllerBattleUIBattleEffectTypeC2 m_EffectTypeC2;
		public cPrefabControllerBattleUIBattleEffectTypeC2 EffectTypeC2{ get{ return m_EffectTypeC2; } }
		cPrefabControllerBattleUITouchFullscreen m_TouchFullscreen;
		public cPrefabControllerBattleUITouchFullscreen TouchFullscreen{ get{ return m_TouchFullscreen; } }


		/// <summary>
		/// Taken from the template's root object; every name lookup in this class goes through it.
		/// </summary>
		protected cMbUIControlIndexer m_Indexer;
		public cMbUIControlIndexer Indexer{ get{ return m_Indexer; } }

		//コンストラクタ
		public aBattleUIBaseLoader(aSceneController parentScene, Object obj)
		{
			// The steps run in a set order. setObject activates the indexed parts first, and only
			// then is the copy's root hidden, so the parts stay active themselves while nothing
			// shows. A clone made from one of them later therefore starts active. The cast throws
			// if obj is not a GameObject.
			m_RootObject = cUtility.GetRoot(eLayer.UI, true);

			m_ParentScene = parentScene;

			GameObject copy = (GameObject)GameObject.Instantiate(obj);
			setObject(copy);
			copy.SetActive(false);
			// Moves the copy and all of its children to layer 0.
			CSTransform.ChangeLayerWithChildren(copy, 0);
		}

		public aSceneController ParentScene
		{
			get {
				return m_ParentScene;
			}
		}

		private void setObject(GameObject obj)
		{
			m_Obj = obj;
			// GetComponent returns null when the prefab has no cMbUIControlIndexer, and the loop
			// below would then throw a null reference.
			m_Indexer = obj.GetComponent<cMbUIControlIndexer>();
			//indexerに登録されているGameobjectを起動
			foreach (cMbUIControlIndexer.cIndex index in m_Indexer.index)	{
				index.gameObject.SetActive(true);
			}
		}

		public void clearObject()	{
			// Unity's Destroy takes effect at the end of the frame; the fields are cleared now so
			// this class stops handing the objects out at once. Controllers from createPrefab are
			// not touched here; Destroy handles them.
			UnityEngine.GameObject.Destroy(m_ObjOrderItem);
			m_ObjOrderItem = null;

			UnityEngine.GameObject.Destroy(m_ObjHexIcon);
			m_ObjHexIcon = null;

			UnityEngine.GameObject.Destroy(m_Obj);
			m_Obj = null;
		}

		//--------------------------------------------------------
		//-- Getter
		//--------------------------------------------------------
		public GameObject getGameObjectUIMain() { return getCopyObject("UIMain"); }

		/// <summary>
		/// Keeps the new instance inactive on layer 0 until a caller activates it; clearObject
		/// destroys it.
		/// </summary>
		public void createGameObjectUIOrderItem(Object obj)
		{
			GameObject copy = (GameObject)GameObject.Instantiate(obj);
			copy.SetActive(false);
			CSTransform.ChangeLayerWithChildren(copy, 0);
			m_ObjOrderItem = copy;
		}

		public void createGameObjectUIHexIcon(Object obj)
		{
			GameObject copy = (GameObject)GameObject.Instantiate(obj);
			copy.SetActive(false);
			CSTransform.ChangeLayerWithChildren(copy, 0);
			m_ObjHexIcon = copy;
		}

		//指定した名前の文字列のobjeceのローカル変数m_Objにあるインデックスド配列からみつけます
		protected GameObject getGameObject(string str)
		{
			return m_Indexer.getGameObject(str);
		}

		//--------------------------------------------------------
		//指定した名前の文字列のobjeceのローカル変数m_Objにあるインデックスド配列からみつけます。
		//見つけたものをコピーして返します。
		protected GameObject getCopyObject(string str)
		{
			// The name must be registered in the indexer, because a null part makes Instantiate
			// throw; getReplaceObject, by contrast, checks for null.
			return getCopyObject(getGameObject(str));
		}

		/// <summary>
		/// Unlike getCopyObject, this moves the template's own part under the UI root instead of
		/// cloning it, so destroying m_Obj in clearObject no longer reaches that part.
		/// </summary>
		protected GameObject getReplaceObject(string str) {
			GameObject objSrc = getGameObject(str);
			if(objSrc != null) CSTransform.SetParentNoChangeLocalTransform(objSrc, m_RootObject, true);
			return objSrc;
		}

		//--------------------------------------------------------
		//指定されたGameObjectをコピーして返します。
		protected GameObject getCopyObject(GameObject src)
		{
			GameObject copy;
			copy = UnityEngine.GameObject.Instantiate(src) as GameObject;
			// Instantiate appends "(Clone)" to the name; restoring the source name keeps the
			// copy's name equal to the part's name, so UIMain stays UIMain.
			copy.name = src.name ;
			CSTransform.SetParentNoChangeLocalTransform(copy, m_RootObject, true);
			return copy;
		}

		//--------------------------------------------------------
		//-- 各種prefabパーツ生成
		//--------------------------------------------------------
		public virtual void createPrefab(cPrefabControllerBattleUIMain UIMain) {
			// Every controller is built with the parent scene and then attached, through the
			// scene's resource manager, to its named part on the UI layer. The method is virtual
			// so subclasses can add parts; call it after construction.
			cResourceManager resourceManager = m_ParentScene.ResourceManager;

			//Numberを生成
			m_Number = new cPrefabControllerBattleUINumber(m_ParentScene);
			resourceManager.AttachPrefabUI( getGameObject("UINumber"), m_Number, eLayer.UI);

			// UIダメージを生成
			m_Damage = new cPrefabControllerBattleUIDamage(m_ParentScene);
			resourceManager.AttachPrefabUI(getGameObject("UIDamage"), m_Damage, eLayer.UI);

			//EffectUp,EffectDownなどを生成
			//--
			//Efect
			m_Effect = new cPrefabControllerBattleUIBattleEffect(m_ParentScene);
			//--
			//EffectUP バフ（通常）
			m_EffectUP = new cPrefabControllerBattleUIBattleEffectUP(m_ParentScene);
			//--
			//EffectUP2 バフ（最大）
			m_EffectUP2 = new cPrefabControllerBattleUIBattleEffectUP2(m_ParentScene);
			//--
			//EffectUP3 バフ（切れた）
			m_EffectUP3 = new cPrefabControllerBattleUIBattleEffectUP3(m_ParentScene);
			//--
			//EffectDown デバフ（通常）
			m_EffectDOWN = new cPrefabControllerBattleUIBattleEffectDOWN(m_ParentScene);
			//--
			//EffectDown2 デバフ（最大）
			m_EffectDOWN2 = new cPrefabControllerBattleUIBattleEffectDOWN2(m_ParentScene);
			//--
			//EffectCure 治療
			m_EffectCure = new cPrefabControllerBattleUIBattleEffectCure(m_ParentScene);
			//--
			//EffectReset 除去
			m_EffectReset = new cPrefabControllerBattleUIBattleEffectReset(m_ParentScene);
			//--
			//EffectRegenerate 再生
			m_EffectRegenerate = new cPrefabControllerBattleUIBattleEffectRegenerate(m_ParentScene);
			//--
			//EffectTypeA 状態異常 スケールアップ
			m_EffectTypeA = new cPrefabControllerBattleUIBattleEffectTypeA(m_ParentScene);
			//--
			//EffectTypeB 状態異常 スケールダウン
			m_EffectTypeB = new cPrefabControllerBattleUIBattleEffectTypeB(m_ParentScene);
			//--
			//EffectTypeC 状態異常
			m_EffectTypeC = new cPrefabControllerBattleUIBattleEffectTypeC(m_ParentScene);
			//--
			//EffectTypeC2 状態異常
			m_EffectTypeC2 = new cPrefabControllerBattleUIBattleEffectTypeC2(m_ParentScene);

			//--
			//生成
			resourceManager.AttachPrefabUI(getGameObject("UIEffect"), m_Effect, eLayer.UI);
			// Attaching starts only after all effect controllers exist; each name here must match
			// an entry in the indexer.
			resourceManager.AttachPrefabUI(getGameObject("UIEffectUP"), m_EffectUP, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectUP2"), m_EffectUP2, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectUP3"), m_EffectUP3, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectDOWN"), m_EffectDOWN, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectDOWN2"), m_EffectDOWN2, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectCure"), m_EffectCure, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectReset"), m_EffectReset, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectRegenerate"), m_EffectRegenerate, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectTypeA"), m_EffectTypeA, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectTypeB"), m_EffectTypeB, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectTypeC"), m_EffectTypeC, eLayer.UI);
			resourceManager.AttachPrefabUI(getGameObject("UIEffectTypeC2"), m_EffectTypeC2, eLayer.UI);

			//フルスクリーンフォーカス
			m_TouchFullscreen = new cPrefabControllerBattleUITouchFullscreen(m_ParentScene);
			resourceManager.AttachPrefabUI(getGameObject("UITouchFullscreen"), m_TouchFullscreen, eLayer.UI);
		}

		/// <summary>
		/// Each block checks for null and clears its field afterwards, so calling Destroy before
		/// createPrefab, or calling it twice, does nothing more. The template GameObjects stay in
		/// place; clearObject removes those.
		/// </summary>
		public virtual void Destroy()
		{
			if(m_Number != null){
				m_Number.Destroy(true);
				m_Number = null ;
			}
			if(m_Damage != null){
				// The damage controller is the only one cleared before it is destroyed.
				m_Damage.Clear();
				m_Damage.Destroy(true);
				m_Damage = null ;
			}
			if(m_Effect != null){
				m_Effect.Destroy(true);
				m_Effect = null ;}
			if(m_EffectUP != null){
				m_EffectUP.Destroy(true);
				m_EffectUP = null ;}
			if(m_EffectUP2 != null){
				m_EffectUP2.Destroy(true);
				m_EffectUP2 = null ;}
			if(m_EffectUP3 != null){
				m_EffectUP3.Destroy(true);
				m_EffectUP3 = null ;}
			if(m_EffectDOWN != null){
				m_EffectDOWN.Destroy(true);
				m_EffectDOWN = null ;}
			if(m_EffectDOWN2 != null){
				m_EffectDOWN2.Destroy(true);
				m_EffectDOWN2 = null ;}
			if(m_EffectCure != null){
				m_EffectCure.Destroy(true);
				m_EffectCure = null ;}
			if(m_EffectReset != null){
				m_EffectReset.Destroy(true);
				m_EffectReset = null ;}
			if(m_EffectRegenerate != null){
				m_EffectRegenerate.Destroy(true);
				m_EffectRegenerate = null ;}
			if(m_EffectTypeA != null){
				m_EffectTypeA.Destroy(true);
				m_EffectTypeA = null ;}
			if(m_EffectTypeB != null){
				m_EffectTypeB.Destroy(true);
				m_EffectTypeB = null ;}
			if(m_EffectTypeC != null){
				m_EffectTypeC.Destroy(true);
				m_EffectTypeC = null ;}
			if(m_EffectTypeC2 != null){
				m_EffectTypeC2.Destroy(true);
				m_EffectTypeC2 = null ;}

			if(m_TouchFullscreen != null){
				m_TouchFullscreen.Destroy(true);
				m_TouchFullscreen = null ;}
		}
	}
}
