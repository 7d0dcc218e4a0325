/*
 * Plays the weapon gacha demo. Load builds one cState for each pair of drawn weapon and cCut
 * component on m_Root, weapon by weapon and cut by cut, together with a parallel list of
 * new-weapon flags. It then gives the result states their atlas and actor from the weapon
 * controller. Exec plays the states in that order, one frame at a time, until a cut's animation
 * calls StateEnd. The public handlers those animations call read the current state's fields to
 * choose variations and cues. End releases the weapon controller's 2D layer and actor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Galnovo.Demo.SceneWeaponGacha;

namespace Samurai.App.Demo
{
	/// <summary>
	/// 武器ガチャ演出
	/// <para>引いた武器ごとに m_Root の cCut を順に再生し、各カットのアニメーションイベントから差分を選ぶ</para>
	/// </summary>
	public class cMbDemoSceneWeaponGachaCutMain : aMbDemoScene
	{
		[SerializeField]
		private GameObject m_Root;
		[SerializeField]
		[Tooltip("レア度ごとの演出の重み")]
		private cBiasEffects[] m_BiasEffects;
		[SerializeField]
		private cWeaponController m_WeaponController;

		private Samurai.Sound.cSoundManager m_SoundManager;
		/// <summary>
		/// Parallel to m_IsNewList: index i of both lists belongs to the same state, and Exec reads
		/// them together.
		/// </summary>
		private List<cState> m_SequenceCollection = new List<cState>();
		private List<bool> m_IsNewList = new List<bool>();
		private cState m_CurrentState;
		private bool m_CurrentIsNew;
		/// <summary>
		/// Copied from each state when Exec starts it, so the chance-up handlers read the value of
		/// the cut now playing.
		/// </summary>
		private int m_StoneChanceUp;

		public override IEnumerator Load(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeBlackOut();
			m_SoundManager = sceneController.SoundManager;

			int[] itemList = GalnovoDemoDataPool.weaponGacha_ItemId;
			if (itemList == null)
			{
				Debug.LogWarning("WeaponGacha error : GalnovoDemoDataPool.weaponGacha_ItemId is not found");
				// With an empty list no states are built, and Exec only fades in and toggles the
				// BGM mute.
				itemList = new int[0];
			}
			bool[] isNewList = GalnovoDemoDataPool.weaponGacha_IsNew;

			// The order of the components sets the play order within each weapon; for example, 3
			// weapons and 3 cuts make 9 states.
			cCut[] cutCollection = m_Root.GetComponents<cCut>();
			List<cState> resultList = new List<cState>();
			for (int i = 0; i < itemList.Length; i++)
			{
				cWeaponData data = sceneController.ParamManager.getWeaponData((eWeapon)itemList[i]);
				cBiasEffects bias = GetBiasEffects(data.Rare);
				foreach (cCut cut in cutCollection)
				{
					cState state = new cState(data, bias, cut.CutName == cCut.eCutName.Cut3);
					state.Current = cut.IdVariation[0];
					state.Cut = cut.Cut;
					state.Animator = cut.Animator;
					m_SequenceCollection.Add(state);
					// When the flag array is missing or shorter than the item list, the state's
					// own IsNew is used.
					m_IsNewList.Add(isNewList != null && i < isNewList.Length ? isNewList[i] : state.IsNew);
					if (state.IsResult)
					{
						resultList.Add(state);
					}
				}
			}

			m_WeaponController.InitializeLayer2D(sceneController);
			m_WeaponController.InitializeLayer3D(sceneController);
			// 結果カットは武器ごとに一つなので、読み込んだ順に割り当てる
			yield return cGameManager.StartCoroutine(m_WeaponController.GetAtlasList(itemList, atlasList =>
			{
				// The loop stops at the shorter of the two lists, so result states past the atlas
				// count keep no atlas.
				for (int i = 0; i < resultList.Count && i < atlasList.Count; i++)
				{
					resultList[i].Atlas = atlasList[i];
				}
			}));
			yield return cGameManager.StartCoroutine(m_WeaponController.GetActorList(itemList, actorList =>
			{
				for (int i = 0; i < resultList.Count && i < actorList.Count; i++)
				{
					resultList[i].Actor = actorList[i];
				}
			}));
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeIn(0.0f);
			MuteBGM(true);
			for (int i = 0; i < m_SequenceCollection.Count; i++)
			{
				cState state = m_SequenceCollection[i];
				m_CurrentState = state;
				m_CurrentIsNew = m_IsNewList[i];
				m_StoneChanceUp = state.StoneChanceUp;
				state.Cut.SetActive(true);
				m_WeaponController.ShowWeapon2D(state);
				m_WeaponController.ShowWeapon3D(state);
				state.PlayCurrentState();
				while (!state.IsEnd)
				{
					// Stop で止めたカットはタップで再開する
					Vector2 screenPosition;
					// A tap only resumes a paused cut, such as one that Stop set to speed 0.
					if (!state.IsPlay && cInput.GetStateAndScreenPosition(out screenPosition) == cInput.eState.Release)
					{
						state.Play();
					}
					if (state.WeaponRotate == cState.eWeaponRotate.On)
					{
						m_WeaponController.Rotate();
					}
					// Only StateEnd sets IsEnd, so Exec waits here until the cut's animation calls
					// it.
					yield return null;
				}
				// Each ended cut is hidden except the last one, which stays shown until End fades
				// to black.
				state.Cut.SetActive(i == m_SequenceCollection.Count - 1);
			}
			MuteBGM(false);
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			m_WeaponController.Finalizer2d();
			m_WeaponController.ReleaseActor();
			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}

		private cBiasEffects GetBiasEffects(eRare rare)
		{
			foreach (cBiasEffects bias in m_BiasEffects)
			{
				if (bias.Index == (ushort)rare)
				{
					return bias;
				}
			}
			// A rarity with no matching Index falls back to the first entry.
			return m_BiasEffects[0];
		}

		/// <summary>
		/// index の差分だけ表示する (範囲外なら全て非表示)
		/// </summary>
		private void SwitchVariation(GameObject[] variation, int index)
		{
			for (int i = 0; i < variation.Length; i++)
			{
				variation[i].SetActive(i == index);
			}
		}

		private string GetCue(string[] cueList, int index)
		{
			// An index outside the list gives string.Empty instead of throwing.
			return (0 <= index && index < cueList.Length) ? cueList[index] : string.Empty;
		}

		public void Cut1SwitchAnimationByReality(GameObject[] variation)
		{
			// 差分はレア１から並ぶので、それより上のレア度は最後の差分を使う
			SwitchVariation(variation, Mathf.Min((int)m_CurrentState.Rare, variation.Length - 1));
		}

		public void Cut2SwitchAnimationByReality(GameObject[] variation)
		{
			SwitchVariation(variation, m_CurrentState.StoneStart);
		}

		public void Cut2SwitcAnimationByChanceUp(GameObject[] variation)
		{
			SwitchVariation(variation, m_StoneChanceUp);
		}

		public void Cut2SwitchProcessExpectant(GameObject[] variation)
		{
			SwitchVariation(variation, m_CurrentState.Process);
		}

		public void Cut2SwitchSEProcessExpextant(string[] cueList)
		{
			PlaySoundEffect(GetCue(cueList, m_CurrentState.Process));
		}

		public void Cut2SwitchSEChanceUp(string[] cueList)
		{
			PlaySoundEffect(GetCue(cueList, m_StoneChanceUp));
		}

		public void Cut2SwitchOnimusume(GameObject[] variation)
		{
			SwitchVariation(variation, m_CurrentState.Onimusume);
		}

		public void Cut2SwitchOnimusumeVoice(string[] cueList)
		{
			PlaySoundVoice(GetCue(cueList, m_CurrentState.Onimusume));
		}

		public void Cut3TurnBrandnew(GameObject symbolNew)
		{
			symbolNew.SetActive(m_CurrentIsNew);
		}

		public void Cut3RotateWeapon()
		{
			m_CurrentState.WeaponRotate = cState.eWeaponRotate.On;
		}

		public void PlaySoundEffect(string queName)
		{
			// Sheets are searched in order, and the first one holding the cue plays it; if no
			// sheet holds it, nothing plays.
			foreach (string sheetName in SoundCueSheet)
			{
				if (m_SoundManager.HasCue(sheetName, queName))
				{
					PlaySE(sheetName, queName, false);
					break;
				}
			}
		}

		public void PlaySoundVoice(string queName)
		{
			foreach (string sheetName in SoundCueSheet)
			{
				if (m_SoundManager.HasCue(sheetName, queName))
				{
					PlayVoice(sheetName, queName, false);
					break;
				}
			}
		}

		public void StateEnd()
		{
			m_CurrentState.IsEnd = true;
		}

		public void Stop()
		{
			// Speed 0 pauses the cut until Exec sees a tap release.
			m_CurrentState.Speed = 0;
		}
	}
}
