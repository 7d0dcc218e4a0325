/*
 * PvP battle screen bindings. The class exposes the grids, icon objects and fast-forward button to
 * other code, swaps the fast-forward sprite, and shows the current turn. SetTurn writes both turn
 * labels and replays the next-turn banner. Update calls updateTurn every frame.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cMbBattleUIPvpMain : aMb
	{
		public const float TurnUpdateTime = 0.6f;
		
		[SerializeField] private UIGrid m_PlayerGrid;
		[SerializeField] private UIGrid m_EnemyGrid;
		[SerializeField] private GameObject[] m_PlayerObj;
		[SerializeField] private GameObject[] m_EnemyObj;
		[SerializeField] private GameObject[] m_PlayerObjSimple;
		[SerializeField] private GameObject[] m_EnemyObjSimple;
		[SerializeField] private Samurai.UI.cMbUIControlButton m_FastForwardButton;
		[SerializeField] private UISprite m_FastForwardSprite;
		[SerializeField] private GameObject m_TurnObj;
		[SerializeField] private UILabel m_TurnLabel;
		[SerializeField] private UILabel m_TurnLabelMax;
		[SerializeField] private GameObject m_NextTurnObj;
		[SerializeField] private UILabel m_NextTurnLabel;
		[SerializeField] private UIPlayTween m_NextTurnTween;
		[SerializeField] private GameObject m_TurnEffectRoot;

		public UIGrid PlayerGrid { get { return m_PlayerGrid; } }
		public UIGrid EnemyGrid { get { return m_EnemyGrid; } }
		public GameObject[] PlayerObj { get { return m_PlayerObj; } }
		public GameObject[] EnemyObj { get { return m_EnemyObj; } }
		public GameObject[] PlayerObjSimple { get { return m_PlayerObjSimple; } }
		public GameObject[] EnemyObjSimple { get { return m_EnemyObjSimple; } }
		public Samurai.UI.cMbUIControlButton FastForwardButton { get { return m_FastForwardButton; } }
		public GameObject TurnEffectRoot { get { return m_TurnEffectRoot; } }
		public void SetFastForwardSprite(bool FastForward)
		{
			// false picks "ibtn_bt_speedup" and true picks "ibtn_bt_speedup2".
			m_FastForwardSprite.spriteName = !FastForward ? "ibtn_bt_speedup" : "ibtn_bt_speedup2";
		}
		/// <summary>
		/// SetTurn(3, 10) shows "3" and "/10" and sets the banner label to "3".
		/// </summary>
		public void SetTurn(int turn, int turn_max, bool animation = true)
		{
			m_TurnLabel.text = turn.ToString();
			m_TurnLabelMax.text = string.Format("/{0}", turn_max);
			m_NextTurnLabel.text = turn.ToString();

			// The banner object is activated before its tween plays forward, so the tween runs on
			// a visible object.
			CSTransform.SetSafeActive(m_NextTurnObj, true);
			m_NextTurnTween.Play(true);
		}

		public void updateTurn()
		{
			
		}

		public void Update()
		{
			updateTurn();
		}
	}
}
