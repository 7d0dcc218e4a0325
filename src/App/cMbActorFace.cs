/*
 * Drives a character's face textures. A named expression set is chosen by label, its eye texture
 * alternates between open and blink at random intervals, and a mouth bone and material are
 * animated from lip-sync data. Awake caches the face and mouth materials from their renderers by
 * index and then applies the default label; changeFace needs the face material, so faces cannot
 * switch until Awake has found it. Each Update advances the blink timer first, then creates,
 * advances or drops a LipSyncDataPlayer when lip-sync data and a mouth bone are present. The blink
 * wait, progress and closed flag are shared by changeFace, calcBlinkWait and UpdateFace.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.App.Demo;

namespace Samurai.App
{
    /// <summary>
    /// 顔の管理
    /// </summary>
	[AddComponentMenu("Samurai/Actor/Face")]
    public class cMbActorFace : aMb
    {
        #region Serialize
        /// <summary>
        /// One expression entry, matched by m_Label: textures for eyes open, eyes closed and mouth,
        /// plus blink timing in seconds.
        /// </summary>
        [System.Serializable]
        public class cFace
        {
            public string m_Label = string.Empty;

            public Texture m_TexStandby;
            public Texture m_TexBlink;
            public Texture m_TexMouth;

            /// <summary>
            /// Open-eye time is drawn uniformly from StandbyWaitTime ± StandbyWaitWidth, which is 1
            /// to 9 seconds with these defaults.
            /// </summary>
            public float m_StandbyWaitTime = 5.0f;
            public float m_StandbyWaitWidth = 4.0f;

            /// <summary>
            /// Closed-eye time is BlinkWaitTime ± BlinkWaitWidth, which is 0.05 to 0.35 seconds
            /// with the defaults.
            /// </summary>
            public float m_BlinkWaitTime = 0.2f;
            public float m_BlinkWaitWidth = 0.15f;
        }

        [SerializeField]
        private List<cFace> m_FaceList = new List<cFace>();
        public List<cFace> FaceList
        {
            get { return m_FaceList; }
        }

		[SerializeField]
		private Renderer m_FaceRenderer;
		public Renderer FaceRenderer
		{
			set { m_FaceRenderer = value; }
			get { return m_FaceRenderer; }
		}

		[SerializeField]
		private int m_FaceMaterialNo;
		public int FaceMaterialNo
		{
			set { m_FaceMaterialNo = value; }
			get { return m_FaceMaterialNo; }
		}
		
        [SerializeField]
        private string m_FaceDefaultLabel;
        public string FaceDefaultLabel
        {
            set { m_FaceDefaultLabel = value; }
            get { return m_FaceDefaultLabel; }
        }

        /// <summary>
        /// Empty until changeFace has found a matching entry.
        /// </summary>
        public string FaceCurrentLabel
        {
            get
            {
                return (m_FaceCurrent == null) ? string.Empty : m_FaceCurrent.m_Label;
            }
        }

        /// <summary>
        /// Null until the first successful changeFace; UpdateFace does nothing while it is null.
        /// </summary>
        cFace m_FaceCurrent;

        Material m_FaceMaterial;
        /// <summary>
        /// m_BlinkWait is the length of the current phase, m_BlinkProgress the seconds spent in it,
        /// and m_isBlinkClose whether the blink texture is showing.
        /// </summary>
        float m_BlinkWait = 0;
        float m_BlinkProgress = 0;
        bool m_isBlinkClose = false;
        #endregion

        #region Serialize(LipSync)
        [SerializeField]
	    private string m_LipSyncPath;
	    public string LipSyncPath
	    {
		    set { m_LipSyncPath = value; }
		    get { return m_LipSyncPath; }
	    }

        [SerializeField]
	    private string m_LipSyncFieldPath;
	    public string LipSyncFieldPath
	    {
		    set { m_LipSyncFieldPath = value; }
		    get { return m_LipSyncFieldPath; }
	    }

        [SerializeField]
	    private string m_LipSyncHomePath;
	    public string LipSyncHomePath
	    {
		    set { m_LipSyncHomePath = value; }
		    get { return m_LipSyncHomePath; }
	    }

	    [SerializeField]
	    private Transform m_LipSyncMouthBone;
	    public Transform LipSyncMouthBone
	    {
		    set { m_LipSyncMouthBone = value; }
		    get { return m_LipSyncMouthBone; }
	    }

	    [SerializeField]
	    private Renderer m_LipSyncRenderer;
	    public Renderer LipSyncRenderer
	    {
		    set { m_LipSyncRenderer = value; }
		    get { return m_LipSyncRenderer; }
	    }

        [SerializeField]
        private int m_LipSyncMouthMaterialNo;
        public int LipSyncMouthMaterialNo
        {
            set { m_LipSyncMouthMaterialNo = value; }
            get { return m_LipSyncMouthMaterialNo; }
        }

        private LipSyncDataInScene m_LipSync;
        private LipSyncDataPlayer m_LipSyncDataPlayer;
        Material m_LipSyncMaterial;
        #endregion

        #region Lifecycle
        public override void Awake()
        {
            // If the renderer is missing or the index is out of range, m_FaceMaterial stays null
            // and every later changeFace returns at once.
            if (m_FaceRenderer != null
                && m_FaceRenderer.materials.Length > m_FaceMaterialNo)
            {
                m_FaceMaterial = m_FaceRenderer.materials[m_FaceMaterialNo];
            }
            
            if (m_LipSyncRenderer != null
                && m_LipSyncRenderer.materials.Length > m_LipSyncMouthMaterialNo)
            {
                m_LipSyncMaterial = m_LipSyncRenderer.materials[m_LipSyncMouthMaterialNo];
            }
            // Needs m_FaceMaterial from above, so it has to come last.
            changeFaceDefault();
        }

        public void Update()
        {
            UpdateFace();

	        // Each guard ends Update quietly, so lip sync runs only once the data, the mouth bone
	        // and a material at LipSyncMouthMaterialNo all exist.
	        if( m_LipSyncRenderer == null ){ return; }
	        if( m_LipSync == null ){ return; }
            if (m_LipSyncMouthBone == null) { return; }
            if (m_LipSyncRenderer.materials.Length <= LipSyncMouthMaterialNo) { return; }
	
	        Transform lipSyncMouthBone = LipSyncMouthBone;
	        Material lipSyncMaterial = LipSyncRenderer.materials[LipSyncMouthMaterialNo];
	        if( lipSyncMaterial == null ){ return; }
	        // Only the first entry of lipSyncDataList is played. When playback ends the player is
	        // cleared and the next frame builds and starts a new one, so the clip repeats for as
	        // long as m_LipSync is set.
	        if( m_LipSyncDataPlayer == null ){
		        m_LipSyncDataPlayer = new LipSyncDataPlayer( m_LipSync.lipSyncDataList[0], lipSyncMouthBone, lipSyncMaterial );
		        m_LipSyncDataPlayer.Start( Time.time );
	        } else if( !m_LipSyncDataPlayer.isPlay ){
		        m_LipSyncDataPlayer = null;
	        } else {
		        m_LipSyncDataPlayer.Update( Time.time );
	        }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion

        #region 制御
        public void changeFaceDefault()
        {
            changeFace(m_FaceDefaultLabel);
        }

        public void changeFace(string label)
        {
            if (m_FaceMaterial == null) { return; }

            // すでに一致している場合は、切り替えを行わない
            if (m_FaceCurrent != null && m_FaceCurrent.m_Label == label) { return; }

            // Picks the first non-null entry whose label equals the argument; an unknown label
            // leaves the current face and blink state untouched.
            cFace newFace = null;
            foreach (cFace face in m_FaceList)
            {
                if (face == null) { continue; }

                if (face.m_Label == label)
                {
                    newFace = face;
                    break;
                }
            }
            if (newFace == null) { return; }

            // 目閉じは、強制停止を行う
            m_FaceCurrent = newFace;
            // Switching resets the blink cycle to eyes open with a fresh wait, so a blink that is
            // in progress is cut short.
            m_FaceMaterial.mainTexture = m_FaceCurrent.m_TexStandby;
            m_BlinkProgress = 0;
            m_isBlinkClose = false;
            calcBlinkWait();

            // A face without a mouth texture keeps whatever mouth texture the previous face set.
            if (m_LipSyncMaterial != null && m_FaceCurrent.m_TexMouth != null)
            {
                m_LipSyncMaterial.mainTexture = m_FaceCurrent.m_TexMouth;
            }
        }

        /// <summary>
        /// Chooses the next phase length from the current face: the open-eye range while open, the
        /// closed range while closed. Random.Range with floats returns a value between min and max
        /// inclusive.
        /// </summary>
        void calcBlinkWait()
        {
            float time = (!m_isBlinkClose) ? m_FaceCurrent.m_StandbyWaitTime : m_FaceCurrent.m_BlinkWaitTime;
            float width = (!m_isBlinkClose) ? m_FaceCurrent.m_StandbyWaitWidth : m_FaceCurrent.m_BlinkWaitWidth;
            float min = time - width;
            float max = time + width;

            m_BlinkWait = Random.Range(min, max);
        }

        void UpdateFace()
        {
            // Faces without a blink texture never blink, and the standby texture stays.
            if (m_FaceCurrent == null) { return; }
            if (m_FaceCurrent.m_TexBlink == null) { return; }

            m_BlinkProgress += Time.deltaTime;
            // When the phase is over, the texture flips from open to blink or back, the timer
            // restarts, and the next wait is drawn for the new state. Time beyond the wait is
            // dropped, not carried over.
            if (m_BlinkProgress >= m_BlinkWait)
            {
                m_FaceMaterial.mainTexture = (!m_isBlinkClose) ? m_FaceCurrent.m_TexBlink : m_FaceCurrent.m_TexStandby;
                m_BlinkProgress = 0;
                m_isBlinkClose = !m_isBlinkClose;

                calcBlinkWait();
            }
        }
        #endregion
    }
}
