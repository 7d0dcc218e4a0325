/*
 * Component at Samurai/Editor/UIManager that runs in edit mode, with behaviour inherited from
 * aMbManager.
 */
using UnityEngine;
using Samurai;

/// <summary>
/// UIエディター管理クラス
/// </summary>
namespace Samurai.SDebug {
    [AddComponentMenu("Samurai/Editor/UIManager")]
    [ExecuteInEditMode]
	public class cUIEditorManager : aMbManager {

        public cUIEditorManager(){}
	}
}
