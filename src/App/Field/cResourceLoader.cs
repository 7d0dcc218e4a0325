using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Samurai.App.Common;


namespace Samurai.App.Field
{
	public class cResourceLoader
	{
		public cResourceLoader()
		{
		}

		/// <summary>
		/// Preloads what the battles of the current field need: the model directory and the
		/// thumbnail atlas of every enemy its parties hold. rateCallback gets the number of loads
		/// each time one of them ends.
		/// </summary>
		public IEnumerator BattleLoad(System.Action<int> rateCallback)
		{
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			cFieldData fieldData = pm.FieldData;

			HashSet<eEnemy> ids = new HashSet<eEnemy>();
			for (int i = 0; i < cFieldData.EnemyMax; i++)
			{
				cEnemyParty party = fieldData.getEnemyPartyByID(i);
				if (party == null)
				{
					continue;
				}
				for (int j = 0; j < cEnemyParty.MemberMax; j++)
				{
					eEnemy id = party.getEnemyID(j);
					if (id != eEnemy.NULL)
					{
						ids.Add(id);
					}
				}
			}

			int sum = ids.Count * 2;
			foreach (eEnemy id in ids)
			{
				cEnemyData enemyData = pm.getEnemyData(id);
				yield return cGameManager.StartCoroutine(Load(enemyData.PrefabNamePath));
				rateCallback(sum);
				yield return cGameManager.StartCoroutine(loadThumbAtlas(enemyData));
				rateCallback(sum);
			}
		}

		/// <summary>
		/// リソースのロード
		/// </summary>
		private IEnumerator Load(string path)
		{
			string dir = Path.GetDirectoryName(path);
			// Loading is skipped when the directory is already cached. Only the directory of the
			// path is used, not the file itself.
			if(cResourceManager.GetInstance().IsExistsLoadAllFromPathCache(dir))
			{
				yield break;
			}

			cAssetBundle ab = cResourceManager.GetInstance().LoadDirectory(dir,true,false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			// Unload(false) releases the bundle but keeps its loaded assets, so cached resources
			// stay usable.
			ab.Unload(false);
		}

		/// <summary>
		/// リソースのロード
		/// </summary>
		private IEnumerator LoadCPK(string path)
		{
			if (cResourceManager.GetInstance().IsExistsCPKFromPathCache(path))
			{
				yield break;
			}

			cAssetBundle ab = cResourceManager.GetInstance().LoadCPK(path);
			while (ab.IsLoading)
			{
				yield return null;
			}
			ab.Unload(false);
		}

		/// <summary>
		/// サムネイルアトラスのロード
		/// </summary>
		private IEnumerator loadThumbAtlas(cEnemyData enemyData)
		{
			// The atlas is loaded and then released right away, so this coroutine only warms a
			// cache.
			yield return cGameManager.StartCoroutine(enemyData.loadThumbAtlas());
			enemyData.releaseThumbAtlas();
		}
	}
}
