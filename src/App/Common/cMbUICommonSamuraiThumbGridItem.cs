/*
 * Shows a samurai and its grid-item settings on a samurai thumbnail. AddComponentToSamuraiThumb
 * attaches this component to the thumbnail's game object and links it to that thumbnail's
 * controller. applyListItemParam then pushes the item's samurai, display type, button mode, check
 * state and stock count into the thumbnail. Last, it hands the samurai and the finished thumbnail
 * to an optional callback.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cMbUICommonSamuraiThumbGridItem : aMbUICommonThumbGridItem
	{
		/// <summary>
		/// サムネイル情報伝達用コールバック
		/// </summary>
		private System.Action<cSamurai, cPrefabControllerCommonSamuraiThumb> applyCallBack = null;


		public cMbUICommonSamuraiThumbGridItem() : base() { }

		public static cMbUICommonSamuraiThumbGridItem AddComponentToSamuraiThumb(cPrefabControllerCommonSamuraiThumb thumb)
		{
			// The component goes onto the thumbnail's own object, and SetThumbController links it
			// to that controller. This link is what applyListItemParam later casts back from
			// m_ThumbController.
			var comp = thumb.Object.AddComponent<cMbUICommonSamuraiThumbGridItem>();
			comp.SetThumbController(thumb);
			return comp;
		}

		public override void applyListItemParam()
		{
			cPrefabControllerCommonSamuraiThumb thumb = m_ThumbController as cPrefabControllerCommonSamuraiThumb;
			cSamuraiThumbGridItemParam param = m_GridItemParam as cSamuraiThumbGridItemParam;
			// Returns without changes when the controller or the item data is not the
			// samurai-specific type, so the callback does not run either.
			if (thumb == null || param == null) return;


			cSamurai sam = param.Samurai;

			// サムネ情報構築
			thumb.setSamurai(sam, param.Type);
			thumb.setButtonMode (param.ButtonMode);

			// 選択状態
			if (sam.HasMatrial)
			{
				// When the samurai has materials, the normal check mark is cleared and Check
				// drives the material check instead. For example, Check 2 gives
				// checkMaterial(true, 2) and Check 0 gives checkMaterial(false, 0).
				thumb.check(0);

				// 装備選択中状態
				thumb.checkMaterial(param.Check > 0, param.Check);
			}
			else
			{
				// Without materials, Check goes to the normal check mark and the material check is
				// always cleared.
				thumb.check(param.Check);
				thumb.checkMaterial(false, 0);

				// 加虐を注ぐ際には
				// サムネイルの星のレアリティ表示をOff
				// 親愛度ゲージ表示On
				if(param.Kunoichi != null)
				{
					thumb.SetStarDisp(false);
					thumb.setIntimacy(param.Kunoichi);
				}
			}

			thumb.setStock(sam.HasMatrial, sam.Count);


			// 情報渡す
			if (applyCallBack != null)
			{
				// The callback runs after every thumbnail setting, so the receiver sees the
				// thumbnail in its final state.
				applyCallBack.Invoke(param.Samurai, thumb);
			}
		}

		/// <summary>
		/// サムネイル情報伝達用コールバック
		/// </summary>
		public void SetApplyCallback(System.Action<cSamurai, cPrefabControllerCommonSamuraiThumb> callback)
		{
			// Replaces any earlier callback; passing null turns it off.
			applyCallBack = callback;
		}
	}
}
