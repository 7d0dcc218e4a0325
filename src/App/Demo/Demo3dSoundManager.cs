/*
 * Keeps one shared instance that tracks sound sources started by the 3D demo and passes BGM
 * changes on to cSoundManager unless the demo is being skipped. Callers register sources with
 * addSound, call UpdateSound repeatedly to drop handles whose playback has ended, and call
 * StopSound to stop and forget all remaining ones. Each handle sets its source's AutoDestroy to
 * false while it is tracked, and sets it back to true when the handle stops the source or finds
 * that it has ended.
 */
using System;
using System.Collections;
using UnityEngine;

using Samurai.Sound;

/// <summary>
/// 3DデモのSE/BGM制御用クラス
/// </summary>
namespace Samurai.App.Demo
{
    public class Demo3dSoundManager
    {
        // 再生中SE情報リスト
        private ArrayList m_SoundHandleList;

        /// <summary>
        /// シングルトン実装
        /// </summary>
        private static Demo3dSoundManager g_instance = null;
        public Demo3dSoundManager()
        {
            // A second construction logs an exception instead of throwing and returns early, so
            // g_instance keeps pointing at the first object.
            if (g_instance != null)
            {
                Debug.LogException(new Exception("cSoundManager が二重生成されました"));
                return;
            }
            g_instance = this;

            m_SoundHandleList = new ArrayList();
            isDemo3dSkip = false;
        }
        public static Demo3dSoundManager GetInstance()
        {
            return g_instance;
        }

        /// <summary>
        /// Clearing the static reference lets a new instance be constructed without hitting the
        /// duplicate-creation log.
        /// </summary>
        public static void DeleteInstance()
        {
            g_instance = null;
        }

        public void addSound(cMbCriAtomSource src, String que, String sename)
        {
            m_SoundHandleList.Add(new cSoundHandle(src, que, sename));
        }

        public void StopSound()
        {
            foreach (cSoundHandle handle in m_SoundHandleList)
            {
                handle.Stop();
            }
            m_SoundHandleList.Clear();
        }

        /// <summary>
        /// Update
        /// </summary>
        public void UpdateSound()
        {
            // Walks backwards so that RemoveAt does not shift indices still to be visited;
            // removing index 2 of 4 leaves indices 0 and 1 where they were.
            for (int i = m_SoundHandleList.Count - 1; i >= 0; i--)
            {
                cSoundHandle handle = (cSoundHandle)m_SoundHandleList[i];
                if (!handle.Update())
                {
                    m_SoundHandleList.RemoveAt(i);
                }
            }
        }

        public Boolean isDemo3dSkip;

        /// <summary>
        /// BGMの切り替え
        /// </summary>
        public void PlayBGM(String cueSheet, String cueName)
        {
            // While isDemo3dSkip is set, BGM requests are ignored, not stored for later.
            if (! isDemo3dSkip)
            {
                cSoundManager.GetInstance().PlayBGM(cueSheet, cueName, false, "", "");
            }
        }

        /// <summary>
        /// SE情報クラス
        /// </summary>
        public class cSoundHandle
        {
            public cMbCriAtomSource Source;
            public String QueSheet;
            public String Label;
            public cSoundHandle(cMbCriAtomSource src, String que, String label)
            {
                if (src != null)
                {
                    src.AutoDestroy = false;
                }
                this.Source = src;
                this.QueSheet = que;
                this.Label = label;
            }

            public void Stop()
            {
                if (this.Source != null)
                {
                    this.Source.AutoDestroy = true;
                    this.Source.StopImmediate();
                    this.Source = null;
                }
            }

            /// <summary>
            /// Returns false only when it still holds a source that reports IsPlayEnd, and releases
            /// that source first; a handle with no source reports true.
            /// </summary>
            public bool Update()
            {
                if (this.Source != null)
                {
                    if (this.Source.IsPlayEnd)
                    {
                        this.Source.AutoDestroy = true;
                        this.Source = null;
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
