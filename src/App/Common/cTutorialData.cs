/*
 * Holds one tutorial entry, either a first-time or a part tutorial as chosen by the constructor
 * flag. Its text, voice and image resource names are built from its ID. load reads open and
 * message flags, eight page types and a voice number. Page text comes from Text.Get keys, and
 * images are loaded as atlases by the loadAtlas coroutine and freed by releaseAtlas.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// 互換性の為、部分は先のINDEXから取得し、数は1加算とすること。
	/// </summary>
	public class cTutorialData {

		/// <summary>
		/// Prefixes pad the ID to three digits. For example, part tutorial 7 gives "tp_007_", so
		/// the text key for page index 1 is "Tutorial_tp_007_2".
		/// </summary>
		private const string FirstLabel			= "tf_{0:000}_";
		private const string PartLabel			= "tp_{0:000}_";
		private const int DocumentMax			= 8;

		private bool	 m_FirstFlag;
		private int		 m_ID;
		private bool	 m_Open;
		private bool	 m_Message;
		private eTutorialItem[] m_Document;
		private ushort	 m_Voice;
		private cUIAtlas[] m_Atlas;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="flag">true:初回 false:部分</param>
		public cTutorialData(bool flag) {
			m_FirstFlag = flag;
			m_Document = new eTutorialItem[DocumentMax];
			m_Atlas = new cUIAtlas[DocumentMax];
		}

		/// <summary>
		/// ロード
		/// </summary>
		/// <param name="id">チュートリアルID</param>
		/// <param name="reader">バイナリーリーダー</param>
		public void load(int id, cBinaryReader reader) {
			m_ID = id;
			// Only a byte equal to 1 counts as true.
			m_Open = reader.getByte() == 1;
			m_Message = reader.getByte() == 1;
			for(int i = 0; i < DocumentMax; ++i) {
				m_Document[i] = (eTutorialItem)reader.getByte() ;
			}
			m_Voice = reader.getUShort();
		}
		public eFirstTutorial FirstTutorialID{
			get{
				// Only the ID matching the flag is nonzero; the other property returns 0.
				return (eFirstTutorial)(!m_FirstFlag ? 0 : m_ID );
			}
		}
		public ePartTutorial PartTutorialID{
			get{
				return (ePartTutorial)(!m_FirstFlag ? m_ID : 0);
			}
		}
		public bool IsOpen {
			get {
				return m_Open;
			}
		}
		private string Label {
			get {
				return string.Format(m_FirstFlag ? FirstLabel : PartLabel, m_ID);
			}
		}
		public string getTitle() {
			string label = "Tutorial_" + Label + "Title";
			return Text.Get(label);
		}
		public string getMessage() {
			if(m_Message) {
				string label = "Tutorial_" + Label + "Msg";
				return Text.Get(label);
			}
			return null;
		}
		public string getVoice() {
			if(m_Voice == 0) {
				return null;
			}
			// Voice 0 means there is none. Otherwise the number is padded to four digits, so 12
			// becomes "0012".
			return string.Format("npc_komainu_tutorial_{0:0000}", m_Voice);
		}
		public bool getPage(int page) {
			if(page < 0 || page >= DocumentMax) {
				return false;
			}
			// A page exists only if its index is in range and its type is not None.
			if(m_Document[page] == eTutorialItem.None) {
				return false;
			}
			return true;
		}
		public string getText(int page) {
			if(page < 0 || page >= DocumentMax) {
				return null;
			}
			if(m_Document[page] == eTutorialItem.Text || 
				m_Document[page] == eTutorialItem.Both) {
				// Pages are stored from index 0, but resource keys start at 1.
				string label = "Tutorial_" + Label + (page + 1);
				return Text.Get(label);
			}
			return null;
		}
		public UIAtlas getAtlas(int page) {
			if(page < 0 || page >= DocumentMax) {
				return null;
			}
			return m_Atlas[page] != null ? m_Atlas[page].UIAtlas : null;
		}
		public IEnumerator loadAtlas() {
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;
			for(int i = 0; i < DocumentMax; ++i) {
				// Pages already loaded are skipped, so a later call loads only the missing ones.
				// Each load waits one frame at a time until it finishes.
				if(m_Atlas[i] != null) {
					continue;
				}
				if(m_Document[i] == eTutorialItem.Image || 
					m_Document[i] == eTutorialItem.Both) {
					string label = Label + (i + 1);
					cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/TutorialImage/" + label + "/" + label, false);
					while(sync.IsLoading) {
						yield return null;
					}
					// The atlas is kept, then the loader is released.
					m_Atlas[i] = sync.UIAtlas;
					sync.Release();
				}
			}
		}
		public void releaseAtlas() {
			for(int i = 0; i < DocumentMax; ++i) {
				if(m_Atlas[i] != null) {
					m_Atlas[i].Release();
					// Clearing the entry lets loadAtlas load this page again.
					m_Atlas[i] = null;
				}
			}
		}
	}
}
