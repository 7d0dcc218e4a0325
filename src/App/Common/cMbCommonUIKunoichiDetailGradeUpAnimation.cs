/*
 * Drives a grade-up animation for one kunoichi. Initialize stores three callbacks, the sound
 * manager and the kunoichi, hides every blur object, and then shows only the pair matching the
 * kunoichi's ID. The public show, icon and sound methods forward to those callbacks or to the
 * sound manager, so Initialize must run before them. IsPlaying stays true until the Animator's
 * current state is named "end".
 */
namespace Samurai.App.Common
{
	using System;
	using UnityEngine;
	using Samurai.Sound;

	/// <summary>
	/// くノ一詳細：ステータスアップアニメ　MonoBehaviour
	/// </summary>
	public class cMbCommonUIKunoichiDetailGradeUpAnimation : aMb
	{
		/// <summary>
		/// アニメの終わりを検知する為のステート名
		/// </summary>
		private readonly string END_STATE_NAME = "end";

		/// <summary>くノ一ブラー01Obj</summary>
		[SerializeField]
		private GameObject[] m_KunoichiBlur01;

		/// <summary>くノ一ブラー02Obj</summary>
		[SerializeField]
		private GameObject[] m_KunoichiBlur02;

		/// <summary>アニメ再生Obj</summary>
		[SerializeField]
		private Animator m_Animator;

		/// <summary>SE,Voice 鳴らすので再生するキューシート名</summary>
		[SerializeField]
		private string SECueSheetName;

		/// <summary>くノ一VoiceのCueSheetデータ名</summary>
		private readonly string KunoichiCueSheetName = "VO_KUNOICHI_00";

		/// <summary>再生中判定用のレイヤー</summary>
		private readonly int BASE_LAYER;

		/// <summary>表示クロージャ</summary>
		private Action m_ShowGradeUPCallback;

		/// <summary>アイコン更新クロージャ</summary>
		private Action<int> m_UpdateIconCallback;

		/// <summary>ボイスを止めるクロージャ</summary>
		private Action m_StopVoiceCallback;

		/// <summary>対象のくノ一</summary>
		private cKunoichi m_Kunoichi;

		private cSoundManager m_SoundMng;

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		public bool IsPlaying
		{
			// BASE_LAYER has no initializer, so it is 0 and this check reads the Animator's first
			// layer.
			get{ return !m_Animator.GetCurrentAnimatorStateInfo(BASE_LAYER).IsName(END_STATE_NAME);}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(cKunoichi kuno, Action showGradeUPCallback, Action<int> updateIconCallback, Action stopVoiceCallback)
		{
			m_ShowGradeUPCallback = showGradeUPCallback;
			m_UpdateIconCallback = updateIconCallback;
			m_StopVoiceCallback = stopVoiceCallback;

			//背景の分身を非表示
			m_KunoichiBlur01.ForEach(x => x.SetSafeActive(false));
			// All blur objects are hidden first, so ChangeKunoichiBlur leaves at most the one
			// matching pair active.
			m_KunoichiBlur02.ForEach(x => x.SetSafeActive(false));

			m_SoundMng = cSoundManager.GetInstance();

			// m_Kunoichi must be set before ChangeKunoichiBlur, which reads its ID.
			m_Kunoichi = kuno;
			ChangeKunoichiBlur();
		}

		/// <summary>
		/// くノ一による背景の分身を変更する
		/// </summary>
		private void ChangeKunoichiBlur()
		{
			// IDs count from 1 while the arrays count from 0, so ID 3 selects element 2 in both
			// arrays. An index past the end of either array shows nothing.
			int elementID = (int)m_Kunoichi.ID-1;
			if( elementID >= m_KunoichiBlur01.Length || elementID >= m_KunoichiBlur02.Length)
			{
				return;
			}
			m_KunoichiBlur01[elementID].SetSafeActive(true);
			m_KunoichiBlur02[elementID].SetSafeActive(true);
		}

		/// <summary>
		/// GradeUP演出開始
		/// </summary>
		public void ShowGradeUP()
		{
			//stssの表示を変える処理
			if (m_ShowGradeUPCallback != null)
			{
				m_ShowGradeUPCallback();
			}
		}

		/// <summary>
		/// アイコンの更新
		/// </summary>
		public void UpdateIcon(int pos)
		{
			// With a null callback this call does nothing.
			if (m_UpdateIconCallback != null)
			{
				m_UpdateIconCallback(pos);
			}
		}


		/// <summary>
		/// SE再生
		/// </summary>
		public void PlaySE(string cueName)
		{
			m_SoundMng.PlaySE(SECueSheetName,cueName);
		}

		/// <summary>
		/// カットイン中Voice再生
		/// </summary>
		public void PlayKunoichiVoice(string cueName)
		{
			// The stop callback, if given, runs before the new cue so the new voice starts on its
			// own.
			if (m_StopVoiceCallback != null )
			{
				//voice止める
				m_StopVoiceCallback();
			}
			// The sheet name is the fixed prefix followed by the numeric ID, so ID 3 gives
			// "VO_KUNOICHI_003".
			string sheetName = KunoichiCueSheetName + ((int)m_Kunoichi.ID).ToString();

			m_SoundMng.PlayVoice(sheetName, cueName);
		}
	}
};
