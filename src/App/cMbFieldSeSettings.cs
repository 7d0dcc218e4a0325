/*
 * Plays a sound effect when a field object's Animator reaches a configured state. play arms a
 * one-shot request unless a camera object is set and lies farther away than m_SeLength. Update
 * then checks the current state of layer 0 on each frame. It plays the sound of the first list
 * entry whose hashed state matches, and clears the request.
 */
using System;
using UnityEngine;

/**
 * フィールドのアニメーションに紐づいたSE再生
 */
namespace Samurai.App
{
	[System.Serializable]
	[AddComponentMenu("Samurai/Field/SeSettings")]
	public class cMbFieldSeSettings : aMb
	{
		[Serializable]
		public class cSePlay
		{
			public string m_State;
			public string m_Se;
			private int m_Hash = 0;
			public cSePlay()
			{
			}
			public string State {
				get { return m_State;}
				set { m_State = value; }
			}
			public string Se {
				get { return m_Se; }
				set { m_Se = value; }
			}
			public void setHash(int hash) { m_Hash = hash; }
			public int getHash() { return m_Hash; }
		}

		public cSePlay[] m_SePlayList;
		/// <summary>
		/// Maximum distance from the camera object at which play still arms a sound; with no camera
		/// object set, distance is not checked.
		/// </summary>
		public float m_SeLength = 5;
		private bool m_PlayFlag = false;
		private Sound.cSoundManager m_SoundManager;
		private Animator m_Animator;
		private GameObject m_CameraObject;
		
		private cMbFieldSeSettings()
		{
		}
		
		public void play()
		{
			if (m_CameraObject != null) {
				float distance = Vector3.Distance(gameObject.transform.position,
						                          m_CameraObject.transform.position);
				if (distance > m_SeLength)
				{
					return;
				}
			}
			m_PlayFlag = true;
			return;
		}
		
		public void setCameraObject(GameObject obj)
		{
			m_CameraObject = obj;
			return;
		}
		
		public void Start()
		{
			m_Animator = gameObject.GetComponent<Animator>();

			m_SoundManager = cGameManager.GetInstance().SoundManager;

			foreach (cSePlay se in m_SePlayList)
			{
				if (se == null)
				{
					continue;
				}
				// Names are hashed once here and compared with fullPathHash, so each State must
				// hold the full state path, including the layer name.
				se.setHash(Animator.StringToHash(se.State));
			}
			return;
		}
		
		public void Update()
		{
			if (m_PlayFlag) {
				AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
				foreach (cSePlay se in m_SePlayList)
				{
					if (se == null)
					{
						continue;
					}
					// If no entry matches, the request stays armed and is checked again on later
					// frames until a matching state is reached.
					if (se.getHash() == stateInfo.fullPathHash)
					{
						m_SoundManager.PlaySE(se.Se,false,string.Empty,string.Empty);
						m_PlayFlag = false;
						break;
					}
				}
			}
			return;
		}
	
	}
}
