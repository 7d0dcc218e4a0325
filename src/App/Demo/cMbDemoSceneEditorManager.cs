/*
 * Manager component holding a demo scene name, a cut name and a flag, all set in the inspector.
 * The names can also be changed at runtime, while the flag is read-only.
 */
using UnityEngine;

namespace Samurai.App.Demo
{
    public class cMbDemoSceneEditorManager : aMbManager
    {
	    [SerializeField] private string m_SceneName;
		[SerializeField] private string m_CutName;
		[SerializeField] private bool	m_noAutoAddDemoSceneScript;
	    
	    // プロパティ
		public string SceneName { get{ return m_SceneName; } set{ m_SceneName = value; } }
		public string CutName { get{ return m_CutName; } set{ m_CutName = value; } }
		public bool noAutoAddDemoSceneScript { get { return m_noAutoAddDemoSceneScript; } }
    }
}
