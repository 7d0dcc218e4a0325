/*
 * Animates a level label and an "exp / max" label from a before state to an after state over
 * m_timeMax seconds. Start asks the caller's delegate for each level's base and span and builds
 * one row per level. It then runs AnimationExecute as a coroutine on the game manager's
 * MonoBehaviour. The coroutine splits the total time evenly across the rows and interpolates exp
 * within each row. A row whose expmax is 0 is treated as the maximum level: the labels show the
 * MAX text and the animation stops. IsPlaying is true from the coroutine's start until it breaks
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Samurai.App.UICommon
{
	public class cLevelAndExpTextAnimation
	{
		/// <summary>
		/// For a level, returns the absolute exp at which that level starts and the exp that spans
		/// it. A span of 0 marks the maximum level.
		/// </summary>
		public delegate void dLevelAndExpTextAnimationDataSet(int level, out int absoluteExp, out int needNextExpMax);

		private bool m_IsPlaying = false;

		private string m_LevelLabel = null;
		private string m_ExpLabel = null;
		private string m_lvText = null;
		private string m_maxText = null;
		private string m_colorText = null;

		private aPrefabController m_UI = null;

		private float m_timeMax = 1f;

		private List<cExp> m_LevelExpTable = new List<cExp>();
		/// <summary>
		/// One level's row: the exp the animation starts and ends at within the level, and the
		/// level's span.
		/// </summary>
		private class cExp
		{
			public cExp(int _level, int _expstart, int _expend, int _expmax)
			{
				this.level = _level;
				this.expstart = _expstart;
				this.expend = _expend;
				this.expmax = _expmax;
			}
			public int level;
			public int expstart;
			public int expend;
			public int expmax;
		}

		public cLevelAndExpTextAnimation(aPrefabController UI, string levelLabel, string expLabel, string colorText, float timeMax=1.0f, string lvText="", string maxText="")
		{
			// Empty level and MAX texts fall back to localized texts.
			if(lvText == string.Empty){
				lvText = Text.Get("CommonTextAnimLv");
			}
			if(maxText == string.Empty){
				maxText = Text.Get("CommonTextAnimMAX");
			}
			
			this.m_UI = UI;
			this.m_LevelLabel = levelLabel;
			this.m_ExpLabel = expLabel;
			this.m_colorText = colorText;
			this.m_lvText = lvText;
			this.m_maxText = maxText;
			this.m_timeMax = timeMax;
			this.m_IsPlaying = false;
		}

		public bool IsPlaying
		{
			get{ return this.m_IsPlaying; }
		}

		private string AccompaniedColorTag(string str, bool enable)
		{
			// Wraps the text in bracket colour tags only when enable is true.
			return enable ? "[" + this.m_colorText + "]" + str + "[-]" : str;
		}

		private string GenerateExpString(int exp, int expmax, bool color)
		{
			int iOfMaxDigits = expmax.ToString().Length;
			// Both numbers are padded to the width of expmax. A max of 1500 gives width 4, for
			// example "  75 / 1500".
			string format = AccompaniedColorTag("{0," + iOfMaxDigits + "}", color) + " / {1," + iOfMaxDigits + "}";
			return string.Format(format, exp, expmax);
		}

		private string GenerateLevelString(cExp exptable, bool color)
		{
			string str = this.m_lvText + exptable.level;
			return AccompaniedColorTag(str, color);
		}

		private string GenerateMaxString(bool color)
		{
			return AccompaniedColorTag(this.m_maxText, color);
		}

		public void SetText(int level, int exp, int expmax, bool color_exp = false, bool color_level = false)
		{
			// An expmax of 0 appends MAX to the level and shows MAX in place of the exp pair.
			string levellabel = AccompaniedColorTag(this.m_lvText + level, color_level) + ((expmax != 0) ? string.Empty : GenerateMaxString(color_level));
			string expLabel = (expmax != 0) ? GenerateExpString(exp, expmax, color_exp) : GenerateMaxString(color_exp);
			this.m_UI.SearchUILabelAndSetText(this.m_LevelLabel, levellabel);
			this.m_UI.SearchUILabelAndSetText(this.m_ExpLabel, expLabel);
		}

		public void Start(int before_level, int after_level, int before_exp, int after_exp, dLevelAndExpTextAnimationDataSet func)
		{
			this.m_LevelExpTable.Clear();
			// One row per level, both ends included. For example, level 3 with 250 exp going to
			// level 5 with 520 exp, where the delegate gives bases of 200, 300 and 450 and spans
			// of 100, 150 and 200, yields rows 50 to 100, 0 to 150 and 0 to 70.
			int count_of_level = after_level - before_level;
			for (int i = 0; i <= count_of_level; ++i)
			{
				int level = before_level + i;
				int needAbsoluteExp;
				int neednexp;
				func(level, out needAbsoluteExp, out neednexp);
				int expStart = (i == 0) ? (before_exp - needAbsoluteExp) : 0;
				int expEnd = (i == count_of_level) ? (after_exp - needAbsoluteExp) : neednexp;
				this.m_LevelExpTable.Add(new cExp(before_level + i, expStart, expEnd, neednexp));
			}
			SetText(before_level, this.m_LevelExpTable[0].expstart, this.m_LevelExpTable[0].expmax);
			// When the starting level is already at maximum, the static text is left and no
			// coroutine runs.
			if (this.m_LevelExpTable[0].expmax == 0)
			{
				return;
			}
			this.m_IsPlaying = true;
			this.m_UI.ParentScene.GameManager.Mb.StartCoroutine(AnimationExecute());
		}

		private IEnumerator AnimationExecute()
		{
			int expTableIndex = 0;
			float timer = 0;
			float expTableF;


			while (true)
			{
				timer += Time.deltaTime;
				
				if (timer <= this.m_timeMax)
				{
					// For example, with 3 rows, a time of 1s and 0.5s elapsed, the index is
					// (int)1.5 = 1 and the fraction is 0.5, so row 1 shows exp 75 of 150.
					expTableF = (timer * this.m_LevelExpTable.Count) % this.m_timeMax / this.m_timeMax;
					expTableIndex = (int)(timer * this.m_LevelExpTable.Count / this.m_timeMax);
					// When the timer lands exactly on m_timeMax, the index equals Count, so it is
					// clamped to the last row.
					if (expTableIndex >= this.m_LevelExpTable.Count)
					{
						Debug.LogWarning("cLevelAndExpTextAnimation.AnimationExecute() : expTableIndex is over range : " + expTableIndex);
						expTableIndex = this.m_LevelExpTable.Count - 1;
					}
					cExp exptable = this.m_LevelExpTable[expTableIndex];
					// The level is coloured only after the first row, that is, once a level has
					// been gained.
					string levellabel = GenerateLevelString(exptable, (expTableIndex > 0));
					this.m_UI.SearchUILabelAndSetText(this.m_LevelLabel, levellabel + ((exptable.expmax != 0) ? string.Empty : GenerateMaxString(true)));
					// Reaching a maximum-level row shows MAX and ends the coroutine early.
					if(exptable.expmax == 0)
					{
						this.m_UI.SearchUILabelAndSetText(this.m_ExpLabel, GenerateMaxString(true));
						timer = this.m_timeMax;
						break;
					}

					int exp = (int)Mathf.Lerp(exptable.expstart, exptable.expend, expTableF);
					this.m_UI.SearchUILabelAndSetText(this.m_ExpLabel, GenerateExpString(exp, exptable.expmax, true));
				}
				else
				{
					// Once time is up, the last row is shown at its end value.
					cExp exptable = this.m_LevelExpTable[this.m_LevelExpTable.Count-1];
					string levellabel = GenerateLevelString(exptable, (expTableIndex > 0));
					this.m_UI.SearchUILabelAndSetText(this.m_LevelLabel, levellabel + ((exptable.expmax != 0) ? string.Empty : GenerateMaxString(true)));
					if(exptable.expmax == 0)
					{
						this.m_UI.SearchUILabelAndSetText(this.m_ExpLabel, GenerateMaxString(true));
					}
					else
					{
						int exp = (int)Mathf.Lerp(exptable.expstart, exptable.expend, 1.0f);
						this.m_UI.SearchUILabelAndSetText(this.m_ExpLabel, GenerateExpString(exp, exptable.expmax, true));
					}
					break;
				}

				yield return null;
			}

			this.m_IsPlaying = false;
		}
	}
}
