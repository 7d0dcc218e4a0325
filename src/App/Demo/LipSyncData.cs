/*
 * Stores lip-sync assets, made of mouth textures with their switch times and a rotation curve, and
 * plays them back by swapping a material's _MainTex and setting a bone's local Z angle.
 * LipSyncDataPlayer needs Start with a clock time before Update is called with later times from
 * the same clock. Update only moves the texture index forward and clears isPlay once the last
 * texture is reached. position, a fraction of the total span, can only be set while stopped and
 * sets where Start begins; skip jumps to the last texture and the curve's last key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Samurai.App;
using Samurai.Sound;

namespace Samurai.App.Demo
{
    public class LipSyncData : ScriptableObject
    {
        public String dataname;
        public UnityEngine.Texture[] textures;
        public Single[] textureTime;
        public UnityEngine.AnimationCurve rotationCurve;
    }

    public class LipSyncDataInScene : ScriptableObject
    {
        public List<LipSyncData> lipSyncDataList = new List< LipSyncData >();
    }

    public class LipSyncDataPlayer
    {
        private LipSyncData lipSyncData;
        private Single starttime;
        private Transform mouseBone;
        private Material mouseMaterial;
        private int textureIndex;
        private Vector3 mouseRotation;
        private Boolean m_isPlay;
        private Single m_position;
        private Single length;
        private Single m_startTexturetime;
        private Single[] textureTime;
        private Texture[] textures;
        private AnimationCurve rotationCurve;

        public LipSyncDataPlayer(LipSyncData data, Transform transform, Material material)
        {
            lipSyncData = data;
            mouseBone = transform;
            mouseMaterial = material;

        }

        public bool isPlay
        {
            get { return m_isPlay; }
        }

        /// <summary>
        /// 0..1
        /// </summary>
        public float position
        {
            get { return m_position; }
            set { 
                if( ! m_isPlay){
                    m_position = value;
                }else{
                    Debug.Log("再生中はpositionを変更できません");
                }
            }
        }

        public float startTexturetime
        {
            get { return m_startTexturetime; }
        }
        public void Start(Single time)
        {
            starttime = time;
            if (mouseBone != null)
            {
                mouseRotation = mouseBone.localEulerAngles;
                Debug.Log("Start : " + mouseRotation);
            }
            m_isPlay = true;

            this.textureTime = lipSyncData.textureTime;
            this.textures = lipSyncData.textures;
            this.rotationCurve = lipSyncData.rotationCurve;
            // The span runs from the first to the last switch time; times {0, 0.5, 2} give 2, so a
            // position of 0.25 starts playback 0.5 into the data.
            length = textureTime[textureTime.Length - 1] - textureTime[0];
            m_startTexturetime = length * m_position;

            textureIndex = getTextureIndex(time);
            mouseMaterial.SetTexture("_MainTex", textures[textureIndex]);

            if (mouseBone != null)
            {
                mouseRotation.z = rotationCurve.Evaluate(m_startTexturetime);
                mouseBone.localEulerAngles = mouseRotation;
            }
        }
        public void Update(Single time)
        {
            // With length 2, a start offset of 0.5 and 1 second elapsed, position becomes (1 +
            // 0.5) / 2 = 0.75.
            m_position = (time - starttime + m_startTexturetime) / length;
            int idx = getTextureIndex(time);
            // Only a forward move writes the material, so the texture is set once per switch and
            // not every frame.
            if (idx > textureIndex)
            {
                textureIndex = idx;
                mouseMaterial.SetTexture("_MainTex", textures[textureIndex]);
            }
           

            // Playback ends as soon as the last texture is current, and Update still rotates the
            // bone if it is called afterwards.
            m_isPlay = textureIndex < textureTime.Length - 1;

            if (mouseBone != null)
            {
                float Xtime = time - starttime + m_startTexturetime;
                
                mouseRotation.z = rotationCurve.Evaluate(Xtime);

                mouseBone.localEulerAngles = mouseRotation;
            }
        }
        public void skip()
        {
            textureIndex = textureTime.Length - 1;
            mouseMaterial.SetTexture("_MainTex", textures[textureIndex]);

            if (mouseBone != null)
            {
                // 最後の値を取得して回転させる
                mouseRotation.z = rotationCurve[rotationCurve.length - 1].value;
                mouseBone.localEulerAngles = mouseRotation;
            }
            m_isPlay = false;

        }


        /// <summary>
        /// Scans forward from the current index, so the result never goes back. With times {0, 0.5,
        /// 2}, 1 second of data time and index 0, it passes 0 and 0.5, stops at 2 because 1 &lt; 2,
        /// and returns 1.
        /// </summary>
        private int getTextureIndex(float time)
        {
            int idx = textureIndex;
            if (idx < (textureTime.Length - 1))
            {

                for (int i = idx; i < textureTime.Length; i++)
                {
                    if (time - starttime + m_startTexturetime >= textureTime[i])
                    {
                        idx = i;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return idx;
        }
    }
}
