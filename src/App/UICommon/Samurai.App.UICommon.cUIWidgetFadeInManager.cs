/*
 * Groups widgets into cUIWidgetFadeIn batches keyed by cGameManager.coroutineGenerateCount divided
 * by 2, so calls that share a key join one fade. A new key reuses any batch whose fade has
 * finished, moving it to that key, or else creates a new one. Update drops batches whose isActive
 * has gone false.
 */
namespace Samurai.App.UICommon
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class cUIWidgetFadeInManager
	{
		private Dictionary<long, cUIWidgetFadeIn> m_spriteDict = new Dictionary<long, cUIWidgetFadeIn>();
		private System.Collections.ArrayList m_update_removeList = new System.Collections.ArrayList();
		private const int divideFrame = 2;

		public cUIWidgetFadeIn AddSprite(UIWidget sprite)
		{
			cUIWidgetFadeIn item = null;
			// Integer division pairs counts: 6 and 7 both give key 3 and share one batch.
			long key = cGameManager.coroutineGenerateCount / 2L;
			if (this.m_spriteDict.ContainsKey(key))
			{
				item = this.m_spriteDict[key];
			}
			else
			{
				foreach (long candidateKey in this.m_spriteDict.Keys)
				{
					cUIWidgetFadeIn candidate = this.m_spriteDict[candidateKey];
					if ((candidate != null) && !candidate.isProccessing)
					{
						item = candidate;
						// Breaking right after Remove stops the key enumeration before it runs
						// over the changed dictionary.
						this.m_spriteDict.Remove(candidateKey);
						break;
					}
				}
				if (item == null)
				{
					item = new cUIWidgetFadeIn();
				}
				this.m_spriteDict.Add(key, item);
			}
			item.AddSprite(sprite);
			return item;
		}

		public void Update()
		{
			this.m_update_removeList.Clear();
			foreach (long key in this.m_spriteDict.Keys)
			{
				if (!this.m_spriteDict[key].isActive)
				{
					this.m_update_removeList.Add(key);
				}
			}
			// Removal happens in a second loop because a Dictionary cannot be changed while its
			// keys are being enumerated.
			foreach (long removeKey in this.m_update_removeList)
			{
				this.m_spriteDict.Remove(removeKey);
			}
		}
	}
}
