/*
 * Relays sequence steps to the demo root script through a set of private methods. Each method
 * returns at once, or ends its coroutine, when no root is assigned. The coroutine steps hand the
 * root's coroutine to cGameManager.StartCoroutine and yield its result. A mirror-update counter is
 * reset from an inspector value each time the object is enabled, and it can be read or changed
 * through a public property.
 */
using System.Collections;
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;
using Samurai.App.Demo;
using Samurai.App;

/// <summary>
/// シーケンスのインターフェースクラス
/// </summary>
public class SamuraiAndFreeGachaCutProcessing : Samurai.aMb
{
	[SerializeField][TooltipAttribute("デモシーン親スクリプト参照")]
	private Samurai.App.Demo.cMbDemoSceneSamuraiAndFreeGachaCutMain demoRootScript;
	private Animator animator;

	[TooltipAttribute("鏡エフェクトの更新回数")]
	[SerializeField]
	public int updataMirrorEffectCountSet;
	/// <summary>
	/// Working count, separate from the inspector value, so changes made during a run do not alter
	/// the starting value.
	/// </summary>
	private int m_UpdataMirrorEffectColorCount;

	private void OnEnable()
	{
		// Re-enabling the object restarts the count from the configured value.
		m_UpdataMirrorEffectColorCount = updataMirrorEffectCountSet;
	}

	/// <summary>
	/// 鏡表示の変化実行回数カウンタ
	/// <para>現在値取得・変更</para>
	/// </summary>
	public int updataMirrorEffectColorCount
	{
		get
		{
			return m_UpdataMirrorEffectColorCount;
		}
		set
		{
			m_UpdataMirrorEffectColorCount = value;
		}
	}

	#region AniStateMatchineScript関数

	/// <summary>
	/// クリスタル画像変更
	/// </summary>
	private void UpdateOrbColor()
	{
		// The same null-root guard appears in every relay, so any step can run without a root
		// script.
		if (demoRootScript == null) return;
		demoRootScript.UpdateOrbColor();
	}

	/// <summary>
	/// クリスタルのアニメーション再生
	/// </summary>
	private void PlayOrbAnimation()
	{
		if (demoRootScript == null) return;
		demoRootScript.PlayOrbAnimation();
	}

	/// <summary>
	/// サムライの声再生
	/// </summary>
	private void PlayDisplaySamuraiVoice()
	{
		if (demoRootScript == null) return;
		demoRootScript.PlayDisplaySamuraiVoice();
	}

	/// <summary>
	/// サムライ3D演出 画像など初期化
	/// </summary>
	private void InitNextDisplaySamuraiDetail()
	{
		if (demoRootScript == null) return;
		demoRootScript.InitNextDisplaySamuraiDetail();
	}

	/// <summary>
	/// 鏡エフェクトの表示色変更
	/// </summary>
	private void UpdataMirrorEffectColor()
	{
		if (demoRootScript == null) return;
		demoRootScript.UpdataMirrorEffectColor();
	}

	/// <summary>
	/// サムライ3D演出呼出し
	/// </summary>
	private IEnumerator ReadyNextDisplaySamurai()
	{
		// yield break ends this coroutine immediately, so a caller waiting on it continues without
		// delay.
		if (demoRootScript == null) yield break;
		// Starts the root's coroutine through cGameManager rather than through this component's
		// own StartCoroutine.
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.ReadyNextDisplaySamurai());
	}

	/// <summary>
	/// 陰陽師の登場声再生
	/// </summary>
	private IEnumerator PlayOnmyojiiEntryVoice()
	{
		if (demoRootScript == null) yield break;
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.PlayOnmyojiiEntryVoice());
	}

	/// <summary>
	/// 陰陽師の投擲声再生
	/// </summary>
	private IEnumerator PlayOnmyojiiThrowVoice()
	{
		if (demoRootScript == null) yield break;
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.PlayOnmyojiiThrowVoice());
	}

	/// <summary>
	/// インプットロックタイマー
	/// </summary>
	private IEnumerator InputLockTimer(float sec)
	{
		if (demoRootScript == null) yield break;
		// The lock duration is passed through unchanged.
		yield return Samurai.App.cGameManager.StartCoroutine(demoRootScript.InputLockTimer(sec));
	}

	/// <summary>
	/// サウンドエフェクトの再生
	/// </summary>
	/// <param name="queName"></param>
	private void PlaySE(string queName)
	{
		if (demoRootScript == null) return;
		// queName is forwarded as is; no lookup or check happens here.
		demoRootScript.PlaySoundEffect(queName);
	}

	/// <summary>
	/// サウンドエフェクト　エレメントカラーに合わせて切替
	/// </summary>
	private void PlayElemtntSoundEffect()
	{
		if (demoRootScript == null) return;
		demoRootScript.PlayElemtntSoundEffect();
	}

	/// <summary>
	/// ジングルの再生
	/// </summary>
	private void PlayJingle()
	{
		if (demoRootScript == null) return;
		demoRootScript.PlayJingle();
	}

	/// <summary>
	/// ボイス、エフェクトの停止
	/// </summary>
	private void StopVoiceAndSe()
	{
		if (demoRootScript == null) return;
		demoRootScript.StopVoiceAndSe();
	}

	/// <summary>
	/// クリスタル表示
	/// </summary>
	private void CrystalDisplay()
	{
		if (demoRootScript == null) return;
		demoRootScript.CrystalDisplay();
	}

	/// <summary>
	/// 鏡演出開始
	/// </summary>
	private void MirrorRefStart()
	{
		if (demoRootScript == null) return;
		// Like the other relays, this only delegates; the mirror effect itself is handled by the
		// root.
		demoRootScript.MirrorRefStart();
	}
	#endregion
}
