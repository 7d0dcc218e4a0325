/*
 * At play start, replaces the referenced UI object with a copy of it parented under this object.
 * In edit mode the reference is left untouched.
 */
using UnityEngine;

//=================================================
// 内容　：UIリンカークラス
//=================================================
namespace Samurai.UI {
	[AddComponentMenu("Samurai/UI/Linker")]
	[ExecuteInEditMode]
	public class cMbUILinker : aMb {
		// リンカ
	 	public GameObject		m_LinkerUIObject		= null;				// リンクするUIオブジェクト
		public string			m_LinkerUIObjectPath	= null;				// リンクするUIオブジェクトが保存されているパス
		
		//------------------------------------------------------
		// Awake
		//------------------------------------------------------
		public override void Awake()
		{
			if( Application.isPlaying ) {
				// リンカ先を複製する
				GameObject loadObj = UnityEngine.Object.Instantiate( m_LinkerUIObject ) as GameObject;
				// Instantiate appends a clone suffix to the name, so the source's name is copied
				// back.
				loadObj.name = m_LinkerUIObject.name;
				CSTransform.SetParentNoChangeLocalTransform( loadObj, gameObject, true );
				
				// Later reads of m_LinkerUIObject get the copy, not the source.
				m_LinkerUIObject = loadObj;
			}
		}
	}
}
