/*
 * Plays the result demo for a samurai power-up: Load reads the pre and post power-up samurai, the
 * material samurai and any kunoichi skill from the static GalnovoDemoDataPool, filling any missing
 * entry from the inspector debug fields. From that data it builds stateOrderList, loads the
 * samurai atlases and voice, copies silhouette textures into particles, and lays out the level and
 * rank digit sprites and command-level diffs. Exec then plays each queued animator state through
 * the shared cp object, waits for the status demo, the command list and a final touch.
 * InputHandler uses cp's flags to resume, skip or end the demo, and End releases everything Load
 * acquired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Galnovo.Demo;
using Galnovo.Demo.Atlas;
using Galnovo.Demo.StringExtensions;
using Samurai.Sound;
using Samurai.App.Home;
using Galnovo.Demo.Common;

namespace Samurai.App.Demo
{
public class cMbDemoSceneCompose_unitCutCompose_unit01 : aMbDemoScene
{

	/// <summary>
	/// One-slot array holding the new samurai's ID, filled in Load and used to load, play and
	/// release that samurai's voice.
	/// </summary>
	private eSamurai[] samuraiEnumList = new eSamurai[1];

	private GalnovoDemoAtlasProcessing ap;
	private cSoundManager sm;
	private bool isAnySkillLevelMax;
	cGameParamManager pm;
	cSamuraiData baseSamuraiData;
	List <cSamuraiData> materialSamuraiDataList = new List<cSamuraiData>();
	 
	cUIDemoSamuraiAtlas baseSamuraiAtlasReference;
	cUIAtlas samuraiYellowReference;
	List <cUIAtlas> materialSamuraiAtlasReferenceList = new List<cUIAtlas>();

	aSceneController MySceneController;

	cPrefabControllerHomeUIKunoichiSkillCutIn UIKunoichiSkillCutIn;

	[SerializeField] List<GameObject> cutObjectList = new List<GameObject>();
	/// <summary>
	/// Animator state IDs that Exec plays in order; the hundreds digit selects the cut, so 101
	/// through 105 all use the first cut object.
	/// </summary>
	List<int> stateOrderList = new List<int>();

	cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo statusPrefabController;
	cPrefabControllerHomeUICommandLevelUp m_CommandLevelUp;
	GameObject statusWindow;
	List<cCommandSkillDiffData> m_CommandDiffList;

	/// <summary>
	/// Lets Skip jump the first cut ahead only once per scene instance.
	/// </summary>
	bool isSkipCut1 = true;

	#region debug setting
	[Header("──────────DEBUG MENU─────────────────────────────────────────────")]

	[Tooltip("大成功フラグ")][SerializeField] bool debugIsGreatSuccess;
	[Tooltip("合成前サムライID")][SerializeField] eSamurai debugPreSamuraiId;
	[Tooltip("合成後サムライID")] [SerializeField]eSamurai debugNewSamuraiId;
	[Tooltip("素材サムライID")] [SerializeField]eSamurai[] debugMaterialSamuraiId;
	[Tooltip("合成前サムライLv")] [SerializeField]int debugSamuraiPreLevel;
	[Tooltip("合成後サムライLv")] [SerializeField]int debugSamuraiNewLevel;
	[Tooltip("合成前サムライランク")] [SerializeField]int debugSamuraiPreRank;
	[Tooltip("合成後サムライランク")] [SerializeField]int debugSamuraiNewRank;
	/// <summary>
	/// Set only when the pool has no materials, which also enables the debug kunoichi defaults
	/// below.
	/// </summary>
	bool isDebug;
	#endregion
	[Header("─────────────────────────────────────────────────────────────────")]

	[SerializeField] GalnovoDemoCommonProcessing cp;

	[SerializeField] List<UISprite> MaterialSwordList;
	[SerializeField] UISprite baseSamuraiSprite;
	[SerializeField] UISprite blurSamuraiSprite;

	[SerializeField] UISprite redSamuraiSprite;
	[SerializeField] UISprite blackSamuraiSprite;
	[SerializeField] UISprite yellowSamuraiSprite;
	[SerializeField] UISprite blackCharaUnderSprite;
	[SerializeField] UISprite mainCharaGraySprite;
	[SerializeField] UISprite mainCharaWhiteSprite;
	[SerializeField] UISprite[] materialSamuraiSpriteList;

	[SerializeField] ParticleSystem samuraiSilhouettePsBlur;
	[SerializeField] ParticleSystem samuraiSilhouettePsRoot;
	[SerializeField] ParticleSystem samuraiSilhouettePsSub1;
	[SerializeField] ParticleSystem samuraiSilhouettePsSub2;
	[SerializeField] ParticleSystem samuraiSilhouettePsAddBlur;

	[SerializeField] string SamurailevelMaxTitle;
	[SerializeField] string SamurailevelMaxText;

	[SerializeField] string SkilllevelMaxTitle;
	[SerializeField] string SkilllevelMaxText;

	[SerializeField] UISprite[] preLevelSpriteList;
	[SerializeField] UISprite[] newLevelSpriteList;
	[SerializeField] GameObject preLevelSpriteGroup;
	[SerializeField] GameObject newLevelSpriteGroup;

	[SerializeField] UISprite[] preRankSpriteList;
	[SerializeField] UISprite[] newRankSpriteList;
	[SerializeField] GameObject preRankSpriteGroup;
	[SerializeField] GameObject newRankSpriteGroup;
	[SerializeField] GameObject uiRoot;
	[SerializeField] GameObject statusWindowRoot;
	[SerializeField] GameObject commanLevelUpRoot;

	/// <summary>
	/// InputHandler ignores taps until Load has finished, so cp and the atlases are ready before
	/// any skip.
	/// </summary>
	bool resourceLoadFinish;

	/// <summary>
	/// Plays the kunoichi skill cut-in only when the pool holds a skill other than None, and waits
	/// for it to finish.
	/// </summary>
	public IEnumerator IsKunoichiSkill()
	{
		if(GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID != eKunoichiSkill.None )
		{
			Debug.Log("GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID:"+GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID);
			yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(MySceneController, GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray,GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID));
		}
	}
	
	override public IEnumerator Load(aSceneController sceneController)
	{
		Debug.Log("Load");
		sm = sceneController.SoundManager;
		pm = sceneController.ParamManager;

		// A missing material list marks the run as debug and substitutes the inspector IDs, so the
		// later steps always have data.
		if (GalnovoDemoDataPool.SamuraiPowerup_Materials == null) {
			isDebug = true;
			GalnovoDemoDataPool.SamuraiPowerup_Materials = debugMaterialSamuraiId;
			Debug.LogWarning (this.name+" error : GalnovoDemoDataPool.SamuraiPowerup_Materials is not found");
		}

		if (GalnovoDemoDataPool.SamuraiPowerup_PreParam == null) {
			var preSamurai = new cSamurai (pm.getSamuraiData (debugPreSamuraiId));

			preSamurai.Level = debugSamuraiPreLevel;
			preSamurai.SamuraiPartsLevel = debugSamuraiPreRank;
			preSamurai.Exp = 50;
			preSamurai.SamuraiPartsLevel = debugSamuraiPreRank;
			GalnovoDemoDataPool.SamuraiPowerup_PreParam = preSamurai;
			cMb.printf (GalnovoDemoStringExtensions.Yellow("最大レベル：")+GalnovoDemoDataPool.SamuraiPowerup_PreParam.PrivateLevelMax);
			Debug.LogWarning (this.name+" error : GalnovoDemoDataPool.SamuraiPowerup_PreParam is not found");
		}

		if (GalnovoDemoDataPool.SamuraiPowerup_NewParam == null) {
			var newSamurai = new cSamurai (pm.getSamuraiData (debugNewSamuraiId));
			newSamurai.Level = debugSamuraiNewLevel;
			newSamurai.Exp = 5000;
			newSamurai.SamuraiPartsLevel = debugSamuraiNewRank;
			newSamurai.SamuraiPartsLevel = debugSamuraiNewRank;
			GalnovoDemoDataPool.SamuraiPowerup_NewParam = newSamurai;
			Debug.LogWarning (this.name+" error : GalnovoDemoDataPool.SamuraiPowerup_NewParam is not found");
		}
		// The voice is loaded for the post power-up samurai, which is the ID PlaySamuraiVoice and
		// End later use.
		samuraiEnumList.SetValue(GalnovoDemoDataPool.SamuraiPowerup_NewParam.ID,0);
		yield return cGameManager.StartCoroutine(this.LoadSamuraiVoice(samuraiEnumList));

		// A one-element kunoichi array whose entry is 1 only in debug runs with the great-success
		// flag, and 0 otherwise.
		if (GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray == null) {
			var kunoichiIDarray = new uint[1];
			if (isDebug) {
				if (this.debugIsGreatSuccess) {
					kunoichiIDarray [0] = 1;
				}
			}
			GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = kunoichiIDarray;
		}

		if (GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID == eKunoichiSkill.None) { 
			if (isDebug) {
				if (this.debugIsGreatSuccess) {		
					GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.No003;
				}
			}
		}
		// The first state is always queued, 101 without a kunoichi skill and 102 with one, so the
		// list is never empty. For example, level 10 to 12 with rank 2 to 3 and no skill gives
		// [101, 103, 104, 105].
		if (GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID == eKunoichiSkill.None) { 
			stateOrderList.Add (101);
		} else {
			stateOrderList.Add (102);
		}
		//レベルが増えていたら
		if (GalnovoDemoDataPool.SamuraiPowerup_NewParam.Level > GalnovoDemoDataPool.SamuraiPowerup_PreParam.Level) {
			// Queued when the level rose, whatever happened to the rank.
			stateOrderList.Add(103);
		}
		cMb.printf(GalnovoDemoStringExtensions.Yellow("GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel:")+GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel);
		cMb.printf(GalnovoDemoStringExtensions.Yellow("GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel:")+GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel);
		//レベルとランクが増えていたら
		if (GalnovoDemoDataPool.SamuraiPowerup_NewParam.Level > GalnovoDemoDataPool.SamuraiPowerup_PreParam.Level 
			&& GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel > GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel
			) { 
			// Queued only when level and rank both rose.
			stateOrderList.Add (104);
		} 
		if (GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel > GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel
			) {
			cMb.printf(GalnovoDemoStringExtensions.Yellow("ランクアップします"));
			// Queued on any rank rise, even with no level change, so that case gives [101 or 102,
			// 105].
			stateOrderList.Add (105);
		} 
		ap = this.gameObject.AddComponent<GalnovoDemoAtlasProcessing>();
		//cut描画
		foreach (var cutObject in cutObjectList) {
			// animatorList is filled in the same order as cutObjectList, so Exec can use the index
			// cutNo - 1 for both.
			cp.animatorList.Add (cutObject.GetComponent<Animator> ());
		}

		//base
		sceneController.GenericUI.FadeBlackOut();
		// The base atlas must be loaded first, because the silhouette steps below read textures
		// from baseSamuraiSprite's atlas material.
		yield return cGameManager.StartCoroutine(InitBaseSamuraiImage(sceneController,GalnovoDemoDataPool.SamuraiPowerup_PreParam.ID));
		//material
		yield return cGameManager.StartCoroutine (InitMaterialSamuraiImage(sceneController,GalnovoDemoDataPool.SamuraiPowerup_Materials));
		//silhoette
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_AlphaTex", this.samuraiSilhouettePsBlur.GetComponent<Renderer>().material,"_MainTex")
		);
		// Each silhouette particle gets the base atlas's alpha texture as its main texture, which
		// gives it the samurai's outline.
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_AlphaTex", this.samuraiSilhouettePsRoot.GetComponent<Renderer>().material,"_MainTex")
		);
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_AlphaTex", this.samuraiSilhouettePsSub1.GetComponent<Renderer>().material,"_MainTex")
		);
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_AlphaTex", this.samuraiSilhouettePsSub2.GetComponent<Renderer>().material,"_MainTex")
		);
		// The additive blur particle takes both the atlas main texture and its alpha, unlike the
		// other particles, which take the alpha only.
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_MainTex", this.samuraiSilhouettePsAddBlur.GetComponent<Renderer>().material,"_MainTex")
		);
		yield return cGameManager.StartCoroutine (
			ap.getTextureForMaterialSettingTexture(this.baseSamuraiSprite.atlas.spriteMaterial,"_AlphaTex", this.samuraiSilhouettePsAddBlur.GetComponent<Renderer>().material,"_AlphaTex")
		);

		// Digit sprites are set here, before Exec, so the counts are in place when the cuts become
		// visible.
		InitLevelLabelNumber(GalnovoDemoDataPool.SamuraiPowerup_PreParam.Level,GalnovoDemoDataPool.SamuraiPowerup_NewParam.Level);
		InitRankLabelNumber(GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel,GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel);

		m_CommandLevelUp = new cPrefabControllerHomeUICommandLevelUp(sceneController);
		yield return cGameManager.StartCoroutine(m_CommandLevelUp.Create(eLayer.UI,this.commanLevelUpRoot));
		this.MakeCommandSkillDiffData();
		// The command diff is passed to the level-up prefab only when at least one command changed
		// level; Exec checks the same count before showing the list.
		if( m_CommandDiffList.Count > 0 )yield return cGameManager.StartCoroutine(m_CommandLevelUp.SetCommandDiff(eLayer.UI,GalnovoDemoDataPool.SamuraiPowerup_NewParam,m_CommandDiffList.ToArray(),sceneController));

		MySceneController = sceneController;
		// From here on, InputHandler acts on taps.
		resourceLoadFinish = true;


		yield return null;
	}
	/// <summary>
	/// キーと3桁に0埋めしたIDから言語テーブルのテキストを取得します
	/// </summary>
   	private string GetAnyText(string key, int id)
	{
		//	文字列フォーマット{3桁の０埋め}
		string temp = string.Format ("{0:000}", id, string.Empty);
		//	言語テーブルから値を出力
		return 	Text.Get(string.Format(key + "{0}", temp));
	}

	/// <summary>
	/// Runs the queued cuts one after another, then waits in turn for the status demo, the command
	/// list and a touch that ends the scene.
	/// </summary>
	override public IEnumerator Exec(aSceneController sceneController)
	{
		Debug.Log("Exec");

		// The status window is created from the pre power-up values and given the new values, so
		// its demo can animate from one to the other.
		statusPrefabController = new cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo(sceneController);
		yield return cGameManager.StartCoroutine(statusPrefabController.Create(GalnovoDemoDataPool.SamuraiPowerup_PreParam,eLayer.UI));	
		statusPrefabController.SetDemoStatus (GalnovoDemoDataPool.SamuraiPowerup_NewParam,GalnovoDemoDataPool.SamuraiPowerup_PreParam);

		// The status window is found by name under uiRoot, then moved onto the UI layer and under
		// statusWindowRoot at a fixed offset.
		statusWindow = CSTransform.SearchObjectFromName (uiRoot,"UIUnitGrowthDetailStatus");
		statusWindow.layer = LayerMask.NameToLayer ("UI");
		statusWindow.transform.parent = statusWindowRoot.transform;
		statusWindow.transform.localPosition = new Vector3 (-305,30,0);
		PlaySoundEffect ("mute_bgm_on");
		sceneController.GenericUI.FadeIn(0);
		// Holds the last valid index, so the loop stops once cp.stateOrderIndex moves past it.
		cp.stateEndIndex = stateOrderList.Count - 1;
		cp.isSkip = true;
		while (true) {
			var stateId = stateOrderList [cp.stateOrderIndex];
			// stateId / 100 is integer division, so 104 gives cut 1, and with it cutObjectList[0]
			// and animatorList[0].
			var cutNo = Mathf.FloorToInt(stateId / 100);
			cp.cutId = cutNo;
			cp.DisplayCut (cutObjectList [cutNo - 1]);
			yield return cGameManager.StartCoroutine (cp.NextState(cp.animatorList[cutNo - 1],stateId));
			// Waits for cp to report that the current state has finished before moving to the next
			// entry.
			while(!cp.animation_end){
				yield return null;
			}
			cp.stateOrderIndex++;
			if( cp.stateOrderIndex > cp.stateEndIndex)break;
		}

		Debug.Log("全アニメーション再生終了");
		// Tells InputHandler that taps should now end the demo instead of skipping.
		cp.all_animation_end = true;

		while(statusPrefabController.IsDemoPlaying){
			yield return null;
		}
		//演出終了

		if( m_CommandDiffList.Count > 0 )m_CommandLevelUp.ShowCommandList(0);
		while( m_CommandLevelUp.IsPlaying ) yield return null;
		// JudgeEnd sets isTouchEnd from a tap, which is what lets Exec return.
		while (!cp.isTouchEnd) {
			yield return null;
		}
 
		yield return null;
	}

	/// <summary>
	/// Handles a tap. While cuts are playing, it resumes a paused animator and tries to skip. After
	/// they finish, it ends the scene only if the status demo is idle. If the status demo is still
	/// running, it is forced to completion, so ending it takes one tap and leaving the scene takes
	/// a second tap.
	/// </summary>
	public IEnumerator InputHandler(){
		cMb.printf("InputHandler");

		if (resourceLoadFinish) {
			if (!cp.all_animation_end) {
				if (cp.isPause) {
					cp.Play (cp.animatorList [cp.cutId - 1]);
				}
				yield return cGameManager.StartCoroutine(JudgeSkip(cp.cutId));
			} else {
				if (!statusPrefabController.IsDemoPlaying) {
					JudgeEnd ();
				}
			}
			if (statusPrefabController.IsDemoPlaying) {
				cMb.printf (GalnovoDemoStringExtensions.Yellow("★ステータス変動強制終了"));
				yield return cGameManager.StartCoroutine (statusPrefabController.FinishAdd ());
			} 
		}
		yield return null;

	}
	/// <summary>
	/// The voice plays only when the ID slot holds a samurai; otherwise the call does nothing.
	/// </summary>
	public void PlaySamuraiVoice(string queName)
	{
		if( samuraiEnumList[0] != eSamurai.none )
		{
			this.PlaySamuraiVoice(samuraiEnumList[0],queName);
		}
	}
	/// <summary>
	/// Plays the cue from the first cue sheet that contains it, and plays nothing if no sheet has
	/// the cue.
	/// </summary>
	public void PlaySoundEffect(string queName)
	{
		for(var i = 0;i < SoundCueSheet.Length;i ++)
		{
			if (sm.HasCue (SoundCueSheet [i], queName)) {
				PlaySE(SoundCueSheet[i], queName);
				break;
			}	
		}
	}

	/// <summary>
	/// All six base sprites share the loaded atlas. The yellow silhouette atlas is derived from
	/// that base reference, so the base must be attached first, and both are released in End.
	/// </summary>
	IEnumerator InitBaseSamuraiImage(aSceneController sceneController,eSamurai eId){
		baseSamuraiData = this.ap.GetSamuraiData(sceneController,eId);
		yield return cGameManager.StartCoroutine (baseSamuraiData.loadAtlas ());
		this.baseSamuraiAtlasReference = new cUIDemoSamuraiAtlas(baseSamuraiData);
		this.baseSamuraiAtlasReference.AttachSprite(this.baseSamuraiSprite,"all");
		this.baseSamuraiAtlasReference.AttachSprite(this.blurSamuraiSprite,"all");
		this.baseSamuraiAtlasReference.AttachSprite (this.redSamuraiSprite, "all");
		this.baseSamuraiAtlasReference.AttachSprite (this.blackSamuraiSprite, "all");
		this.baseSamuraiAtlasReference.AttachSprite (this.mainCharaWhiteSprite, "all");
		this.baseSamuraiAtlasReference.AttachSprite (this.mainCharaGraySprite, "all");
		this.samuraiYellowReference = cUIAtlas.CreateSilhouette (this.baseSamuraiAtlasReference);
		this.samuraiYellowReference.AttachSprite(this.yellowSamuraiSprite,"all");
		this.samuraiYellowReference.AttachSprite (this.blackCharaUnderSprite, "all");
		yield return null;
	}
	/// <summary>
	/// Pads each level to three characters with '#' and hides the slot at each '#'. For example, 5
	/// becomes "#5#" and shows only the middle slot as "no_p5", while 42 becomes "42#" and hides
	/// the third slot. Only the first three characters are read. Pre levels use the "no_p" sprites
	/// and new levels use "no_pr".
	/// </summary>
	void InitLevelLabelNumber(int preParam,int newParam){
		string basicLevel = preParam.ToString ();
		if (basicLevel.Length == 1) {
			basicLevel = "#" + basicLevel + "#";
		} else if(basicLevel.Length == 2) {
			basicLevel = basicLevel + "#";
		}
		for(int i = 0; i < 3;i++){
			var digit = basicLevel.Substring(i,1);
			if (digit != "#") {
				preLevelSpriteList [i].spriteName = "no_p" + digit;
			} else {
				preLevelSpriteList [i].gameObject.SetActive (false);
			}
		}

		string TopLevel = newParam.ToString ();
		if (TopLevel.Length == 1) {
			// A one-digit new level moves the group 25 units left and sets y and z to 0.
			newLevelSpriteGroup.gameObject.transform.localPosition = new Vector3(newLevelSpriteGroup.gameObject.transform.localPosition.x - 25.0f,0,0);

		} else {
			if(TopLevel.Length == 2)
			{
			}
			else if(TopLevel.Length == 3)
			{
				// A three-digit new level is scaled to 0.8 in x and y, presumably so its three
				// digits fit the space.
				newLevelSpriteGroup.gameObject.transform.localScale = new Vector3(0.8f,0.8f,1.0f);
			}
		}
		if (TopLevel.Length == 1) {
			TopLevel = "#" + TopLevel + "#";
		} else if(TopLevel.Length == 2){
			TopLevel = TopLevel + "#";
		}
		for(int i = 0; i < 3;i++){
			var digit = TopLevel.Substring(i,1);
			if (digit != "#") {
				newLevelSpriteList [i].spriteName = "no_pr" + digit;
			} else {
				newLevelSpriteList [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Uses the same '#' padding and hiding as the level digits, with new ranks drawn from the
	/// "no_pp" sprites.
	/// </summary>
	void InitRankLabelNumber(int preParam,int newParam){
		string basicRank = preParam.ToString ();

		if (basicRank.Length == 1) {
			basicRank = "#" + basicRank + "#";
		} else if(basicRank.Length == 2) {
			basicRank = basicRank + "#";
		} 
		for(int i = 0; i < 3;i++){
			var digit = basicRank.Substring(i,1);
			if (digit != "#") {
				preRankSpriteList [i].spriteName = "no_p" + digit;
			} else {
				preRankSpriteList [i].gameObject.SetActive (false);
			}
		}

		string TopRank = newParam.ToString ();
		if (TopRank.Length == 1) {
			// A one-digit new rank moves the group 25 units left. Two and three digits keep x, and
			// every branch sets y and z to 0.
			this.newRankSpriteGroup.gameObject.transform.localPosition = new Vector3(this.newRankSpriteGroup.gameObject.transform.localPosition.x-25.0f,0,0);
		} else if(TopRank.Length == 2) {
			this.newRankSpriteGroup.gameObject.transform.localPosition = new Vector3(this.newRankSpriteGroup.gameObject.transform.localPosition.x,0,0);
		} else if(TopRank.Length == 3) {
			this.newRankSpriteGroup.gameObject.transform.localPosition = new Vector3(this.newRankSpriteGroup.gameObject.transform.localPosition.x,0,0);
		}

		if (TopRank.Length == 1) {
			TopRank = "#" + TopRank + "#";
		} else if(TopRank.Length == 2) {
			TopRank = TopRank + "#";
		} 
		for(int i = 0; i < 3;i++){
			var digit = TopRank.Substring(i,1);
			if (digit != "#") {
				newRankSpriteList [i].spriteName = "no_pp" + TopRank.Substring(i,1);
			} else {
				newRankSpriteList [i].gameObject.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Keeps index i, so material i always appears in sprite slot i. Entries equal to none are
	/// skipped and leave their slot unchanged, while the data and atlas lists hold only the samurai
	/// actually loaded, which are the ones End releases.
	/// </summary>
	IEnumerator InitMaterialSamuraiImage(aSceneController sceneController, eSamurai[] eIdList){
		cMb.printf (GalnovoDemoStringExtensions.Red("IdList.Length:") + eIdList.Length);
		for(int i = 0;i < eIdList.Length;i ++){
			if (eIdList [i] != eSamurai.none) {
				var materialData = this.ap.GetSamuraiData(sceneController,eIdList[i]);
				materialSamuraiDataList.Add(materialData);
				yield return cGameManager.StartCoroutine (materialData.loadAtlas ());
				var materialAtlas = new cUIDemoSamuraiAtlas(materialData);
				materialSamuraiAtlasReferenceList.Add(materialAtlas);
				materialAtlas.AttachSprite(materialSamuraiSpriteList[i],"status",true);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Hides every cut at startup; cp.DisplayCut shows the one being played.
	/// </summary>
	void Start(){
		foreach (var cutObject in cutObjectList) {
			cutObject.SetActive (false);
		}
	}

	/// <summary>
	/// Runs the experience increase, then the parts animation only if the parts count or the rank
	/// changed, and then applies the final status.
	/// </summary>
	public IEnumerator UpdateStatusData(){
		cMb.printf (GalnovoDemoStringExtensions.Yellow("★ステータス変動開始"));
		yield return cGameManager.StartCoroutine (statusPrefabController.StartExpAdd ());

		// パーツが変動したら、パーツの変化演出を開始する
		if (GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsCurrentCount != GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsCurrentCount
			|| GalnovoDemoDataPool.SamuraiPowerup_NewParam.SamuraiPartsLevel != GalnovoDemoDataPool.SamuraiPowerup_PreParam.SamuraiPartsLevel)
		{
			yield return cGameManager.StartCoroutine (statusPrefabController.StartPartsAdd ());
		}

		statusPrefabController.ApplyStatusChange();
	}
	/// <summary>
	/// The cutId argument is not read; a skip is attempted only while the first cut's object is
	/// active.
	/// </summary>
	IEnumerator JudgeSkip(int cutId){
		if (cp.animatorList [0].gameObject.activeSelf) {
			yield return cGameManager.StartCoroutine (Skip ());
		}
	}
	/// <summary>
	/// Acts only in the two cut101 result states. If the state is under 90% played and no skip has
	/// happened yet, playback jumps to 90%. For example, a tap at 0.4 jumps to 0.9, while a tap at
	/// 0.95 or a second tap changes nothing.
	/// </summary>
	IEnumerator Skip(){
		cMb.printf("Skip");
		if (cp.animatorList [0].GetCurrentAnimatorStateInfo(0).IsName("cut101_success") || 
			cp.animatorList [0].GetCurrentAnimatorStateInfo(0).IsName("cut101_greatsuccess") ){
			cMb.printf(GalnovoDemoStringExtensions.Yellow("タイムライン移動実行：stateOrderIndex: ")+cp.stateOrderIndex);
			if (cp.animatorList [0].GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9f &&isSkipCut1) {
				this.isSkipCut1 = false;
				cp.animatorList [0].Play (cp.animatorList [0].GetCurrentAnimatorStateInfo(0).shortNameHash,0,0.9f);
			}
		}

		yield return null;

	}
	/// <summary>
	/// Sets the flag that releases Exec's final wait; repeated calls have no further effect.
	/// </summary>
	public void JudgeEnd(){
		Debug.Log ("JudgeEnd");
		if (!cp.isTouchEnd) {
			cp.isTouchEnd = true;
		}
	}

	/// <summary>
	/// Releases the voice, the base and material atlas data, the silhouette and base atlas
	/// references and the material atlas references, then fades to black.
	/// </summary>
	public override IEnumerator End(aSceneController sceneController)
	{
		StopAllVoiceAndSE();
		this.baseSamuraiData.releaseAtlas();
		this.baseSamuraiData = null;
		foreach (cSamuraiData data in materialSamuraiDataList) {
			data.releaseAtlas();
		}
		this.samuraiYellowReference.Release();
		this.baseSamuraiAtlasReference.Release();

		foreach (cUIAtlas ua in materialSamuraiAtlasReferenceList) {
			ua.Release ();
		}
		Debug.Log ("End");
		this.ReleaseSamuraiVoice(samuraiEnumList);
		sceneController.GenericUI.FadeBlackOut();
		yield return null;
	}
	#region CommandDemo
	/// <summary>
	/// Walks the command slots from Command2 up to, but not including, SAMURAI_COMMAND_MAX, taking
	/// each slot's action from the new samurai. A slot is recorded only when both samurai have that
	/// action and its level differs. For example, a level of 1 before and 2 after records the
	/// action with 1, 2 and the slot index.
	/// </summary>
	void MakeCommandSkillDiffData()
	{
		m_CommandDiffList = new List<cCommandSkillDiffData>();
		for( int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; ++i )
		{
			eCommandAction action = GalnovoDemoDataPool.SamuraiPowerup_NewParam.getCommandAction(i,true);

			// コマンドを取得する
			cSamuraiCommand newCommand = GalnovoDemoDataPool.SamuraiPowerup_NewParam.Command.FirstOrDefault(x => x.Data.ID == action);
			cSamuraiCommand preCommand = GalnovoDemoDataPool.SamuraiPowerup_PreParam.Command.FirstOrDefault(x => x.Data.ID == action);

			if( null == newCommand || null == preCommand || newCommand.Level == preCommand.Level ) continue;

			cCommandSkillDiffData actionData = new cCommandSkillDiffData(action,preCommand.Level,newCommand.Level,i);
			m_CommandDiffList.Add(actionData);
		}
	}
	#endregion
}
}
