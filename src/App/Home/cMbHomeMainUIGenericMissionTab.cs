/*
 * Drives one mission tab: it reports taps, greys out when disabled, shows a badge with a count,
 * and can replace its image with a downloaded banner. WebImageDownload is a coroutine that keeps
 * Downloading true until the image has loaded and been released.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cMbHomeMainUIGenericMissionTab : aMb
	{
		[SerializeField] private cMbUIControlButton Button;
		[SerializeField] private UISprite DefaultTabSprite;
		[SerializeField] private UI2DSprite TabSprite;
		[SerializeField] private UISprite Badge;
		[SerializeField] private UILabel BadgeCount;

		private bool m_Downloading;
		public bool Downloading { get { return this.m_Downloading; } }

		public bool PressTab
		{
			get
			{
				return this.Button.SafeCheckTap();
			}
		}

		public void UpdateTabSprite( bool enable )
		{
			// Tabs with a default sprite swap the sprite name; otherwise the 2D sprite is tinted
			// grey or white.
			if ( this.DefaultTabSprite != null )
			{
				this.DefaultTabSprite.spriteName = ( enable == false ) ? "ibtn_mission_tab_gray" : "ibtn_mission_tab_yellow";
			}
			else
			{
				this.TabSprite.color = ( enable == false ) ? Color.gray : Color.white;
			}
		}

		public void UpdateBadgeActive( bool enable )
		{
			CSTransform.SetSafeActive( this.Badge.gameObject, enable );
		}

		public void UpdateBadgeSpirte( int count )
		{
			// ２ケタになったら、スプライト変更
			this.Badge.spriteName = ( count < 10 ) ? "st_badge02" : "st_badge03";
			// Count 9 uses st_badge02 and count 10 uses st_badge03; MakePixelPerfect resizes the
			// badge to the new sprite's size.
			this.Badge.MakePixelPerfect();
		}

		public void UpdateBadgeCount( int count )
		{
			this.BadgeCount.text = count.ToString();
		}

		public IEnumerator WebImageDownload( aSceneController ParentScene, int id )
		{
			m_Downloading = true;
			var pngName = ParentScene.ParamManager.Mission.GetBannerNameOfParent( id );

			// Polls once per frame until loading ends. On failure the tab keeps its current
			// sprite, and the web image is released in both cases.
			cWebImage webimg = ParentScene.ResourceManager.LoadWebImage( pngName );
			while ( webimg.IsLoading )
			{
				yield return null;
			}
			if ( webimg.Success )
			{
				this.TabSprite.sprite2D = webimg.sprite;
			}
			webimg.Release();


			m_Downloading = false;
			yield break;
		}
	}
}
