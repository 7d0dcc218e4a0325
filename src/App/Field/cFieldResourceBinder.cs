/*
 * Collects the asset names a field needs, grouped by directory, and loads them through asset
 * bundle binders. loadBinder gathers names from the sky, back and plane layers, from the models on
 * both floor layers and from a fixed chest model. It then starts one binder per directory and
 * steps their loading coroutines each frame until they finish. IsLoading stays true during this,
 * so IsLoadingCoroutine can wait on it. unloadBinder releases every binder the loads collected.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Field
{
	public class cFieldResourceBinder {
		public bool IsLoading { get; private set; }
		private List<cAssetBundleBinder>	m_FieldAssetBundleBinder = new List<cAssetBundleBinder>();

		public cFieldResourceBinder() {
		}

		/// <summary>
		/// dirAndName holds the directory at index 0 and the name at index 1. Names are kept unique
		/// per directory, so ten tiles that map to the same model add its name only once.
		/// </summary>
		private void addDict(Dictionary<string, List<string>> dict, string[] dirAndName) {
			if (dict.ContainsKey(dirAndName[0]) == true) {
				if (dict[dirAndName[0]].FindIndex((x) => { return x == dirAndName[1]; }) < 0) {
					dict[dirAndName[0]].Add(dirAndName[1]);
				}
			}
			else {
				List<string> list = new List<string>();
				list.Add(dirAndName[1]);
				dict.Add(dirAndName[0], list);
			}
		}

		public IEnumerator loadBinder(cFieldData Data) {
			IsLoading = true;
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;

			Dictionary<string, List<string>>	dict = new Dictionary<string, List<string>>();
			if (Data.Sky != eFieldType.None) {
				string[] dirAndName = Data.GetBaseDirectoryAndName(Data.Sky, "BG01");
				addDict(dict, dirAndName);
			}
			if (Data.Back != eFieldType.None) {
				// Any difficulty other than Normal uses the BG02_H background.
				string filename = (Data.Difficulty == eQuestDifficulty.Normal)? "BG02": "BG02_H";
				string[] dirAndName = Data.GetBaseDirectoryAndName(Data.Back, filename);
				addDict(dict, dirAndName);
			}
			if (Data.Plane != eFieldType.None) {
				string[] dirAndName = Data.GetBaseDirectoryAndName(Data.Plane, "BG03");
				addDict(dict, dirAndName);
			}
			string basename = Data.GetBaseName(Data.Fore);
			// Both floor layers of the FieldSize x FieldSize grid are scanned; a tile adds a name only when its
			// object maps to a non-Empty model.
			for (int y = 0; y < cFieldData.FieldSize; y++) {
				for (int x = 0; x < cFieldData.FieldSize; x++) {
					eFieldObject objFloor = Data.getFloor(x, y);
					eFieldObject objFloor2 = Data.getFloor2(x, y);
					if (objFloor != eFieldObject.Empty) {
						eFieldModel mdl = cFieldObjectController.getFieldModel(objFloor);
						if (mdl != eFieldModel.Empty) {
							string[] dirAndName = cFieldObjectController.getModelDirectoryAndName(mdl, basename);
							addDict(dict, dirAndName);
						}
					}
					if (objFloor2 != eFieldObject.Empty) {
						eFieldModel mdl = cFieldObjectController.getFieldModel(objFloor2);
						if (mdl != eFieldModel.Empty) {
							string[] dirAndName = cFieldObjectController.getModelDirectoryAndName(mdl, basename);
							addDict(dict, dirAndName);
						}
					}
				}
			}

			// ItemChest2 is added even when no tile uses it.
			eFieldModel fixMldel = eFieldModel.ItemChest2;
			{
				string[] dirAndName = cFieldObjectController.getModelDirectoryAndName(fixMldel, basename);
				addDict(dict, dirAndName);
			}

			ArrayList corList = new ArrayList();
			// Each directory gets one binder loaded with all its names. Its loading coroutine is
			// pooled into corList rather than run here.
			foreach(string key in dict.Keys) {
				cAssetBundleBinder abb = rm.LoadBinder(key, dict[key].ToArray());
				cCoroutine.Pool(cCoroutine.IsLoading(abb, false), corList, false);
				m_FieldAssetBundleBinder.Add(abb);
			}

			// Run is called with 50 on every frame until it returns false, and only then is
			// IsLoading cleared.
			while(cCoroutine.Run(corList, 50)) { 
				yield return null; 
			}

			IsLoading = false;
		}

		public void  unloadBinder() {
			foreach(cAssetBundleBinder abb in m_FieldAssetBundleBinder) {
				abb.Release();
			}
		}

		/// <summary>
		/// Yields once per frame while a load is running, and ends at once if none is.
		/// </summary>
		public IEnumerator IsLoadingCoroutine() {
			while(IsLoading) {
				yield return null;
			}
		}
	}
}
