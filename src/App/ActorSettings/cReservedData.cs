/*
 * Serializable base that pairs a Unity-serialized value of any type with an integer key and a text
 * label. The key defaults to 0 and the label to empty. cTexture fixes the value type to Texture.
 */
using System;

using UnityEngine;

namespace Samurai.App.ActorSettings
{
	[Serializable]
	public abstract class aData<T>
	{
		[SerializeField] 	int m_index;	// 参照キー
		[SerializeField] 	T m_Data;	// データ
        [SerializeField]    string m_Label; // 名称

        public aData()
        {
            this.m_index = 0;
            this.m_Label = string.Empty;
        }

        public string Label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }

        public int Index
        {
			get { return m_index; }
			set { m_index = value; }
		}

		public T Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

	}
	
	[Serializable]
	public class cTexture : aData<Texture>
    {
        public cTexture()
        {

        }
    }
}
