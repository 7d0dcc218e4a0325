/*
 * Carries one weapon gacha result through the scene: its item data and three weighted random picks
 * drawn once at construction from the bias tables. StoneChanceUp redraws on every read with the
 * stone weights before StoneStart zeroed, and Atlas and Actor are set later for display.
 */
using System;
using Samurai.App.Common;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
	public class cState : cSceneState
	{
		public readonly cWeaponData ItemData;
		public readonly bool IsResult;
		public readonly int StoneStart;		// 石の集中線ASの開始インデックス
		public readonly int Process;		// プロセスの種類
		public readonly int Onimusume;		// 鬼娘画像の種類

		private UIAtlas m_Atlas;
		private UnityEngine.Object m_Actor;

		private cBiasEffects m_BiasEffect;

		public cState(cWeaponData itemData, cBiasEffects biasEffect, bool isResult)
			: base(eSkip.None)
		{
			this.ItemData = itemData;
			// Stored before the draws below, which read their weight tables from it; a null
			// biasEffect throws there.
			this.m_BiasEffect = biasEffect;
			this.IsResult = isResult;
			this.WeaponRotate = eWeaponRotate.None;
			// プロセスを選択させるために、抽出された石の集中線の種類を決める
			this.StoneStart = this.GetRandomIndex(this.m_BiasEffect.StorneStart);
			// プロセスを抽選
			this.Process = this.GetRandomIndex(this.m_BiasEffect.Process);
			// 鬼娘画像の種類を抽選
			this.Onimusume = this.GetRandomIndex(this.m_BiasEffect.Onimusume);
		}

		public UnityEngine.Object Actor { get { return m_Actor; } set { m_Actor = value; } }
		public UIAtlas Atlas { get { return m_Atlas; } set { m_Atlas = value; } }
		public bool IsNew { get { return this.ItemData.IsNew; } }
		public eRare Rare { get { return this.ItemData.Rare; } }

		/// <summary> ステータス増加の時に石の集中線に投げるランダムな値を返す。
		/// プロセスで選択された石の集中線の種類の確率が増えているので、その影響を受けている </summary>
		public int StoneChanceUp
		{
			get
			{
				// 選択されたインデックスより前のものを除去する
				int[] beam = this.CutOffBias((int[])this.m_BiasEffect.StoneChanceUP.Clone(), this.StoneStart);
				// CutOffBias zeroes a copy of the shared StoneChanceUP array, so the result is
				// never lower than StoneStart and the shared weights stay as they are.
				return this.GetRandomIndex(beam);
			}
		}

		/// <summary> 渡されたint配列を読んで、指定インデックスより前の要素を0クリアする </summary>
		private int[] CutOffBias(int[] target, int index)
		{
			// Counts down from index - 1, so index 0 or -1 changes nothing; index 2 on {4, 4, 4}
			// gives {0, 0, 4}. index must not exceed target.Length.
			for (int i = index - 1; 0 <= i; i--)
			{
				target[i] = 0;
			}
			return target;
		}

		public bool IsNotResult { get { return !this.IsResult; } }

		/// <summary> 再生するなら trueを返す </summary>
		public bool IsPlay { get { return 0 < this.Speed; } }

		/// <summary> Camera前の武器モデルの回転処理 </summary>
		public eWeaponRotate WeaponRotate { get; set; }

		/// <summary> 重み付き配列毎のランダムな値の取得。
		/// 重みに従って最大値以下のint型の疑似乱数を取得し、
		/// 渡されたint配列の要素がその値以上になるインデックスを見つける </summary>
		private int GetRandomIndex(int[] weightTable)
		{
			int allWeight = 0;
			foreach (int weight in weightTable)
			{
				allWeight += weight;
			}

			// The int overload excludes its maximum, so random lies in 1..allWeight; with {2, 3,
			// 5} and random 4, index 0 fails and leaves 2, then index 1 takes it. An empty or
			// all-zero table gives random 1, no match, and -1.
			int random = UnityEngine.Random.Range(1, allWeight + 1);
			{
				int index = -1;
				for (int i = 0; i < weightTable.Length; i++)
				{
					if (weightTable[i] >= random)
					{
						index = i;
						break;
					}
					random -= weightTable[i];
				}
				return index;
			}
		}

		public enum eWeaponRotate
		{
			None,
			Off,
			On,
		}
	}
}
