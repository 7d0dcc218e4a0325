/*
 * Describes one serializable step of a demo sequence, with its kind, display name, time, step id
 * and 2D demo index exposed read-only, plus a publicly assignable AnimationEventsDemo3d. The
 * constructor marks the step active, leaves dontSetAnimatorParam off and leaves indexDemo2D at
 * zero. The class has no setters for its serialized fields.
 */
using System;
using Samurai.App.Demo;

[Serializable]
public class MainSequence
{
    [UnityEngine.SerializeField]
    private MainSequenceType m_type;
    [UnityEngine.SerializeField]
    private Boolean m_isActive;
    [UnityEngine.SerializeField]
    private String m_name;
    [UnityEngine.SerializeField]
    private Single m_time;
    [UnityEngine.SerializeField]
    private Int32 m_id;
    [UnityEngine.SerializeField]
    private Int32 m_indexDemo2D;
    [UnityEngine.SerializeField]
    private Boolean m_dontSetAnimatorParam;

    public static String[] typeName = { "3Dデモ", "2Dデモ開始", "2Dデモ中" };

    public MainSequenceType type { get { return m_type; } }
    public Boolean isActive { get { return m_isActive; } }
    public String name { get { return m_name; } }
    public Single time { get { return m_time; } }
    public Int32 id { get { return m_id; } }
    public Int32 indexDemo2D { get { return m_indexDemo2D; } }
    public Boolean dontSetAnimatorParam { get { return m_dontSetAnimatorParam; } }
    /// <summary>
    /// デモ再生用Animator
    /// </summary>
    public AnimationEventsDemo3d monitoredAnimator;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="id"> 3Dのステップ番号(0,1,2,...) </param>
    /// <param name="name"> プルダウン用の名前 </param>
    /// <param name="time"> 時間は再生に依存する </param>
    /// <param name="type"> 2Dなのか3Dなのか </param>
    public MainSequence(Int32 id, String name, Int32 time, MainSequenceType type)
    {
	    m_id = id;
	    m_name = name;
	    // The integer time is widened into the Single field, so fractional times can only come
	    // from serialized data.
	    m_time = time;
	    m_type = type;
	    m_isActive = true;
        m_dontSetAnimatorParam = false;
    }
}
