/*
 * Converts touch and mouse positions between screen pixels and NGUI's centered coordinate space,
 * measures a UIWidget's center and bounds relative to its root, and queues coroutines so only a
 * limited number run at once. The touch helpers choose the portrait or landscape base width from
 * the first entry of cResourceManager.ManagerList. cCoroutine wraps an IEnumerator. Pool appends
 * wrappers to a caller-owned ArrayList, and Run moves them into cGameManager's running list,
 * starting them from the end of the list backwards. When a wrapper's process finishes it calls
 * Release, which clears isActive so later Run passes drop it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using Samurai.App;

namespace Samurai
{
/// <summary>
	/// 座標系関係のユーティリティ．
	/// Screen → NGUIの変換とか．
	/// </summary>
	public static class cCoordinates
	{
		/// <summary>
		/// タッチ座標をスクリーン座標で取得
		/// </summary>
		/// <param name="pos">スクリーン座標</param>
		/// <returns>取得できたか</returns>
		public static bool GetTouchPointToScreen (ref Vector2 pos)
		{
			// pos is left unchanged when false is returned, so callers must check the result
			// before reading it.
			if(UICamera.CountInputSources() > 0){
				pos = UICamera.lastTouchPosition;
                return true;
			}
            return false;
		}

		/// <summary>
		/// Both branches scale both axes by width_rate / Screen.width, since height_rate /
		/// Screen.height reduces to the same factor. This keeps the aspect ratio and maps the
		/// screen center to (0,0). Example in landscape on a 1280x720 screen: a touch at (1280,720)
		/// gives x = 0.5*1136 = 568 and y = 0.5*1136*720/1280 = 319.5.
		/// </summary>
		public static bool GetTouchPointToNGUI (ref Vector2 pos)
		{
			var managerList = cResourceManager.ManagerList;
			if(managerList == null || managerList.Count == 0){
				// The exception is only logged, not thrown, so execution continues to the false
				// return.
				Debug.LogException (new Exception("Manager Objecct Not found!"));
				return false;
			}
			// Any display mode other than Portrait takes the landscape base width.
			if(managerList[0].DisplayMode == eDisplayMode.Portrait){
				if(UICamera.CountInputSources() > 0){
					Vector2 PosScreen = UICamera.lastTouchPosition;
					// 画面サイズを基準比率を使用して変換する
					float width_rate = cDefine.UI_PORTRAIT_BASE_WIDTH;
					float height_rate = width_rate * Screen.height / Screen.width;
                    pos.x = (PosScreen.x / Screen.width - 0.5f) * width_rate;
					pos.y = (PosScreen.y / Screen.height - 0.5f) * height_rate;

					return true;
				}
			} else {
				if(UICamera.CountInputSources() > 0){
					Vector2 PosScreen = UICamera.lastTouchPosition;
					// 画面サイズを基準比率を使用して変換する
					float width_rate = cDefine.UI_LANDSCAPE_BASE_WIDTH;
					float height_rate = width_rate * Screen.height / Screen.width;
                    pos.x = (PosScreen.x / Screen.width - 0.5f) * width_rate;
					pos.y = (PosScreen.y / Screen.height - 0.5f) * height_rate;

					return true;
				}
			}

            return false;
		}
        /// <summary>
        /// Uses the same conversion as GetTouchPointToNGUI, but reads the current position of touch
        /// or mouse entry 0 through GetTouch instead of UICamera.lastTouchPosition.
        /// </summary>
        public static bool GetPressPointToNGUI(ref Vector2 pos)
        {
            var managerList = cResourceManager.ManagerList;
            if (managerList == null || managerList.Count == 0)
            {
                Debug.LogException(new Exception("Manager Objecct Not found!"));
                return false;
            }
			if(managerList[0].DisplayMode == eDisplayMode.Portrait){
				if (UICamera.CountInputSources() > 0)
				{
					Vector2 PosScreen = GetTouch(0).pos;
					// 画面サイズを基準比率を使用して変換する
					float width_rate = cDefine.UI_PORTRAIT_BASE_WIDTH;
					float height_rate = width_rate * Screen.height / Screen.width;
                    pos.x = (PosScreen.x / Screen.width - 0.5f) * width_rate;
					pos.y = (PosScreen.y / Screen.height - 0.5f) * height_rate;

					return true;
				}
			} else {
				if (UICamera.CountInputSources() > 0)
				{
					Vector2 PosScreen = GetTouch(0).pos;
					// 画面サイズを基準比率を使用して変換する
					float width_rate = cDefine.UI_LANDSCAPE_BASE_WIDTH;
					float height_rate = width_rate * Screen.height / Screen.width;
                    pos.x = (PosScreen.x / Screen.width - 0.5f) * width_rate;
					pos.y = (PosScreen.y / Screen.height - 0.5f) * height_rate;

					return true;
				}
			}
            return false;
        }

        /// <summary>
        /// On iPhone and Android players this reads the NGUI touch with the given id; on every
        /// other platform, including the editor, it reads the mouse entry with the same index.
        /// </summary>
        private static UICamera.MouseOrTouch GetTouch(int id)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                return UICamera.GetTouch(id);
            }
            return UICamera.GetMouse(id);
        }
		/// <summary>
		/// スクリーン座標から NGUI座標へ変換
		/// </summary>
		/// <param name="screenPos">スクリーン座標</param>
		/// <returns>NGUI座標</returns>
		public static Vector2 ScreenToNgui(Vector2 screenPos, UIRoot root)
		{
			// activeHeight / Screen.height converts pixels to NGUI units; with no root the factor
			// is 1 and only the origin moves to the screen center. Example: activeHeight 1136 on a
			// 1080x2272 screen gives 0.5, so screen (0,0) becomes (-270,-568).
			float scaleRate = root != null ? (float)root.activeHeight / Screen.height : 1.0f;

			// Refine finger position
			Vector2 pos = new Vector2(
				(screenPos.x - Screen.width / 2f) * scaleRate, 
				(screenPos.y - Screen.height / 2f) * scaleRate);


			// Return new position
			return pos;
		}


		/// <summary>
		/// NGUI座標からスクリーン座標へ変換
		/// </summary>
		/// <param name="NGUI_Pos">NGUI座標</param>
		/// <returns>スクリーン座標</returns>
		public static Vector2 NguiToScreen(Vector2 NGUI_Pos, UIRoot root)
		{
			// Undoes ScreenToNgui when given the same root and screen size: it divides by the same
			// factor, then moves the origin back to the bottom-left corner.
			float scaleRate = root != null ? (float)root.activeHeight / Screen.height : 1.0f;
			Vector2 screenPos = new Vector2(
				NGUI_Pos.x / scaleRate + Screen.width / 2f,
				NGUI_Pos.y / scaleRate + Screen.height / 2f);

			return screenPos;
		}

		/// <summary>
		/// UIWidgetのワールド座標、センターポジション、サイズを返す
		/// </summary>
		/// <param name="widget">UIWidget</param>
		/// <returns>[0]:センターポジション [1]:サイズ</returns>
		public static Vector2[] GetUIWidgetWorldPositionCenterAndSize(UIWidget widget)
		{
			// NGUITools.GetRoot supplies the top of the widget's hierarchy; the UIRoot component
			// on it may be absent, which only changes the depth factor below.
			GameObject obj = widget.gameObject;
			GameObject root = NGUITools.GetRoot(obj);
			UIRoot UIRoot = root.GetComponent<global::UIRoot>();
			
			// 回転行列を除外する為にツリー自体のスケールを取得し逆算する
			Vector3 rootScale = root.transform.lossyScale;

			Transform tf = widget.cachedTransform;
			Vector2 pivotOffset = widget.pivotOffset;
			// Dividing the widget's lossy scale by the root's lossy scale expresses the size in
			// the root's units rather than raw world units.
			float worldSizeX = widget.width * tf.lossyScale.x / rootScale.x;
			float worldSizeY = widget.height * tf.lossyScale.y / rootScale.y;
			float calcDepth = widget.depth;
			
			float scale = UIRoot != null ? 0.05f : 0.001f;
			
			Vector2 pivot = pivotOffset;
			// pivotOffset runs from 0 to 1 per axis, so 0.5 - pivot moves from the pivot point to
			// the center; a bottom-left pivot (0,0) on a 200-wide widget shifts x by +100. Only
			// the x and y of this offset reach the result.
			Vector3 worldOffsetPos = new Vector3(worldSizeX * (0.5f - pivot.x), worldSizeY * (0.5f - pivot.y), -calcDepth * scale);
			
			Vector2 worldSize = new Vector3(worldSizeX, worldSizeY);
			Vector3 objWorldPosition = tf.position;
			// Each component of the position is divided by the root scale so it is in the same
			// units as worldSizeX and worldSizeY.
			objWorldPosition = new Vector3(objWorldPosition.x / rootScale.x, objWorldPosition.y / rootScale.y, objWorldPosition.z / rootScale.z);
			Vector2 worldCenterPos = new Vector2(worldOffsetPos.x + objWorldPosition.x , worldOffsetPos.y + objWorldPosition.y);
			
			// Index 0 is the center and index 1 the full width and height;
			// GetUIWidgetWorldPositionBox depends on this order.
			return new Vector2[]{ worldCenterPos , worldSize };
		}

		/// <summary>
		/// UIWidgetのワールド座標を返す
		/// </summary>
		/// <param name="widget">UIWidget</param>
		public static Vector2[] GetUIWidgetWorldPositionBox(UIWidget widget)
		{
			Vector2[] cs = GetUIWidgetWorldPositionCenterAndSize(widget);

			// Example: center (10,20) and size (200,100) give bottom-left (-90,-30) and top-right
			// (110,70).
			Vector2 bottomLeft = new Vector2(cs[0].x - cs[1].x/2 ,cs[0].y - cs[1].y/2 );
			Vector2 upRight = new Vector2(cs[0].x + cs[1].x/2 ,cs[0].y + cs[1].y/2  );

			return new Vector2[]{ bottomLeft , upRight };
		}
}

	/// <summary>
	/// Coroutine基礎
	/// </summary>
	public class cCoroutine : CustomYieldInstruction {
		/// <summary>
		/// Copied from cGameManager.coroutineGenerateCount when Pool creates the wrapper.
		/// </summary>
		public readonly long generateCount;   // 生成順

		public readonly IEnumerator routine;  // コルーチン

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_generateCount">生成順</param>
		/// <param name="_routine">IEnumerator</param>
		public cCoroutine (long _generateCount, IEnumerator _routine) {
			routine = _routine;
			generateCount = _generateCount;

			// Stays true until Release; Run and CheckActiveAndRemoveList treat false as finished
			// and drop the entry.
			isActive = true;
		}

		/// <summary>
		/// この次もコールするか
		/// </summary>
		public override bool keepWaiting {
			get {
				// Each query advances the routine by one MoveNext step and does not examine what
				// the step yields. Waiting on this object directly therefore steps the routine
				// once per check until it ends. A null routine ends the wait at once.
				return routine != null ? routine.MoveNext() : false;
			}
		}
		
		/// <summary>
		/// 処理中か
		/// </summary>
		public bool isActive {
			get; private set;
		}
		
		/// <summary>
		/// 実行中か
		/// </summary>
		public bool isRunning {
			get; private set;
		}

		/// <summary>
		/// コルーチン名
		/// </summary>
		public string name {
			get; private set;
		}
	
		/// <summary>
		/// Passing routine to Unity as a nested coroutine runs it to its end before isRunning is
		/// cleared and Release runs. With a null routine, Release runs synchronously inside the
		/// StartCoroutine call, which Run relies on when it checks isActive right after starting.
		/// </summary>
		public IEnumerator process() {
			if (routine != null) {
				name = routine.ToString();
				isRunning = true;

				yield return routine;

				isRunning = false;
			}

			Release();
		}

		/// <summary>
		/// Clears isActive, then removes the wrapper from the game manager's running list, which
		/// frees a slot counted against the limit in Run.
		/// </summary>
		public void Release() {
			isActive = false;
			cGameManager.GetInstance ().removeCoroutine (this);
		}

		/// <summary>
		/// 指定した数より多いとリストに登録して後から順番に実行する．
		/// </summary>
		/// <param name="rutine">Routine.</param>
		/// <param name="corList">Cor list.</param>
		/// <param name="limit">Limit.</param>
		public static Coroutine PoolOrStartByLimit(IEnumerator rutine , ArrayList corList , int limit)
		{
			// The new wrapper is always queued. A driver coroutine starts on every call made while
			// the list holds limit or more entries, so with a limit of 10 the first nine calls
			// return null.
			Pool(rutine,corList,false);
			if(corList.Count >= limit){
				return cGameManager.StartCoroutine (RunCoroutine(corList));
			}
            return null;
		}

		private static IEnumerator RunCoroutine(ArrayList corList)
		{
			// Calls Run with a running cap of 50 once per frame until the list has no active entry
			// left.
			while(Run(corList,50)){
				yield return null;
			};
		}

		/// <summary>
		/// マネージャーにコルーチンを生成する
		/// このコルーチンはキャンセル可能
		/// </summary>
		/// <param name="routine">IEnumerator</param>
		public static void Pool(IEnumerator routine , ArrayList coroutineList , bool reverse = false)
		{
            var gameManager = cGameManager.GetInstance ();
			if (gameManager != null) {
				// The routine is only wrapped here, not started; Run starts it later.
				cCoroutine cor = new cCoroutine(cGameManager.coroutineGenerateCount, routine);

				// Run walks the list from the end, so entries inserted at the front with reverse
				// start after those appended.
				if(reverse) coroutineList.Insert(0,cor);
                else        coroutineList.Add(cor);
            } else {
				Debug.LogError("not found game manager!");
			}
		}

		/// <summary>
		/// Entries must be cCoroutine or null, since the cast throws on any other type. Returns
		/// true only for an active entry; an inactive entry is removed from the list.
		/// </summary>
		private static bool CheckActiveAndRemoveList(int i , ArrayList CoroutineList){
			var cor = (cCoroutine)CoroutineList[i];
			if(cor == null) return false;
			
			// 非アクティブの場合は呼ばれるべきではないので保険にリストから除去しておく
			if(cor.isActive == false){
				CoroutineList.Remove (cor);
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// コルーチンを実行
		/// </summary>
		/// <returns>実行するコルーチンが残っているか</returns>
		public static bool Run(ArrayList CoroutineList , int coroutineLimit = 50){
			var gameManager = cGameManager.GetInstance();
			if(CoroutineList != null){
				bool isNext = false;
				if (gameManager != null) {
					// 実行中
					if(gameManager.coroutineList.Count < coroutineLimit)
					{
						for(int i = CoroutineList.Count-1 ; i >= 0; --i){
							var cor = (cCoroutine)CoroutineList[i];
							
							// Started entries stay in the list while they run, so isRunning keeps
							// them from being started twice.
							if(cor == null || cor.isActive == false || cor.isRunning){
								continue;
							}
						
							// 実行中のリストに移動
							gameManager.coroutineList.Add(cor);
							
							// 実行
							cGameManager.StartCoroutine(cor.process());
							
							// Checked after starting because a wrapper with a null routine
							// releases itself during StartCoroutine and is removed here; a started
							// active entry keeps isNext true.
							if(CheckActiveAndRemoveList(i,CoroutineList)){
								isNext = true;
							}
							if(gameManager.coroutineList.Count >= coroutineLimit) break;
						}
					}
					// When nothing new was started, this pass removes finished entries from the
					// end until it meets an active one, so the list shrinks over later frames.
					if(isNext == false){
						for(int i = CoroutineList.Count-1 ; i >= 0; --i){
							if(CheckActiveAndRemoveList(i,CoroutineList)){
								isNext = true;
								break;
							}
						}
					}
				}
				return isNext;
			}
			return false;
		}
		
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(aMbActorController actor) {
			while (actor.IsLoading) {
				yield return null;
			}
		}
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(cAssetBundleBinder abb , bool isPermanently = false) {
			while (abb.IsLoading) {
				yield return null;
			}
			if(isPermanently){
				abb.Permanently  = true;
			}
		}
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(cAssetBundle ab , bool isPermanently = false) {
			while (ab.IsLoading) {
				yield return null;
			}
			if(isPermanently){
				ab.Permanently  = true;
			}
		}
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoadingAndUnload(cAssetBundle ab) {
			while (ab.IsLoading) {
				yield return null;
			}
			// Unload(false) runs only after IsLoading has turned false.
			ab.Unload (false);
		}
			
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoadingAssets(cAssetBundle ab) {
			while (ab.IsLoadingAssets) {
				yield return null;
			}
		}
		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(cMbResourceAsyncLoader asyncLoader) {
			while (asyncLoader.IsLoading) {
				yield return null;
			}
		}

		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(cWebImage webImage) {
			while (webImage.IsLoading) {
				yield return null;
			}
		}

		/// <summary>ローディング待ち</summary>
		public static IEnumerator IsLoading(cWebText webText) {
			while (webText.IsLoading) {
				yield return null;
			}
		}

		/// <summary>ロード終了待ち</summary>
		public static IEnumerator IsLoadWait(aSceneController sceneController) {
			// Unlike the other helpers, this one waits for its flag to become true rather than
			// false.
			while (sceneController.LoadWait == false) {
				yield return null;
			}
		}
	}

}
