/*
 * Finds the dialog's title label, body label, three part containers and window widget by name
 * through a cMbUIControlIndexer on the prefab object during Awake. SetText then fills the two
 * labels and resizes the window to fit the body, so it needs Awake to have found the Title, Text
 * and Window entries. Subclasses use the protected fields directly.
 */
using UnityEngine;
using System;
using Samurai.UI;

namespace Samurai
{
	namespace App
	{
		namespace Generic
		{
		    /// <summary>
		    /// 共用UIによるダイアログ表示の基底
		    /// </summary>
		    public abstract class aPrefabControllerGenericDialog : aPrefabController
		    {
		        #region Member
		        /// <summary>
		        /// タイトルウィジェット
		        /// </summary>
		        protected UILabel m_Title;
		        /// <summary>
		        /// テキストウィジェット
		        /// </summary>
		        protected UILabel m_Text;
		        /// <summary>
		        /// ボタン用オブジェクト
		        /// </summary>
		        protected GameObject m_Top;
				protected GameObject m_Middle;
				protected GameObject m_Bottom;

				protected UIWidget m_Window;

		        #endregion
		        
		        #region Public
		        /// <summary>
		        /// Set in Awake from the prefab object; when the object has no indexer, every
		        /// widget field below stays null.
		        /// </summary>
		        protected cMbUIControlIndexer m_Indexer;	// 念のためキャッシュ

		        /// <summary>
				/// コンストラクタ.
				/// </summary>
				/// <param name="parentScene">親 "scene" のインスタンス.</param>
				public aPrefabControllerGenericDialog(aSceneController parentScene) : base(parentScene)
				{
				}
		        
		    
		        /// <summary>
		        /// 初期化 .
		        /// </summary>
		        public override void Awake()
		        {
		            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
		            if (m_Indexer != null)
		            {
		                GameObject go;

		                // タイトルウィジェットを取得
		                go = m_Indexer.getGameObject("Title");
		                // A missing "Title" entry leaves m_Title null instead of failing here.
		                if (go != null)
		                {
		                    m_Title = go.GetComponent<UILabel>();
		                }
		
		                // テキストウィジェットを取得
		                go = m_Indexer.getGameObject("Text");
		                if (go != null)
		                {
		                    m_Text = go.GetComponent<UILabel>();
		                }
		                
		                // ボタンオブジェクトを取得
						m_Top    = m_Indexer.getGameObject("TopParts");
		                m_Middle = m_Indexer.getGameObject("MiddleParts");
		                m_Bottom = m_Indexer.getGameObject("BottomParts");
	
						m_Window = m_Indexer.getComponent<UIWidget>("Window");
		            }
		        }
		
		
		        /// <summary>
		        /// 表示文字列を設定する
		        /// </summary>
		        /// <param name="title">タイトル</param>
		        /// <param name="text">本文</param>
		        public void SetText(string title, string text)
		        {
		        	m_Title.text = title;
		        	m_Text.text = text;
		        	// SetHeight reads m_Text.height, so it runs after the new body text has been
		        	// assigned.
		        	SetHeight();
		        }

		        /// <summary>
		        /// Maps the body height onto a window height between 400 and 600. A body up to 146
		        /// gives 400, one above 346 gives 600, and in between the window grows one for one,
		        /// e.g. 200 gives 200 - 146 + 400 = 454. The middle formula meets both ends (146
		        /// gives 400, 346 gives 600), so the size has no jumps.
		        /// </summary>
		        private void SetHeight()
		        {
		        	// テキストの高さを元に Window の大きさを決定する
			        int height = m_Text.height;

			        if(height <= 146)
			        {
						m_Window.height = 400;
			        }
			        else if(height > 346)
			        {
			        	m_Window.height = 600;
			        }
			        else
			        {
			        	m_Window.height = height - 146 + 400;
					}
			    }
		        
		        #endregion
		    }
	    }
    }
}
