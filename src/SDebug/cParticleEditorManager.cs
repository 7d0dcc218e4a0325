////////////////////////////////////
// ※注意※
// パーティクルエディットマネージャ側でやれば全パーティクルに反映するので。基本的にいじらないでください。
////////////////////////////////////
using UnityEngine;
using Samurai;

/// <summary>
/// パーティクルエディター管理クラス
/// </summary>
namespace Samurai.SDebug {
    /// <summary>
    /// Puts the component at Samurai/Editor/ParticleManager in Unity's Add Component menu; its
    /// behaviour is inherited from a3DEditorManager.
    /// </summary>
    [AddComponentMenu("Samurai/Editor/ParticleManager")]
	public class cParticleEditorManager : a3DEditorManager {

        public cParticleEditorManager(){}
	}
}
