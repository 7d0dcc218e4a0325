/*
 * Plays a samurai evolution demo scene. Load reads the before and after samurai and the material
 * list from GalnovoDemoDataPool, and fills any missing entry from the inspector debug IDs. It then
 * builds the status window, loads atlases into the sprites and particle materials, loads the new
 * samurai's voice, and registers each cut's Animator with the shared GalnovoDemoCommonProcessing
 * component. Exec steps through stateOrderList one cut at a time. When the new samurai cannot
 * evolve further it shows a dialog, then waits until cp.isTouchEnd is set through InputHandler and
 * JudgeEnd. End releases what Load acquired, so Load must finish before End runs.
 * EvolutionUnitCutProcessing routes its sound requests to this scene script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.Sound;

/// <summary>
/// Relays sound requests to the scene script through private methods that take a cue name;
/// demoRootScript must be assigned in the inspector or every call throws a NullReferenceException.
/// </summary>
public class EvolutionUnitCutProcessing : Samurai.aMb
{
	[SerializeField][Tooltip("デモシーン親スクリプト参照")] private Samurai.App.Demo.cMbDemoSceneEvolution_unitCutEvolution_unit demoRootScript;

	private void PlaySE( string queName )
	{
		demoRootScript.PlaySoundEffect(queName);
	}

	private void PlaySamuraiVoice( string queName )
	{
		demoRootScript.PlaySamuraiVoice(queName);
	}

	private void PlayEvolutionJingle()
	{
		demoRootScript.PlayEvolutionJingle();
	}

}

namespace Samurai.App.Demo
{
public class cMbDemoSceneEvolution_unitCutEvolution_unit : aMbDemoScene
{
	// DEBUG
	
	[SerializeField][Header("──────────DEBUG MENU─────────────────────────────────────────────")][Tooltip( "進化前サムライID" )] private Samurai.App.Common.eSamurai beforeSamuraiId;
	[SerializeField][Tooltip( "進化後サムライID" )] private Samurai.App.Common.eSamurai afterSamuraiId;
	[Tooltip( "素材サムライID" )][SerializeField] private Samurai.App.Common.eSamurai[] debugMaterialSamuraiIdList;
	[Header("─────────────────────────────────────────────────────────────────")]
	
	[SerializeField] private Galnovo.Demo.Common.GalnovoDemoCommonProcessing cp;
	private Galnovo.Demo.Atlas.GalnovoDemoAtlasProcessing ap;
	private Sound.cSoundManager sm;
	private cGameParamManager pm;

	private cSamuraiData beforeSamuraiData;
	private cUIAtlas beforeSamuraiAtlasReference;

	private List<cSamuraiData> materialSamuraiDataList = new List<cSamuraiData>();
	private List<cUIAtlas> materialSamuraiAtlasReferenceList = new List<cUIAtlas>();
	
	private cSamuraiData afterSamuraiData;
	private cUIAtlas afterSamuraiAtlasReference;

	private cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo statusPrefabController;
	private GameObject statusWindow;

#region UI
	// UIAtlasManagerが使えないので、普通にジェネレートして使う
	[SerializeField] private GameObject[] effKatanaList;
	[SerializeField] private GameObject[] addSetList;
	
	// Image
	[SerializeField] private UISprite[] materialSamuraiSpriteList;
	[SerializeField] private UISprite[] materialSamuraiBlackSpriteList;
	[SerializeField] private UISprite[] materialSamuraiBlurSpriteList;
	[SerializeField] private UISprite baseSamuraiSprite;
	[SerializeField] private UISprite blurSamuraiSprite;
	[SerializeField] private UISprite redSamuraiSprite;
	[SerializeField] private UISprite blackSamuraiSprite;
	[SerializeField] private UISprite yellowSamuraiSprite;
	[SerializeField] private UISprite whiteSamuraiSprite;
	[SerializeField] private UISprite evoSamuraiSprite;
#endregion
	
#region Particle
	[SerializeField] private ParticleSystem samuraiSilhouettePsBlur;
	[SerializeField] private ParticleSystem samuraiSilhouettePsAddBlur;
	[SerializeField] private ParticleSystem samuraiSilhouettePsYellow1;
	[SerializeField] private ParticleSystem samuraiSilhouettePsYellow2;
	[SerializeField] private ParticleSystem samuraiSilhouettePsBlack1;
	[SerializeField] private ParticleSystem samuraiSilhouettePsBlack2;
	[SerializeField] private ParticleSystem samuraiSilhouettePsBlack3;
#endregion
	
	// 最大進化時のダイアログタイトル
	[SerializeField] string maxEvolutionTitle;

	[SerializeField] private List<GameObject> cutObjectList = new List<GameObject>();
	/// <summary>
	/// The hundreds digit of each entry picks the cut, as a 1-based index into cutObjectList and
	/// cp.animatorList, and the whole value goes to cp.NextState; for example 202 gives cut 2,
	/// which is cutObjectList[1].
	/// </summary>
	private List<int> stateOrderList = new List<int>{ 101 }; // ex.101, 202
	/// <summary>
	/// Holds a single ID, set in Load to the new samurai; its voice is loaded in Load, played by
	/// PlaySamuraiVoice and released in End.
	/// </summary>
	private Samurai.App.Common.eSamurai[] samuraiEnumList = new Samurai.App.Common.eSamurai[1];

	[SerializeField] private GameObject uiRoot;
	[SerializeField] private GameObject statusWindowRoot;
	
	[SerializeField] private GameObject rarityStarEff;
	[SerializeField] private UISprite rarityStarSprite;
	[SerializeField] private UISprite[] starLineEffList;
	
	// 通常ロード
	public override IEnumerator Load(aSceneController sceneController)
	{
		aMb.printf("Load");
		sceneController.GenericUI.FadeBlackOut();
		sm = sceneController.SoundManager;
		pm = sceneController.ParamManager;

		ap = gameObject.AddComponent<Galnovo.Demo.Atlas.GalnovoDemoAtlasProcessing>();

		// Each missing pool entry is replaced with debug data so the scene can run on its own; a
		// warning is logged for each substitution.
		if(GalnovoDemoDataPool.SamuraiRarityup_Materials == null)
		{
			Samurai.App.Common.eSamurai[] tmpMaterialSamuraiList = debugMaterialSamuraiIdList;
			GalnovoDemoDataPool.SamuraiRarityup_Materials = tmpMaterialSamuraiList;
			UnityEngine.Debug.LogWarning( name + " error : GalnovoDemoDataPool.SamuraiRarityup_Materials is not found" );
		}
		
		if(GalnovoDemoDataPool.SamuraiRarityup_PreParam == null)
		{
			Samurai.App.Common.cSamurai beforeSamurai = new Samurai.App.Common.cSamurai(pm.getSamuraiData(beforeSamuraiId), (uint)0);
			GalnovoDemoDataPool.SamuraiRarityup_PreParam = beforeSamurai;
			UnityEngine.Debug.LogWarning( name + " error : GalnovoDemoDataPool.SamuraiRarityup_PreParam is not found" );
		}
		aMb.printf("GalnovoDemoDataPool.SamuraiRarityup_PreParam.Rare:" + GalnovoDemoDataPool.SamuraiRarityup_PreParam.Rare);
		if(GalnovoDemoDataPool.SamuraiRarityup_NewParam == null)
		{
			Samurai.App.Common.cSamurai afterSamurai = new Samurai.App.Common.cSamurai(pm.getSamuraiData(afterSamuraiId), (uint)0 );
			afterSamurai.Level = 2; // 通過テスト用
			afterSamurai.Exp = 200; // 通過テスト用
			afterSamurai.SamuraiPartsCount = 2; // 装備してる武器
			GalnovoDemoDataPool.SamuraiRarityup_NewParam = afterSamurai;
			UnityEngine.Debug.LogWarning( name + " error : GalnovoDemoDataPool.SamuraiRarityup_NewParam is not found" );
		}
		aMb.printf("GalnovoDemoDataPool.SamuraiRarityup_NewParam.Rare:" + GalnovoDemoDataPool.SamuraiRarityup_NewParam.Rare);
		
		// The status window is created from the pre-evolution samurai and then given both states,
		// so ApplyStatusChange can later switch it to the new values.
		statusPrefabController = new cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo(sceneController);
		yield return cGameManager.StartCoroutine(statusPrefabController.Create(GalnovoDemoDataPool.SamuraiRarityup_PreParam, eLayer.UI));
		statusPrefabController.SetDemoStatus(GalnovoDemoDataPool.SamuraiRarityup_NewParam, GalnovoDemoDataPool.SamuraiRarityup_PreParam );
		// The window is looked up by name under uiRoot and moved under statusWindowRoot at x =
		// -300.
		statusWindow = CSTransform.SearchObjectFromName(uiRoot, "UIUnitGrowthDetailStatus");
		statusWindow.layer = LayerMask.NameToLayer("UI");
		statusWindow.transform.parent = statusWindowRoot.transform;
		statusWindow.transform.localPosition = new Vector3(-300, 0, 0);
		// 素材不足の時は、エフェクトやめる
		for(int i=0;i<5;i++)
		{
			if(i >= GalnovoDemoDataPool.SamuraiRarityup_Materials.Length)
			{
				Destroy(effKatanaList[i]);
				Destroy(addSetList[i]);
			}else {
				if(GalnovoDemoDataPool.SamuraiRarityup_Materials[i] == eSamurai.NONE)
				{
					Destroy(effKatanaList[i]);
					Destroy(addSetList[i]);
				}
			}
		}
		// These image steps must finish before the texture copies below, because those copies read
		// the atlases attached to baseSamuraiSprite and evoSamuraiSprite.
		yield return cGameManager.StartCoroutine(SetBeforeSamuraiImage(sceneController, GalnovoDemoDataPool.SamuraiRarityup_PreParam.ID));
		yield return cGameManager.StartCoroutine(SetAfterSamuraiImage(sceneController, GalnovoDemoDataPool.SamuraiRarityup_NewParam.ID));
		yield return cGameManager.StartCoroutine(SetMaterialSamuraiImage(sceneController, GalnovoDemoDataPool.SamuraiRarityup_Materials));
		// Each call takes the _AlphaTex of a sprite atlas material and writes it into the named
		// slot of a particle renderer's material. The base sprite feeds Black1, and the evolved
		// sprite feeds the other particles.
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(baseSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsBlack1.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsBlur.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsBlur.GetComponent<Renderer>().material, "_AlphaTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsAddBlur.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsYellow1.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsYellow2.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsBlack2.GetComponent<Renderer>().material, "_MainTex" ));
		yield return cGameManager.StartCoroutine(ap.getTextureForMaterialSettingTexture(evoSamuraiSprite.atlas.spriteMaterial, "_AlphaTex", samuraiSilhouettePsBlack3.GetComponent<Renderer>().material, "_MainTex" ));
		
		// 星
		rarityStarSprite.atlas = GenerateAddMaterialAtlas(rarityStarSprite);
		foreach(UISprite sprite in starLineEffList)
		{
			sprite.atlas = GenerateAddMaterialAtlas(sprite);
		}
		
		GameObject starGroup = new GameObject();
		// Finds the status window's child named "Star" plus the new rarity's integer value, and
		// moves rarityStarEff onto it at its local origin.
		starGroup = CSTransform.SearchObjectFromName(this.statusWindow.gameObject, "Star" + ((int)GalnovoDemoDataPool.SamuraiRarityup_NewParam.Rare));
		rarityStarEff.transform.parent = starGroup.transform;
		rarityStarEff.transform.localPosition = new Vector3(0, 0, 0);

		// Sets element 0 to the new samurai's ID, so the voice loaded, played and released is
		// always that samurai's.
		samuraiEnumList.SetValue(GalnovoDemoDataPool.SamuraiRarityup_NewParam.ID ,0);
		yield return cGameManager.StartCoroutine(LoadSamuraiVoice(samuraiEnumList));

		// Animators are added in cutObjectList order, so cut N's Animator sits at
		// cp.animatorList[N-1], which is the index Exec uses.
		foreach(GameObject cutObject in this.cutObjectList)
		{
			cp.animatorList.Add(cutObject.GetComponent<Animator>());
		}
		
		yield return null;
	}

	/// <summary>
	/// Loads the samurai's atlas before wrapping it in a cUIDemoSamuraiAtlas, then attaches its
	/// "all" sprite to the base sprite.
	/// </summary>
	private IEnumerator SetBeforeSamuraiImage(aSceneController sceneController, Samurai.App.Common.eSamurai eId)
	{
		beforeSamuraiData = ap.GetSamuraiData(sceneController,eId);
		yield return cGameManager.StartCoroutine(beforeSamuraiData.loadAtlas(false));
		beforeSamuraiAtlasReference = new cUIDemoSamuraiAtlas(beforeSamuraiData);
		beforeSamuraiAtlasReference.AttachSprite(baseSamuraiSprite, "all", false);
		yield return null;
	}
	
	/// <summary>
	/// Attaches the evolved samurai's "all" sprite to each of the six effect sprites, and these are
	/// what the particle texture copies in Load read from.
	/// </summary>
	private IEnumerator SetAfterSamuraiImage(aSceneController sceneController, Samurai.App.Common.eSamurai eId)
	{
		afterSamuraiData = ap.GetSamuraiData(sceneController,eId);
		yield return cGameManager.StartCoroutine(afterSamuraiData.loadAtlas(false));
		afterSamuraiAtlasReference = new cUIDemoSamuraiAtlas(afterSamuraiData);
		afterSamuraiAtlasReference.AttachSprite(blurSamuraiSprite, "all", false);
		afterSamuraiAtlasReference.AttachSprite(redSamuraiSprite, "all", false);
		
		afterSamuraiAtlasReference.AttachSprite(blackSamuraiSprite, "all", false);
		afterSamuraiAtlasReference.AttachSprite(yellowSamuraiSprite, "all", false);
		afterSamuraiAtlasReference.AttachSprite(whiteSamuraiSprite, "all", false);
		afterSamuraiAtlasReference.AttachSprite(evoSamuraiSprite, "all", false);
		yield return null;
	}
	
	/// <summary>
	/// Sprites are indexed by the original slot i, while the data and atlas lists keep only the
	/// entries that are not NONE. For [A, NONE, B], B lands in sprite slot 2 but sits at list index
	/// 1, and End releases both lists in full.
	/// </summary>
	private IEnumerator SetMaterialSamuraiImage(aSceneController sceneController, Samurai.App.Common.eSamurai[] eIdList)
	{
		// 武士がいるやつだけ取ってくる
		for(int i=0;i<eIdList.Length;i++)
		{
			if(eIdList[i] != Samurai.App.Common.eSamurai.NONE)
			{
				materialSamuraiDataList.Add(ap.GetSamuraiData(sceneController, eIdList[i]));
				cSamuraiData materialData = materialSamuraiDataList[materialSamuraiDataList.Count - 1];
				yield return cGameManager.StartCoroutine(materialData.loadAtlas(false));
				materialSamuraiAtlasReferenceList.Add(new cUIDemoSamuraiAtlas(materialData));
				cUIAtlas materialAtlas = materialSamuraiAtlasReferenceList[materialSamuraiAtlasReferenceList.Count - 1];
				materialAtlas.AttachSprite(materialSamuraiSpriteList[i], "all", false);
				materialAtlas.AttachSprite(materialSamuraiBlackSpriteList[i], "all", false);
				materialAtlas.AttachSprite(materialSamuraiBlurSpriteList[i], "all", false);
			}
		}
		yield return null;
	}
	// 進化ジングル
	public void PlayEvolutionJingle()
	{
		// Maps the new rarity from Level1 to Level5 onto jingle cues JIN_0001 to JIN_0005; any
		// other rarity plays nothing.
		switch(GalnovoDemoDataPool.SamuraiRarityup_NewParam.Rare)
		{
		case Samurai.App.Common.eRare.Level1 : PlaySoundEffect("JIN_0001"); break;
		case Samurai.App.Common.eRare.Level2 : PlaySoundEffect("JIN_0002"); break;
		case Samurai.App.Common.eRare.Level3 : PlaySoundEffect("JIN_0003"); break;
		case Samurai.App.Common.eRare.Level4 : PlaySoundEffect("JIN_0004"); break;
		case Samurai.App.Common.eRare.Level5 : PlaySoundEffect("JIN_0005"); break;
		default : break;
		}
	}
	// ボイス再生
	public void PlaySamuraiVoice( string queName )
	{
		// The voice is skipped when no samurai ID is set, but the status window update still runs
		// on every call.
		if(samuraiEnumList[0] != eSamurai.NONE)
		{
			PlaySamuraiVoice(samuraiEnumList[0], queName);
		}
		statusPrefabController.ApplyStatusChange();
	}
	
	
	//通常の入力時処理
	public IEnumerator InputHandler()
	{
		// Only cut 1 reacts to input. While animations are still running, the tap skips them and
		// applies the status change immediately; after they finish, it requests the end of the
		// scene.
		switch(this.cp.cutId)
		{
		case 1:
			// アニメーションが終わっているかどうか判定
			if(!cp.all_animation_end)
			{
				// 終わってないなら飛ばそうか聞く
				cp.GalnovoDemoSkip();
				this.statusPrefabController.ApplyStatusChange();
			}else{
				// 終わってたら終わっていいかどうか聞くか飛ばして終了
				JudgeEnd();
			}
			break;
		default:
			break;
		}
		yield return null;
	}
	
	// 終わって良いかどうかを問いかける
	public void JudgeEnd()
	{
		// すでにTrueなら二重押し防止で何もしない
		if(!this.cp.isTouchEnd)
		{
			this.cp.isTouchEnd = true;
		}
	}
	
	/// <summary>
	/// Checks SoundCueSheet in order and plays from the first sheet that contains the cue; if no
	/// sheet has it, nothing plays.
	/// </summary>
	public void PlaySoundEffect( string queName )
	{
		for(int i=0;i<this.SoundCueSheet.Length;i++)
		{
			if(this.sm.HasCue(this.SoundCueSheet[i], queName))
			{
				this.PlaySE(this.SoundCueSheet[i], queName, false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Hides every cut at start, and Exec then shows one cut at a time.
	/// </summary>
	private void Start()
	{
		foreach(GameObject cutObject in this.cutObjectList)
		{
			cutObject.SetActive(false);
		}
	}
	// addアトラス使うやつ時の対処方法
	private UIAtlas GenerateAddMaterialAtlas(UISprite sprite)
	{
		// Clones both the atlas and its material before swapping the shader, so sprites that use
		// the original atlas keep their look.
		UIAtlas generateAtlas = (UIAtlas)Object.Instantiate(sprite.atlas);
		generateAtlas.spriteMaterial = new Material(sprite.atlas.spriteMaterial);
		generateAtlas.spriteMaterial.shader = Shader.Find ("Samurai/Unlit/Additive Colored and Alpha");
		return generateAtlas;
	}

	// 演出開始
	public override IEnumerator Exec(aSceneController sceneController)
	{
		aMb.printf("Exec");
		this.PlaySoundEffect("mute_bgm_on");
		sceneController.GenericUI.FadeIn(0);
		
		// cp.isSkip is set and the index bound is fixed before the loop. With the default single
		// entry 101, the do-while body runs once for cut 1.
		cp.stateEndIndex = this.stateOrderList.Count;
		cp.isSkip = true;
		do
		{
			cp.HideCutAll(this.cutObjectList);
			int stateId = stateOrderList[cp.stateOrderIndex];
			// Integer division happens before FloorToInt, so for example 101 / 100 gives 1.
			cp.cutId = Mathf.FloorToInt(stateId/100);
			cp.DisplayCut(cutObjectList[cp.cutId -1]);
			yield return cGameManager.StartCoroutine( cp.NextState( this.cp.animatorList[cp.cutId -1], stateId ) );
			cp.stateOrderIndex++;
			// Waits for the common processing component to report that the current state's
			// animation has ended before moving to the next state.
			while(!cp.animation_end)
			{
				yield return null;
			}
			aMb.printf("stateOrderIndex:" + cp.stateOrderIndex + "stateEndIndex:" + cp.stateEndIndex);
		}
		while(cp.stateOrderIndex < cp.stateEndIndex);
		aMb.printf("全アニメーション再生終了");
		// Setting this flag switches InputHandler from skipping to ending the scene.
		cp.all_animation_end = true;
		// 最大進化した場合に、演出を追加
		if(GalnovoDemoDataPool.SamuraiRarityup_NewParam.Data.NextId == eSamurai.NONE)
		{
			aMb.printf("EvolutionUnit_SamuraiLevelMax:" + Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow(Text.Get("EvolutionUnit_SamuraiLevelMax")));
			sceneController.GenericUI.ShowCommonDialog(maxEvolutionTitle,  Text.Get("EvolutionUnit_SamuraiLevelMax") ,3 , false);
			while(sceneController.GenericUI.IsShowDialog)
			{
				yield return null;
			}
		}
		// After the fixed delay in cp.end_wait_second, Exec finishes only once isTouchEnd has been
		// set by JudgeEnd.
		yield return new WaitForSeconds(cp.end_wait_second);
		
		while(!cp.isTouchEnd)
		{
			yield return null;
		}
		yield return null;
	}
	
	// 演出終了
	public override IEnumerator End(aSceneController sceneController)
	{
		// Each atlas wrapper is released before the data that owns its atlas, and the voice is
		// released through the same one-element ID array used to load it.
		aMb.printf("End");
		StopAllVoiceAndSE();
		beforeSamuraiAtlasReference.Release();
		beforeSamuraiData.releaseAtlas();
		afterSamuraiAtlasReference.Release();
		afterSamuraiData.releaseAtlas();
		foreach(cUIAtlas ua in this.materialSamuraiAtlasReferenceList)
		{
			ua.Release();
		}
		foreach(Samurai.App.Common.cSamuraiData data in this.materialSamuraiDataList)
		{
			data.releaseAtlas();
		}
		ReleaseSamuraiVoice(samuraiEnumList);
		sceneController.GenericUI.FadeBlackOut();
		yield return null;
	}
}
}
