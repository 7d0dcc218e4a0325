/*
 * Component at Samurai/Editor/UserUIManager, running in edit mode and extending cUIEditorManager
 * with nothing but a constructor.
 */
using UnityEngine;
using Samurai;

/// <summary>
/// UIエディター管理クラス
/// </summary>
namespace Samurai.SDebug {
    [AddComponentMenu("Samurai/Editor/UserUIManager")]
    [ExecuteInEditMode]
	public class cUserUIEditorManager : cUIEditorManager {

        public cUserUIEditorManager(){}
	}
}
