/*
 * Plays a CriMana movie onto the UITexture on the same object, loading the file either from a
 * downloaded CPK archive or from a fixed local path. Load is a coroutine, so it must be run with
 * StartCoroutine and finish before Play has any player to start. Each Load first runs Unload, so
 * only one player component and one bind exist at a time. While a movie plays, Update fills in the
 * texture's material or main texture if either is empty. Unload is also run from OnDestroy, so the
 * player and bind go away with the object.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

namespace Samurai.UI
{
	/// <summary>
	/// 動画再生コンポーネント(Atom)
	/// </summary>
	// Token: 0x0200226E RID: 8814
	public class cMbUIMovieForUITexture : aMbUIControl
	{
        // CriMana movie player
        CriManaPlayer m_ManaPlayer = null;

        UITexture m_Texture = null;

        public cMbUIMovieForUITexture()
		{
        }

        // Use this for initialization
        public override void Awake()
        {
            base.Awake();
            // Awake must run before Update, Unload or Load, since each of them uses m_Texture.
            m_Texture = this.GetComponent<UITexture>();

            // This replaces any rotation set on the object with exactly 180 degrees about Z.
            gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        }

        // Update is called once per frame
        public void Update()
        {
            // ロード完了
            // 黒塗りだと黒画像が取得できないので、何か画像を入れて回避する
            if (m_ManaPlayer != null && m_ManaPlayer.GetStatus() == CriManaPlayer.Status.Playing)
            {
                // This only fills a material that is still empty, so a material set by Load or
                // elsewhere is kept.
                if (m_Texture.material == null)
                {
                    m_Texture.material = m_ManaPlayer.movieMaterial;
                }

                if (m_Texture.mainTexture == null)
                {
                    // The placeholder is loaded only once, because after that mainTexture is no
                    // longer null.
                    m_Texture.mainTexture = Resources.Load<Texture2D>("Debug/Image/white");
                }
            }
        }

        public override void OnDestroy()
        {
            Unload();
            base.OnDestroy();
        }

        /// <summary>
        /// Play, Stop and Pause do nothing until Load has created a player.
        /// </summary>
        public void Play()
        {
            if (m_ManaPlayer != null)
            {
                // The audio track is set to Auto on every Play, just before playback starts.
                m_ManaPlayer.SetAudioTrack(CriManaPlayer.AudioTrack.Auto);
                m_ManaPlayer.Play();
            }
        }

        public void Stop()
        {
            if (m_ManaPlayer != null)
            {
                m_ManaPlayer.Stop();
            }
        }

        public void Pause(bool pause)
        {
            if (m_ManaPlayer != null)
            {
                m_ManaPlayer.Pause(pause);
            }
        }

        public bool isPaused
        {
            get
            {
                if (m_ManaPlayer != null)
                {
                    return m_ManaPlayer.IsPaused();
                }
                return false;
            }
        }

        public bool isWaiting
        {
            get
            {
                if (m_ManaPlayer != null)
                {
                    // This is true while the player is still preparing, from reading the header up
                    // to Ready, and false once it plays, stops or fails.
                    return m_ManaPlayer.GetStatus() == CriManaPlayer.Status.Dechead ||
                           m_ManaPlayer.GetStatus() == CriManaPlayer.Status.WaitPrep ||
                           m_ManaPlayer.GetStatus() == CriManaPlayer.Status.Prep ||
                           m_ManaPlayer.GetStatus() == CriManaPlayer.Status.Ready;
                }
                return false;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (m_ManaPlayer != null)
                {
                    return m_ManaPlayer.GetStatus() == CriManaPlayer.Status.Playing;
                }
                return false;
            }
        }

        public bool loop
        {
            get
            {
                if (m_ManaPlayer != null)
                {
                    return m_ManaPlayer.loop;
                }
                return false;
            }
            // The setter does nothing while no player exists, so looping has to be set after Load
            // has finished.
            set
            {
                if (m_ManaPlayer != null)
                {
                    m_ManaPlayer.loop = value;
                }
            }
        }

        public CriManaPlayer player
        {
            get { return m_ManaPlayer; }
        }

        // アンロード
        public void Unload()
        {
            if (m_ManaPlayer != null)
            {
                // Unbind is only called when the player has a binder, and it uses the ID saved by
                // Load.
                if (m_ManaPlayer.binder != null)
                {
                    // アンバインドする
                    CriFsBinder.Unbind(m_BindID);
                }

                m_BindID = 0;

                Destroy(m_ManaPlayer);
                m_ManaPlayer = null;
            }

            // The texture's material and image are cleared even when no player was loaded.
            m_Texture.material = null;
            m_Texture.mainTexture = null;
        }

        // ロード
        public IEnumerator Load(string path)
        {
            // For example, path "op" becomes "Sofdec2/op".
            path = "Sofdec2/" + path;
            // アンロード
            Unload();

            var downloadUsed = true;
            Samurai.App.cResourceManager rmng = Samurai.App.cResourceManager.GetInstance();

            // ダウンロード利用
            cDlcManifest cDm = rmng.getDlcManifestFromCpkPath(path);
            // downloadUsed is always true here, so the choice depends on whether a manifest exists
            // for the path and whether editor mode is off.
            if (cDm != null && rmng.editorMode == false && downloadUsed != false)
            {
                // CPK
                string url = string.Empty;
                cAssetBundle ab = rmng.LoadCPK(path);

                // Waits one frame at a time until the asset bundle has finished loading.
                while (ab.IsLoading == true)
                {
                    yield return null;
                }

                // ファイルが存在するのA/Bへのパスを格納
                url = ab.url.Replace("file://", string.Empty);

                // Only the local file path is needed from the bundle, so the bundle is unloaded
                // here and the CPK is bound directly by CriFs.
                ab.Unload(false);

                // バインドを作る
                CriFsBinder bind = new CriFsBinder();
                CriFsBindRequest req = CriFsUtility.BindCpk(bind, url);
                yield return req.WaitForDone(Samurai.App.cResourceManager.GetMb());

                // If binding fails, the coroutine ends with no player, and Play, Stop and Pause
                // stay no-ops.
                if (req.error != null)
                {
                    m_BindID = 0;
                    bind = null;
                    yield break;
                }

                m_ManaPlayer = gameObject.AddComponent<CriManaPlayer>();
                m_ManaPlayer.loop = this.loop;
                // playOnStart is false, so the movie only starts when Play is called.
                m_ManaPlayer.playOnStart = false;

                string file_name = Path.GetFileName(path);
                bool set_res = false;
                // The file is opened inside the bound CPK by its file name; "Sofdec2/op" opens
                // "op.usm".
                if (m_ManaPlayer.SetFile(bind, file_name + ".usm", CriManaPlayer.SetMode.New))
                {
                    m_Texture.material = m_ManaPlayer.movieMaterial;
                    set_res = true;
                    m_BindID = req.bindId;
                }

                // 失敗したらFileerror覚悟で開放
                if (!set_res)
                {
                    m_BindID = 0;
                    Unload();
                }
            }
            else
            {
                // 決められたパスからロード
                string file_name = Path.GetFileName(path);
                // For "Sofdec2/op" this gives the streaming assets prefix plus
                // "Sofdec2/op/op.usm". On Android the prefix is empty, so the path stays relative.
                string local_file_path = this.streamingAssetsPath + path + "/" + file_name + ".usm";
                m_ManaPlayer = gameObject.AddComponent<CriManaPlayer>();
                m_ManaPlayer.loop = this.loop;
                m_ManaPlayer.playOnStart = false;
                bool set_res = false;
                if (m_ManaPlayer.SetFile(null, local_file_path, CriManaPlayer.SetMode.New))
                {
                    m_Texture.material = m_ManaPlayer.movieMaterial;
                    set_res = true;
                    // A local file has no bind request, so a fixed value of 1 is stored here.
                    m_BindID = 1;
                }

                // 失敗したらFileerror覚悟で開放
                if (!set_res)
                {
                    m_BindID = 0;
                    Unload();
                }
            }

            yield break;
        }

        /// <summary>
        /// Holds the bind ID saved by Load. Unload and failed loads reset it to 0.
        /// </summary>
        uint m_BindID = 0;

        string streamingAssetsPath
        {
            get { return Application.platform != RuntimePlatform.Android ? CriWare.streamingAssetsPath + "/" : string.Empty; }
        }
    }
}
