/*
 * Keeps the list of official announcements built from server parameters and tracks which of them
 * the player has not read. Update replaces the whole list; it loads the saved new-state once and
 * registers each announcement ID with it. Read marks a header as read in memory, and Save copies
 * those marks into the state and persists it. CheckUpdate compares the minutes counted by
 * m_UpdateTime against UpdateMinute, and DownLoadWebImage is a coroutine that loads an image into
 * a sprite.
 */
using System.Collections;

using Samurai.Network;

using UnityEngine;
using System.IO;

namespace Samurai.App.Common
{
    public class cOfficialInfomation
    {
        const int UpdateMinute = 120; // 2時間ごとに情報を更新.

        /// <summary>
        /// Loaded by the first Update and null until then, so Save does nothing before that.
        /// </summary>
        private cNewState m_State = null;

        public enum eCategory
        {
            None = 0,
            Notice,         //!< お知らせ.
            Event,          //!< イベント.
            Additive,         //!< 追加パック.
        }

        public enum eSubCategory
        {
            None = 0,
            Failure,        //!< 不具合.
            Notice,         //!< 運営.
            Event,          //!< 開催中イベント.
            Additive,       //!< 追加パック.
        }

        public class cBody
        {
            public string Text;
            public string Image;
            public short ImageWidth;
            public short ImageHeight;
            public string Link;

            public cBody()
            {}
        }

        public class cHead 
        {
            public eCategory Category;
            public eSubCategory SubCategory;
            public int ID;
            public string Title;
            public string HeaderImage;
            public string TitleImage;
            public string LastUpdate;
            /// <summary>
            /// Holds cBody objects; GetBody casts the entries back.
            /// </summary>
            public System.Collections.ArrayList Body = new System.Collections.ArrayList();
            /// <summary>
            /// Set from the saved state during Update and cleared by Read; Save turns false values
            /// into read marks.
            /// </summary>
            public bool IsNew;

            public cHead()
            {}
        }

        /// <summary>
        /// Starts empty and is never null, so the count and lookup methods work before any Update.
        /// </summary>
        private cHead[] m_Head = new cHead[0];

        public cHead[] Head
        {
            get { return m_Head; }
        }

        public int GetHeadCount()
        {
            return m_Head.Length;
        }

        public int GetBodyCount(int index)
        {
            if (index < 0 || index >= GetHeadCount())
            {
                return 0;
            }

            return m_Head[index].Body.Count;
        }

        public cHead GetHead(int index)
        {
            if (index < 0 || index >= GetHeadCount())
            {
                return null;
            }

            return m_Head[index];
        }

        public int NewCount
        {
            get
            {
                int count = 0;
                foreach (cHead head in m_Head)
                {
                    if (head.IsNew)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        public cBody GetBody(int index, int subindex)
        {
            // GetBodyCount returns 0 for an invalid header index, so this one check also guards
            // index.
            if (subindex < 0 || subindex >= GetBodyCount(index))
            {
                return null;
            }

            return (cBody)m_Head[index].Body[subindex];
        }

        public void Read(int index)
        {
            // No range check here; index must be within 0 to GetHeadCount() - 1.
            m_Head[index].IsNew = false;
        }

        private string GetString(string str)
        {
            // Turns empty strings into null so callers only need to test for null.
            return string.IsNullOrEmpty(str) ? null : str;
        }
        
        cTime m_UpdateTime = new cTime();
        
        // 更新をチェックする
        public bool CheckUpdate()
        {
            // m_UpdateTime is refreshed only at the end of an Update that receives entries, so a
            // null or empty update leaves this result as it was.
            return m_UpdateTime.MinutesFromSync > UpdateMinute;
        }
        
        public void Update(cOfficialInfoParam[] param)
        {
            if (m_State == null)
            {
                m_State = cNewState.Load();
            }

            // The old list is discarded first, so a null or empty param leaves no headers and
            // returns before the update time is refreshed.
            m_Head = new cHead[0];
            if (param == null)
            {
                return;
            }

            if (param.Length == 0)
            {
                return;
            }

            m_Head = new cHead[param.Length];
            for (int i = 0; i < param.Length; i++)
            {
                m_Head[i] = new cHead();
                m_Head[i].ID = param[i].id;
                m_Head[i].Category = (eCategory)param[i].category_id;
                m_Head[i].SubCategory = (eSubCategory)param[i].sub_category_id;
                m_Head[i].Title = param[i].title;
                m_Head[i].HeaderImage = GetString(param[i].header_img_url);
                m_Head[i].TitleImage = GetString(param[i].title_img_url);
                m_Head[i].LastUpdate = param[i].last_updated_at;

                for (int j = 0; j < param[i].bodies.Length; j++)
                {
                    cOfficialInfoBodyParam body = param[i].bodies[j];
                    // Bodies with neither text nor image are skipped, so body indexes may not
                    // match the server's bodies array.
                    if (GetString(body.body) == null && GetString(body.body_img_url) == null)
                    {
                        continue;
                    }

                    cBody b = new cBody();
                    b.Text = GetString(body.body);
                    b.Image = GetString(body.body_img_url);
                    b.Link = GetString(body.scene_name);
                    b.ImageWidth = (short)body.img_width;
                    b.ImageHeight = (short)body.img_height;

                    m_Head[i].Body.Add(b);
                }

                // Add must come before CheckNew: a first-seen ID is stored as new, and a known ID
                // keeps its earlier new or read state.
                m_State.Add(m_Head[i].ID);
                m_Head[i].IsNew = m_State.CheckNew(m_Head[i].ID);
            }

            m_UpdateTime.update();
        }

        public void Save()
        {
            if (m_State != null)
            {
                // Only headers marked read move into the state; the state's Save then drops IDs
                // not added since it was loaded.
                foreach (cHead head in m_Head)
                {
                    if (head.IsNew == false)
                    {
                        m_State.Read(head.ID);
                    }
                }

                m_State.Save();
            }
        }

        // 画像のダウンロード　ファイル名のみの場合通常のアセットと認識してそちらから取り出す（主にデバッグ用）.
        // ＠事前に読みこんでいると自前のプールから取り出す
        public static IEnumerator DownLoadWebImage(UI2DSprite sprite, string name, bool fadeUsed = true)
        {
            cResourceManager rm = cGameManager.GetInstance().ResourceManager;
            cWebImage webimg;
            // A name starting with http is split into the file name after the last path separator
            // and the remaining prefix, which are passed as URL and file name; other names are
            // passed whole.
            if (name.StartsWith("http"))
            {
                //フルパス
                string filename = Path.GetFileName(name);
                string url = name.Replace(filename, string.Empty);
                webimg = rm.LoadWebImage(url, filename);
            }
            else
            {
                //ファイル名のみまたはmd5済み
                webimg = rm.LoadWebImage(name);
            }
            
            // Yields one frame at a time until loading ends.
            while (webimg.IsLoading)
            {
                yield return null;
            }
            
            // On failure the sprite is left unchanged.
            if (webimg.Success)
            {
                sprite.sprite2D = webimg.sprite;
                sprite.MakePixelPerfect();
                if (fadeUsed)
                {
                    cGameManager.GetInstance().UIWidgetFadeInManager.AddSprite(sprite);
                }
            }
            
            // Release runs on success and failure alike once loading has ended.
            webimg.Release();
        }
    }
}
