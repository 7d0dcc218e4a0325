/*
 * Shows a short text cut-in during battle. The constructor stores the text and a parent transform.
 * Create loads the UI/Battle directory bundle, then loads and instantiates the command_CutIn
 * prefab and moves it to the origin of that parent. Awake writes the text into the first child
 * label. After initialization, Update adds frame time while the cut-in is shown and calls Hide
 * once more than PlayTime seconds have passed. IsShow turns false at the same time.
 */
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Battle
{

	public class cPrefabControllerBattlecommand_CutIn : aPrefabController
	{

		string m_text;

		private float m_playTime_s = 0.0f;
		private const float PlayTime = 2.0f;

		private Transform m_parentTransform;

		public cPrefabControllerBattlecommand_CutIn( aSceneController parentScene,string text, Transform parentTransform)
			: base (parentScene)
		{
			this.m_text = text;
			this.m_parentTransform = parentTransform;
		}

		/// <summary>
		/// IsShow depends only on elapsed play time, so it reads false from 2.0 seconds on,
		/// whatever the base hide state is.
		/// </summary>
		public override bool IsShow{
			get{
				return ( m_playTime_s < PlayTime );
			}
		}

		public System.Collections.IEnumerator Create() {

			cResourceManager rm = ParentScene.ResourceManager;
			string prefabName = "command_CutIn";
			// The whole directory bundle is loaded, and then only the command_CutIn asset is
			// loaded from it by name.
			cAssetBundle ab = rm.LoadDirectory("UI/Battle", false, false);

			while(ab.IsLoading) {
				yield return null;
			}

			ab.LoadAssetAsync(new string[]{ prefabName });
			while(ab.IsLoadingAssets) {
				yield return null;
			}

			Object prefab = ab.GetObjectFromName( prefabName );
			if( prefab == null ){
				Debug.LogError("prefab is null.");
			}

			ParentScene.ResourceManager.InstantiatePrefabUI(prefab, this, eLayer.UI, string.Empty);

			ab.Unload(false);

			// Reparenting and zeroing the local position place the cut-in at the origin of the
			// transform given to the constructor.
			Object.transform.parent = m_parentTransform;
			Object.transform.localPosition = Vector3.zero;
		}

		public override void Awake() {

			var label = Object.GetComponentInChildren<UILabel>();
			label.text = m_text;

			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
			m_Hide = false;
			CSTransform.SetSafeActive( Object,     true );
		}

		public override void Update() {

			if( !IsInitialize ){
				return;
			}

			if( IsPlaying ){
				return;
			}

			if( !IsShow ){
				return;
			}

			CSTransform.SetSafeActive( Object,     true );

			// For example, with 0.5-second frames the total goes 0.5, 1.0, 1.5, 2.0, and IsShow is
			// false on the next frame.
			m_playTime_s += Time.deltaTime;

			if( m_playTime_s > PlayTime ){
				Hide( 0.0f );
			}
		}
	}

}
