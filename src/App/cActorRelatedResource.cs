/*
 * Loads and releases what an actor needs for one mode: common setting resources, sound cue sheets
 * and reserved particles. The names come from a cMbActorSettings component and are picked by the
 * mode index. LoadRelatedResourceAsync is a coroutine that queues the setting and cue sheet loads,
 * waits for them, then initializes the particles. At the end it can pass a serialized list of the
 * data paths it used to a callback. When a cGameManager instance exists, the coroutines go through
 * cCoroutine; otherwise they are yielded one after another. UnloadRelatedResourceAsync undoes the
 * same three steps, and m_CommonSettingsList and m_IsLoading are the state the two methods share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.Sound;
using MiniJSON;
using Samurai.Network;

namespace Samurai.App
{
    /// <summary>
    /// 必要なデータをファイルから取得するクラスです。
    /// </summary>
    /// 
    public class cActorRelatedResource
    {
        /// <summary>
        /// Filled by LoadSo, which appends each resource as its load finishes. It is emptied at the
        /// start of every load and by the unload.
        /// </summary>
        public List<cSoResource> CommonSettingsList
        {
            get
            {
                return m_CommonSettingsList;
            }
        }

        /// <summary>
        /// True from the first step of LoadRelatedResourceAsync until it ends, and also reset to
        /// false when it stops on an exception, so callers can poll it each frame.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return m_IsLoading;
            }
        }

        /// <summary>
        /// The mode as an int, the same index used to pick entries from CommonActorSettingName and
        /// SoundQueSheetNames.
        /// </summary>
        public int index
        {
            get
            {
                return (int)m_mode;
            }
        }

        /// <summary>
        /// Always builds the instance in Battle mode from the cMbActorSettings on the bundle's root
        /// object; the cast throws if asset.Object is not a GameObject.
        /// </summary>
        public static cActorRelatedResource CreateFromAssetBundle(cAssetBundle asset)
        {
            GameObject TargetObject = (GameObject)asset.Object;

            // この中にある優位パラメータを抜きとってアセットを生成して出力
            // この処理はオブジェクトがプレハブに直接保存されている必要がある
            cMbActorSettings so_mb = CSTransform.GetSafeComponent<cMbActorSettings>(TargetObject);

            return new cActorRelatedResource(so_mb, eActorCommonSetting.Battle);
        }

        /// <summary>
        /// Only stores the settings and mode; nothing is loaded until LoadRelatedResourceAsync
        /// runs.
        /// </summary>
        public cActorRelatedResource(cMbActorSettings _settings, eActorCommonSetting _mode)
        {
            this.m_settings = _settings;
            this.m_mode = _mode;
        }

        /// <summary>
        /// Starts the async load, polls it once per frame until it is done, releases the loader and
        /// then appends whatever SoResource it produced, which the unload skips if null.
        /// </summary>
        private IEnumerator LoadSo(string setting, bool DLCDownloadMode = false)
        {
            cMbResourceAsyncLoader loader = cResourceManager.GetInstance().LoadSoAsync(setting, DLCDownloadMode);
            while (loader.IsLoading)
            {
                yield return null;
            }
            cSoResource resource = loader.SoResource;
            loader.Release();
            m_CommonSettingsList.Add(resource);
        }

        /// <summary>
        /// 必要なSoundCueSheetを非同期に取得します。
        /// </summary>
        /// 
        public IEnumerator LoadRelatedResourceAsync(bool DLCDownloadMode = false , System.Action<cActorRelatedResource,string> dataInfoCallback = null)
        {
            // Set before any other step so a caller polling IsLoading sees true from the first
            // frame.
            m_IsLoading = true;

            cGameManager gm = cGameManager.GetInstance();

            // Holds the queued coroutines for both waiting phases and is cleared between them so
            // it can be reused for the particles.
            ArrayList corList = new ArrayList();

            List<cDataInfo> dataPathes = new List<cDataInfo>();

			// Only the list building is inside the try, because C# does not allow yield return
			// inside a try block that has a catch clause; all waiting happens after it.
			try
			{ 
            
				// ここで CommonActorSetting を読み込んでおく

				m_CommonSettingsList.Clear();

	            string[] setting_names;

				// An out-of-range mode only logs a warning and leaves the name list empty, so no
				// common settings are loaded but the rest still runs.
				if ((int)m_mode < m_settings.CommonActorSettingName.Count)
				{
	            	// Each entry is a comma-separated list; for example "A/S1,A/S2" gives two
	            	// loads, and Split keeps spaces and empty pieces as they are.
	            	setting_names = m_settings.CommonActorSettingName[(int)m_mode].Split(',');
				}
				else
				{
					Debug.LogWarning(string.Format("{0} のCommonActorSettingが見当たらない (ヒント:Subset={1})", m_mode.ToString(),m_settings.Subset.name));
					setting_names = new string[0];
				}

	            foreach (string setting in setting_names)
	            {
                    // With a game manager the coroutine goes to cCoroutine.Pool with corList;
                    // without one the raw enumerator is stored and yielded later in list order.
                    if(gm!=null)
                    {
                        cCoroutine.Pool(LoadSo(setting,DLCDownloadMode),corList,false);
                    }else
                    {
                        corList.Add(LoadSo(setting, DLCDownloadMode));
                    }

                    // Paths are only collected when a callback was given.
                    if (dataInfoCallback != null)
                    {
                        // Only the directory part is reported, once per directory; for example
                        // "A/S1" and "A/S2" both give "A", which Find keeps to a single entry with
                        // cpk false.
                        string new_path = System.IO.Path.GetDirectoryName(setting);
                        if (dataPathes.Find(info => info.path == new_path) == null)
                        {
                            dataPathes.Add(
                                new cDataInfo()
                                {
                                    path = new_path,
                                    cpk = false
                                }
                            );
                        }
                    }
	            }

				// サウンドを再生準備

				int mode = (int)m_mode;

	            // Cue sheets load only when the mode indexes an existing, non-empty name list.
	            if (mode < m_settings.SoundQueSheetNames.Count && m_settings.SoundQueSheetNames[mode].Count>0)
	            {
	                foreach (string name in m_settings.SoundQueSheetNames[mode])
	                {
                        if(gm!=null)
                        {
                            cCoroutine.Pool(cSoundManager.GetInstance().LoadCueSheet(name, DLCDownloadMode), corList, false);
                        }else
                        {
                            corList.Add(cSoundManager.GetInstance().LoadCueSheet(name, DLCDownloadMode));
                        }

                        // Cue sheet names are reported whole with cpk true and without the
                        // duplicate check used for setting directories.
                        if (dataInfoCallback != null)
                        {
                            dataPathes.Add(
                                new cDataInfo()
                                {
                                    path = name,
                                    cpk = true
                                }
                            );
                        }

                        // Takes the last path segment; for example "Sound/Voice/VO_Hero" gives
                        // "VO_Hero", which becomes VoiceSoundQueSheetName, and a later matching
                        // name overwrites an earlier one.
                        string[] nameSplit = name.Split('/');
	                    string noPathName = nameSplit[nameSplit.Length - 1];
						if (noPathName.StartsWith("VO_"))
	                        m_settings.VoiceSoundQueSheetName = noPathName;
	                }
	            }
			} 
			catch(System.Exception e)
			{
				// On an exception the coroutine ends without waiting for anything already queued
				// and without calling the callback.
				Debug.LogException(e);
				m_IsLoading = false;
				yield break;
			}

            if (gm != null)
            { 
                // Calls cCoroutine.Run on the list each frame until it returns false.
                while (cCoroutine.Run(corList,50)) { yield return null; }
            }else
            {
                // Without a game manager each stored coroutine is yielded in turn, so whatever
                // drives this coroutine runs them one after another.
                foreach(IEnumerator coroutine in corList)
                {
                    yield return coroutine;
                }
                corList.Clear();
            }

            // Particles are initialized only after the settings and cue sheets have finished, and
            // each one's isInitialized is reset first.
            for (int i=0; i < m_settings.ReservedParticleList.Count; i++)
            {
                ActorSettings.cReservedParticle p = m_settings.ReservedParticleList[i];
                if (p != null)
                {
                    p.isInitialized=false;
                    if(gm!=null)
                    {
                        // When PoolOrStartByLimit returns a Coroutine, this coroutine waits on it
                        // before moving on to the next particle.
                        Coroutine coroutine = cCoroutine.PoolOrStartByLimit(p.Initialize(), corList, 10);
                        if (coroutine != null)
                        {
                            yield return coroutine;
                        }
                    }else
                    { 
                        corList.Add(p.Initialize());
                    }
                }
            }

            if (gm != null)
            {
                while (cCoroutine.Run(corList,50)) { yield return null; }
            }else
            {
                foreach (IEnumerator coroutine in corList)
                {
                    yield return coroutine;
                }
                corList.Clear();
            }

            // The callback gets this instance and the path list as a string built by
            // cDataInfo.SerializeArray.
            if (dataInfoCallback != null)
            {
                dataInfoCallback(this, cDataInfo.SerializeArray(dataPathes));
            }

            m_IsLoading = false;
        }

        /// <summary>
        /// 読み込み済みのSoundCueSheetの参照を外します。
        /// </summary>
        /// 
        public void UnloadRelatedResourceAsync()
        {
            // Uses the same mode index as the load, so the cue sheets released are the ones that
            // mode loaded.
            int mode = (int)m_mode;
            if (mode < m_settings.SoundQueSheetNames.Count && m_settings.SoundQueSheetNames[mode].Count > 0)
            {
                foreach (string name in m_settings.SoundQueSheetNames[mode])
                {

                    // ゲーム終了時に、サウンドの参照が解除される前に
                    // CueSheetがアンロードされるためnullとなる場合があるためNullReference対策

                    if (cSoundManager.GetInstance() != null)
                    {
                        cSoundManager.GetInstance().ReleaseCueSheetImmediate(name);
                    }
                }
            }

            // Each non-null resource is released and the list is cleared, so a second call
            // releases nothing here.
            if (m_CommonSettingsList.Count > 0)
            {
                foreach (var resource in m_CommonSettingsList)
                {
                    if (resource != null)
                    {
                        resource.Release();
                    }
                }
                m_CommonSettingsList.Clear();
            }

            // Every non-null reserved particle is uninitialized, with no check of its
            // isInitialized flag.
            for (int i=0; i < m_settings.ReservedParticleList.Count; i++)
            {
                ActorSettings.cReservedParticle p = m_settings.ReservedParticleList[i];
                if (p != null)
                {
                    p.Uninitialize();
                }
            }
        }

        /// <summary>
        /// One entry of the path report: a path, and cpk true for cue sheet names or false for
        /// setting directories.
        /// </summary>
        public class cDataInfo : aParam
        {

            public string path;
            public bool cpk;

            public cDataInfo() { }

            public override string Serialize()
            {
                // Builds the text by concatenation, with path inserted as is and cpk as a quoted
                // string; for example path "S/VO_A" with cpk true gives {
                // "path":"S/VO_A","cpk":"True",},
                return "{ \"path\":\"" + path + "\",\"cpk\":\"" + cpk.ToString() + "\",},";
            }

            public override void Deserialize(Dictionary<string, object> obj)
            {
                try
                {
                    this.path = Cast<string>(obj, "path");
                    this.cpk = Cast<bool>(obj, "cpk");
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }

            /// <summary>
            /// Joins the entries and wraps them; two entries give "[{...},{...},],", and an empty
            /// list gives "[],".
            /// </summary>
            public static string SerializeArray(List<cDataInfo> infoList)
            {
                string result = string.Empty;
                foreach (var info in infoList)
                {
                    result += info.Serialize();
                }

                return "[" + result + "],";
            }

            /// <summary>
            /// Expects MiniJSON to return a list of dictionaries; any parse or cast failure is
            /// logged and null is returned, so callers must check for null.
            /// </summary>
            public static List<cDataInfo> DeserializeArray(string json)
            {
                try
                {
                    object obj = Json.Deserialize(json);
                    List<cDataInfo> result = new List<cDataInfo>();
                    foreach (object dict in (List<object>)obj)
                    {
                        cDataInfo info = new cDataInfo();
                        info.Deserialize((Dictionary<string, object>)dict);
                        result.Add(info);
                    }

                    return result;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                }
                return null;
            }

        }

        private List<cSoResource> m_CommonSettingsList = new List<cSoResource>();
        private eActorCommonSetting m_mode;
        private cMbActorSettings m_settings;
        private bool m_IsLoading;

    }
}
