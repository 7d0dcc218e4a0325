/*
 * Holds UI state that a screen restores when the user returns: the last quest story, the
 * difficulty, whether a wave battle was selected, and one scroll offset per scroll kind. An
 * instance keeps its values only in memory, and callers read and write them through its properties
 * and offset methods.
 */
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common
{
    /// <summary>
    /// 同じページに戻ってきたときのために、必要な状態情報を保存するクラス
    /// </summary>
    public class cUIRemembrance
    {
        /// <summary>
        /// 最後に選択したクエスト
        /// </summary>
        private int m_QuestStory;

        /// <summary>
        /// 最後に設定した、クエストの難易度
        /// </summary>
        private eQuestDifficulty m_QuestDifficulty;

        /// <summary>
        /// Last wave-battle selection, initially false.
        /// </summary>
        private bool m_WaveBattleSelected;

		/// <summary>
		/// 各スクロールのオフセット値.
		/// </summary>
		private float[]				m_ScrollOffset	= new float[(int)eScrollKind.Max];

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cUIRemembrance()
		{
			// Defaults to story 0 at Normal difficulty, with no wave battle selected.
			m_QuestStory			= 0;
			m_QuestDifficulty		= eQuestDifficulty.Normal;
            m_WaveBattleSelected = false;
		}

		/// <summary>
		/// 最後に選択したクエスト.
		/// </summary>
		public int	QuestStory
		{
			get
			{
				return	m_QuestStory;
			}
			set
			{
				m_QuestStory		= value;
			}
		}

		/// <summary>
		/// 最後に設定した、クエストの難易度.
		/// </summary>
		public eQuestDifficulty QuestDifficulty
		{
			get
			{
				return	m_QuestDifficulty;
			}
			set
			{
				m_QuestDifficulty	= value;
			}
		}

        /// <summary>
        /// Waveバトルを選択していたかどうか.
        /// </summary>
        public bool WaveBattleSelected
        {
            get
            {
                return m_WaveBattleSelected;
            }
            set
            {
                m_WaveBattleSelected = value;
            }
        }

		/// <summary>
		/// スクロールに対するオフセット値.
		/// </summary>
		/// <param name="offset">スクロールに対するオフセット値</param>
		public void	SetScrollOffset(eScrollKind kind, float offset)
		{
			// The array has one slot per scroll kind below Max, so Max or a negative kind is out
			// of range.
			m_ScrollOffset[(int)kind]	= offset;
		}

		/// <summary>
		/// スクロールに対するオフセット値をクリアする.
		/// </summary>
		/// <param name="kind">スクロールの種類</param>
		public void	ClearScrollOffset(eScrollKind kind)
		{
			// Zero means the list starts at its top.
			SetScrollOffset(kind, 0.0f);
		}

		/// <summary>
		/// スクロールに対するオフセット値.
		/// </summary>
		/// <returns>スクロールに対するオフセット値</returns>
		public float		GetScrollOffset(eScrollKind kind)
		{
			// A kind that was never set returns 0.
			return	m_ScrollOffset[(int)kind];
		}

		/// <summary>
		/// スクロールに対するオフセット値をすべてクリアする.
		/// </summary>
		public void ClearScrollOffsetAll()
		{
			// Resets every kind at once, with the same effect as calling ClearScrollOffset for
			// each one.
			for (int i = 0; i < m_ScrollOffset.Length; i++)
				m_ScrollOffset[i] = 0.0f;
		}
    }
}
