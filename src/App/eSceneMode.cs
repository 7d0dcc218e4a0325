/*
 * None is declared last, so its value is 4, not zero, and default is Single.
 */
using UnityEngine;

namespace Samurai.App
{
    public enum eSceneMode
    {
        Single,         //シーンの移動（既存シーンを破棄します)
        Additive,       //加算シーン
        Recycle,        //使い回しのシーン
        Preload,        //生成後非表示にしたまま使い回して後で取り出すシーン

        None,
    }
}
