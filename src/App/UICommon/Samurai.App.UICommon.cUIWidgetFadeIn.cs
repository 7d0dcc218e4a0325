/*
 * Fades a batch of widgets from transparent to opaque in one coroutine. The first AddSprite on an
 * empty list starts the coroutine; widgets added later start at alpha 0 and take the shared alpha
 * on the next frame. When the fade ends, the list is cleared and isProccessing drops. isActive
 * turns false five seconds later, so a manager can discard the instance.
 */
namespace Samurai.App.UICommon
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class cUIWidgetFadeIn
	{
		/// <summary>
		/// Alpha gained per unscaled second, so a full fade takes about 1/7 s; at 30 fps each frame
		/// adds about 0.23, reaching 1 after 5 frames.
		/// </summary>
		private const float fadeSpeed = 7f;
		private List<UIWidget> m_sprites = new List<UIWidget>();

		public cUIWidgetFadeIn()
		{
			this.isActive = true;
		}

		public void AddSprite(UIWidget sprite)
		{
			bool wasEmpty = this.m_sprites.Count == 0;
			if (!this.m_sprites.Contains(sprite))
			{
				this.m_sprites.Add(sprite);
			}
			else
			{
				Debug.LogWarning("item exists = " + sprite.ToString());
			}
			// Alpha is zeroed even for a duplicate, which then jumps back to the shared alpha on
			// the next frame.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f);
			if (wasEmpty)
			{
				cGameManager.StartCoroutine(this.UpdateSprite());
			}
		}

		public void RemoveSprite(UIWidget sprite)
		{
			if (this.m_sprites.Contains(sprite))
			{
				this.m_sprites.Remove(sprite);
			}
		}

		private IEnumerator UpdateSprite()
		{
			this.isActive = true;
			this.isProccessing = true;
			float alpha = 0f;
			while (alpha < 1f)
			{
				alpha += Time.unscaledDeltaTime * fadeSpeed;
				this.m_sprites.ForEach(sprite => sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha));
				yield return null;
			}
			this.m_sprites.ForEach(sprite => sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f));
			this.m_sprites.Clear();
			this.isProccessing = false;
			yield return new WaitForSeconds(5f);
			this.isActive = false;
		}

		public bool isActive { get; private set; }

		public bool isProccessing { get; private set; }
	}
}
