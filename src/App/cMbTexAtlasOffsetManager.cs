/*
 * Forwards scroll-speed changes to one cMbTexAtlasOffset, chosen by index from an array filled in
 * the inspector.
 */
using UnityEngine;

using Samurai;
using Samurai.App;

namespace Samurai.App
{
/**
 * @日本語
 * @ingroup group_samuraiapp_mb
 * @brief cMbTexAtlasOffsetのインスタンスを管理するスクリプトです	
 * @details ●概要<br />
			cMbTexAtlasOffsetのインスタンスをinspectorで設定して
			配列で保持させるスクリプトです
			-# @aMb を継承しています。
			-# @cMbTexAtlasOffset
		●こんな感じで保持して使用しましょう。<br/>
			各関数を呼び出して使用します。<br/>
 */
[System.Serializable]
[AddComponentMenu("Samurai/Actor/TexAtlasOffsetManager")]
public class cMbTexAtlasOffsetManager : aMb
{
	//	インスペクターで設定して使いましょう
    public cMbTexAtlasOffset[] m_TexAtlasOffset;

    /// <summary>
    /// Each setter passes in only its field assignment, and execFunc supplies the bounds check.
    /// </summary>
    private delegate void execFuncDelegate(cMbTexAtlasOffset c);

    private void execFunc(int index, execFuncDelegate func)
    {
        // Indices outside 0..Length-1 are ignored silently, e.g. index 3 on a three-element array
        // does nothing.
        if (index >= m_TexAtlasOffset.Length)
        {
            return;
        }

        if (index < 0)
        {
            return;
        }

        func(m_TexAtlasOffset[index]);
    }

    public void setLoopSpeedX(int index, float value)
    {
        // Sets the X offset time on that instance's m_LoopUV.
        execFunc(index, (cMbTexAtlasOffset c) =>
        {
            c.m_LoopUV.OffsetTime_X = value;
        });

    }

    public void setLoopSpeedY(int index, float value)
    {
        execFunc(index, (cMbTexAtlasOffset c) =>
        {
            c.m_LoopUV.OffsetTime_Y = value;
        });
    }
}
}
