/*
 * Shows one page of the stamp picker around its own Grid. SetGridChild registers a controller as a
 * child and reparents its object under that grid. RepositionItem lays the grid out again, and
 * Awake must have assigned m_Indexer before either runs.
 */
using UnityEngine;

namespace Samurai.App.Common {
public class cPrefabControllerCommonUIChatStampListPage : aPrefabController {

	Samurai.UI.cMbUIControlIndexer m_Indexer;

	public cPrefabControllerCommonUIChatStampListPage(aSceneController parentScene) : base(parentScene) {}

	public void SetGridChild(aPrefabController prefab){
		UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");

		AddChildPrefabController (prefab);
		prefab.Object.transform.parent = grid.transform;
	}

	public void RepositionItem(){
		UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
		grid.Reposition();
	}

	public override void Awake() {
		m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		ShowInit();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		if( IsInitialize == false )
			return;

		if( IsPlaying )
			return;
	}
}

}
