/*
 * Holds the frame rate that turns sequence frame counts into seconds, and the serialized data of
 * one sub-sequence step. A step has a type, id, name and time, plus the targets and settings it
 * may act on: an animator trigger, an object, a sound cue, an effect, a UI widget with rect and
 * message, a renderer material texture, a light colour, a gradient and lip-sync data. The first
 * group of values are private serialized fields behind read-only properties, so they can only be
 * set through Unity serialization. The later group are plain public fields.
 */
using System;
using Samurai.App.Demo;
using UnityEngine;
using Samurai;

namespace Samurai.App.Demo
{
	public static class SequenceUtility
	{
		/// <summary>
		/// MainSequenceList divides a sequence's time by this, so at 30 a time of 45 lasts 1.5
		/// seconds. It is a mutable static, so changing it affects every later conversion.
		/// </summary>
		public static int FPS = 30;
	}
}

/// <summary>
/// Marked Serializable so Unity stores instances inline in the inspector data of the component that
/// holds them.
/// </summary>
[Serializable]
public class SubSequence
{
	public static string DEFAULT_MESSAGE = "UILabel表示用メッセージ";

	/// <summary>
	/// These getters have no setters, so code cannot change a step after it is loaded. Editing
	/// happens only through the serialized m_ fields below.
	/// </summary>
	public SubSequenceType type
	{
		get { return m_type; }
	}
	public int id
	{
		get	{ return m_id; }
	}
	public string name
	{
		get	{ return m_name; }
	}
	public float time
	{
		get	{ return m_time; }
	}

	//アニメーションのパラメータを触るもの
	public string		triggername{ get{ return m_triggername;} }
	public Animator		animator{ get{ return m_animator;} }
	public GameObject	gameobject{ get{ return m_gameobject;} }
	public string		cuesheet{ get{ return m_cuesheet;} }
	public string		cuename{ get{ return m_cuename;} }
	public GameobjectControl gameobjectControl{ get{ return m_gameobjectControl;} }
	public bool freeze{ get{ return m_freeze;} }
	public ParticleSystem effect{ get{ return m_effect;} }
	public EffectControl effectControl{ get{ return m_effectControl;} }
	public UIWidget	UI{ get{ return m_UI;} }
	public UIControl UIControl{ get{ return m_UIControl;} }
	public int tweenGroup{ get{ return m_tweenGroup;} }
	public Rect UIRect{ get{ return m_UIRect;} }
	public string message{ get{ return m_message;} }
	public Renderer renderer{ get{ return m_renderer;} }
	public int materialIndex{ get{ return m_materialIndex;} }
	public Texture texture{ get{ return m_texture;} }
	//テクスチャを切替える
	public Texture m_texture2;
	public bool blink;
	public int frameOrSec;
	public Color lightColor;
	public SoundControl soundControl;
	public ePermanentlySE permanentlySEType;
	public bool isLoop;
	public bool isBGMAutoMuteOff;
	public float volume;
	public int eventID;
	public Gradient gradient;
	public LipSyncDataInScene lipSyncData;
	public int selectedLipSyncData;
	public bool skipLipSync;
	//===============================

	[SerializeField]
	private SubSequenceType m_type;
	[SerializeField]
	private int		m_id;
	[SerializeField]
	private string	m_name;
	[SerializeField]
	private float	m_time;

	//アニメーションのパラメータを触るもの
	[SerializeField]
	private string		m_triggername;//トリガーを引く
	[SerializeField]
	private Animator	m_animator;//アニメーションを変更する
	[SerializeField]
	private GameObject	m_gameobject;//オブジェクトをアクティブにする
	[SerializeField]
	private string		m_cuesheet;//サウンドを鳴らす
	[SerializeField]
	private string		m_cuename;
	[SerializeField]
	private GameobjectControl m_gameobjectControl;
	[SerializeField]
	private bool m_freeze;
	[SerializeField]
	private ParticleSystem m_effect;//エフェクト
	[SerializeField]
	private EffectControl m_effectControl;
	[SerializeField]
	private UIWidget m_UI;
	[SerializeField]
	private UIControl m_UIControl;
	[SerializeField]
	private int m_tweenGroup;
	[SerializeField]
	private Rect m_UIRect;
	[SerializeField]
	private string	m_message;
	[SerializeField]
	private Renderer m_renderer;
	[SerializeField]
	private int m_materialIndex;
	[SerializeField]
	private Texture m_texture;
	//===============================
}
