using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// サムライガチャで割り抜きしたレイアウトのコントロール
/// </summary>
public class FreePointPrizeLayoutController : Samurai.aMb
{
	[TooltipAttribute("")]
	[SerializeField]
	private Animator animator;
	private int m_PrizeCount;

	/// <summary>
	/// プライズ数
	/// <para>枚数設定</para>
	/// </summary>
	public int prizeCount
	{
		set { m_PrizeCount = value; }
	}

	/// <summary>
	/// アニメーション生成
	/// </summary>
	private void Start()
	{
		Samurai.aMb.printf("prizeCount:".LightBlue() + m_PrizeCount);
		// The trigger name is the prize count as text, so the animator needs a trigger named "1",
		// "2" and so on for each count; the count must be set before Start runs.
		animator.SetTrigger(m_PrizeCount.ToString());
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{

	}

	/// <summary>
	/// 処理
	/// </summary>
	private void Update()
	{

	}
}
