/*
 * Shows a reward popup with one item thumbnail, either for a single item on stage clear or for a
 * series of items with a point total in point quest mode. Got builds the popup, lets Create load
 * the thumbnail and the UI prefab, runs Execute and then destroys the popup. Awake binds named
 * children through the indexer, and Start marks initialisation done. Update sets m_Press when the
 * button is released while nothing is playing, and each Execute waits on m_Press to move on.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field {
public class cPrefabControllerFieldUIClearedReward : aPrefabController
{
	public bool Press {
		get { return m_Press; }
	}

	private cPrefabControllerCommonItemThumb m_Thumb;
	private GameObject m_Attach;
	private UILabel m_Message;
	private cMbUIControlButton m_Button;
	private bool m_Press;

	private GameObject m_ClearTitle;
	private GameObject m_PointTitle;
	private GameObject m_ClearMessage;
	private GameObject m_PointMessage;
	private UILabel m_PointPt;
	private UIPlayTween m_Tween;
	
	public static IEnumerator Got(aSceneController parentScene, cItem item)
	{
		cPrefabControllerFieldUIClearedReward prefab = new cPrefabControllerFieldUIClearedReward(parentScene);
		yield return prefab.Create();
		// Execute waits until both the popup and the thumbnail report they are initialised, so it
		// can start as soon as Create returns.
		yield return prefab.Execute(item);
		prefab.Destroy(true);
	}

	public cPrefabControllerFieldUIClearedReward(aSceneController parentScene) : base(parentScene)
	{}

	public IEnumerator Create()
	{
		m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
		yield return m_Thumb.create(eLayer.UI, 1.0f);

		cResourceManager	rm = ParentScene.ResourceManager;
		cAssetBundle ab = rm.Load("UI/Field/UIClearedReward", false);
		while (ab.IsLoading){
			yield return null;
		}
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, "");
		ab.Unload(false);
		yield break;
	}

	private void Attach(cPrefabControllerCommonItemThumb thumb)
	{
		// The thumbnail is placed at the origin of the Attach node with unit scale and no
		// rotation.
		thumb.Object.transform.parent = m_Attach.transform;
		thumb.Object.transform.localPosition = Vector3.zero;
		thumb.Object.transform.localScale = Vector3.one;
		thumb.Object.transform.localRotation = Quaternion.identity;
	}

	public IEnumerator Execute(cItem item)
	{
		while (IsInitialize == false) {
			yield return null;
		}
		while (m_Thumb.IsInitialize == false) {
			yield return null;
		}
		
		m_Thumb.setButtonMode(eBtnInputMode.NoInput);
		Attach(m_Thumb);
		m_Thumb.setItem(item, eItemThumbType.None);
		yield return m_Thumb.loadAtlas();
		// Items that are not countable are reported with a count of 1.
		int count = item.IsCountable ? item.Count : 1;
		m_Message.text =  string.Format(Text.Get("FieldCleardReward"), item.Name, count);
	
		SetPointQuestMode(false);

		SoundManager.PlaySE("se323",false,string.Empty,string.Empty);

		Show(0);
		m_Thumb.Show(0);
		yield return PlayTween(500);
		// m_Press is cleared after the tween, so a release recorded earlier cannot skip the
		// message.
		m_Press = false;
		while (m_Press == false)
		{
			yield return null;
		}
		Hide(0);
		while (IsPlaying) {
			yield return null;
		}
		yield return m_Thumb.releaseAtlas();
	}

	public IEnumerator Execute(int pts, cItem[] items)
	{
		while (IsInitialize == false) {
			yield return null;
		}
		while (m_Thumb.IsInitialize == false) {
			yield return null;
		}
		
		m_Thumb.setButtonMode(eBtnInputMode.NoInput);
		Attach(m_Thumb);

		m_PointPt.text = string.Format(Text.Get("PointQuest023"), pts);

		SetPointQuestMode(true);

		SoundManager.PlaySE("se323",false,string.Empty,string.Empty);

		Show(0);

		// Every item after the first plays tween group 400, then hides the previous thumbnail and
		// releases its atlas before the new item loads. The first item then plays group 500 and
		// the later ones play 300. With an empty array the popup is shown and hidden straight
		// away.
		bool first = true;
		foreach (var item in items)
		{
			if (first == false)
			{
				yield return PlayTween(400);
				m_Thumb.Hide(0);
				yield return m_Thumb.releaseAtlas();
			}
		
			m_Thumb.setItem(item, eItemThumbType.None);
			yield return m_Thumb.loadAtlas();
			m_Thumb.Show(0);
		
			if (first)
			{
				yield return PlayTween(500);
				first = false;
			}
			else
			{
				yield return PlayTween(300);
			}

			m_Press = false;
			while (m_Press == false)
			{
				yield return null;
			}
		}
		Hide(0);
		while (IsPlaying) {
			yield return null;
		}
		yield return m_Thumb.releaseAtlas();
	}

	private IEnumerator PlayTween(int num)
	{
		m_Tween.tweenGroup = num;
		m_Tween.enabled = true;
		m_Tween.Play(true);
		m_Tween.enabled = false;
		// The tween is started and the component disabled again at once. The coroutine then waits
		// a fixed 0.25 seconds, whatever the group's length.
		float t = 0.25f;
		while (t > 0)
		{
			t -= Time.deltaTime;
			yield return null;
		}
	}

	public override void Awake()
	{
		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();
		m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
		m_Attach = indexer.getGameObject("Attach");
		m_ClearTitle = indexer.getGameObject("ClearTitle");
		m_PointTitle = indexer.getGameObject("PointTitle");
		m_ClearMessage = indexer.getGameObject("ClearMessage");
		m_PointMessage = indexer.getGameObject("PointMessage");
		m_PointPt = indexer.getGameObject("Pt").GetComponent<UILabel>();
		m_Tween = indexer.getGameObject("Tween").GetComponent<UIPlayTween>();
		// The tween stays disabled so that only PlayTween starts it.
		m_Tween.enabled = false;
		ShowInit();
	}

	public void SetPointQuestMode(bool flag)
	{
		CSTransform.SetSafeActive(m_ClearTitle, !flag);
		CSTransform.SetSafeActive(m_PointTitle, flag);
		CSTransform.SetSafeActive(m_ClearMessage, !flag);
		CSTransform.SetSafeActive(m_PointMessage, flag);
	}

	public override void Start()
	{
		InitializeEnd();
	}
	public override void Update()
	{
		if (IsInitialize == false) return;
		// Presses are ignored while a show or hide is playing. m_Press drops back to false on any
		// frame the button is not in Release.
		if (IsPlaying) return;
		
		m_Press = m_Button.State == eBtnState.Release;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Thumb != null)
		{
			// The thumbnail was created separately in Create, so it is destroyed here along with
			// the popup.
			m_Thumb.Destroy(true);
		}
	}
}
}
