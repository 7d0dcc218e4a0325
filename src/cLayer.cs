/*
 * Holds two lookup tables, keyed by the int value of each eLayer member, that give the
 * Camera.depth and Camera.clearFlags each layer's camera should use. The static constructor fills
 * both before either field is first read. cUtility reads them when it sets up or corrects cameras.
 * Every eLayer value needs an entry in both tables, because readers unbox the result without a
 * null check.
 */
using UnityEngine;
using System.Collections;

namespace Samurai
{
    public static class cLayer
    {
        //===============================
        public static Hashtable CAMERA_DEPTH = new Hashtable();
        /// <summary>
        /// Boxed CameraClearFlags values. Readers cast them through int, which works because the
        /// enum's underlying type is int.
        /// </summary>
        public static Hashtable CAMERA_CLEAR_FLAG = new Hashtable();

        /// <summary>
        /// 静的初期化：static版のAwake
        /// </summary>
        static cLayer()
        {
            // 描画順変更（描画順と同じに合わせています）
            // CameraClearFlags.Depth = 3
            // CameraClearFlags.Nothing = 4

            // ゲーム全体設定 Camera.depth
            CAMERA_DEPTH.Add((int)eLayer.TutorialBlind, 30);
            // Hashtable.Add throws on a repeated key, so two eLayer members sharing one value
            // would make the type initializer fail.
            CAMERA_DEPTH.Add((int)eLayer.Fade, 31);
            CAMERA_DEPTH.Add((int)eLayer.Action3D, 20);
            CAMERA_DEPTH.Add((int)eLayer.Movie, 99);
            CAMERA_DEPTH.Add((int)eLayer.UI7, 100);
            CAMERA_DEPTH.Add((int)eLayer.Loading, 50);
            CAMERA_DEPTH.Add((int)eLayer.UI, 40);
            CAMERA_DEPTH.Add((int)eLayer.UI2, 51);
            CAMERA_DEPTH.Add((int)eLayer.Effect3D, 19);
            CAMERA_DEPTH.Add((int)eLayer.GenericUIEffect3D, 22);
            // NGUICameraDummy, Default and NoDisp all share depth 0, the lowest value in the
            // table.
            CAMERA_DEPTH.Add((int)eLayer.NGUICameraDummy, 0);
            CAMERA_DEPTH.Add((int)eLayer.Default, 0);
            CAMERA_DEPTH.Add((int)eLayer.Action3D2nd, 21);
            CAMERA_DEPTH.Add((int)eLayer.UI_Under, 39);
            CAMERA_DEPTH.Add((int)eLayer.UIEffect3D, 41);
            CAMERA_DEPTH.Add((int)eLayer.Detail3D, 42);
            CAMERA_DEPTH.Add((int)eLayer.UI_Over, 45);
            CAMERA_DEPTH.Add((int)eLayer.UIEffect3D_Over, 46);
            CAMERA_DEPTH.Add((int)eLayer.Generic, 60);
            CAMERA_DEPTH.Add((int)eLayer.NoDisp, 0);

            // ゲーム全体設定 Camera.clearFlags
            CAMERA_CLEAR_FLAG.Add((int)eLayer.TutorialBlind, UnityEngine.CameraClearFlags.Depth);
            // Depth clears only the depth buffer, so this camera draws over the image left by
            // lower-depth cameras. Nothing keeps both colour and depth, so layers such as Fade and
            // UI2 also test against depth left by earlier cameras.
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Fade, UnityEngine.CameraClearFlags.Nothing);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Action3D, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Movie, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UI7, UnityEngine.CameraClearFlags.Nothing);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Loading, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UI, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UI2, UnityEngine.CameraClearFlags.Nothing);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Effect3D, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.GenericUIEffect3D, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.NGUICameraDummy, UnityEngine.CameraClearFlags.Nothing);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Default, UnityEngine.CameraClearFlags.Nothing);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Action3D2nd, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UI_Under, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UIEffect3D, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Detail3D, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UI_Over, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.UIEffect3D_Over, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.Generic, UnityEngine.CameraClearFlags.Depth);
            CAMERA_CLEAR_FLAG.Add((int)eLayer.NoDisp, UnityEngine.CameraClearFlags.Nothing);
        }
        //===============================
    }
}
