/*
 * Shows a titled, scrollable text dialog with one close button. Short text goes into a single base
 * label through SetText. Longer text is split with divideString or passed as an array to
 * SetTextArray, which clones the base label once per piece, stacks the clones inside the grid
 * container and hides the base label. Update deactivates clones outside a fixed vertical world
 * band, and it closes the dialog on button or back input after clearing any link callback. Cloned
 * labels are owned here and are destroyed on every new text, on Clear and on destroy.
 */
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Generic
{
    /// <summary>
    /// コモンダイアログプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericTextDialog : aPrefabController
    {
        /// <summary>
        /// タイトル用ラベル.
        /// </summary>
        UILabel m_Title;
        /// <summary>
        /// 基本テキスト用ラベル.
        /// </summary>
        UILabel m_BaseLabel;
        /// <summary>
        /// 文章用ラベルのコンテナ.
        /// </summary>
        UnityEngine.GameObject m_TextContainer;
        /// <summary>
        /// テキスト複製用リスト.
        /// </summary>
        ArrayList m_CloneLabel = new ArrayList();
        /// <summary>
        /// ボタン.
        /// </summary>
        cMbUIControlButton m_Button;
        /// <summary>
        /// スクロールバー.
        /// </summary>
        UIScrollBar m_ScrollBar;
        /// <summary>
        /// スクロールビュー.
        /// </summary>
        UIScrollView m_ScrollView;
        /// <summary>
        /// リンク処理.
        /// </summary>
        cMbOnClickListener m_OnClickListener;
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cPrefabControllerGenericTextDialog( aSceneController parentScene ) : base( parentScene )
        {
        }

        public override void OnDestroy()
        {
            // Clone labels are separate objects parented to the grid, so they are destroyed
            // explicitly here.
            ClearCloneLabel();
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            // Every entry looked up here must exist with its component, because each lookup is
            // chained without null checks.
            m_Button = indexer.getGameObject("AgreeButton").GetComponent<cMbUIControlButton>();
            m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
            m_BaseLabel = indexer.getGameObject("Text").GetComponent<UILabel>();
            m_ScrollBar = indexer.getGameObject("ScrollBar").GetComponent<UIScrollBar>();
            m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            m_TextContainer = indexer.getGameObject( "Grid" );
            m_OnClickListener = indexer.getGameObject( "DragScrollView" ).GetComponent<cMbOnClickListener>();
            // 初期化表示.
            this.ShowInit();
        }
        /// <summary>
        /// Awake後の初期化直後のコールバック.
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            this.InitializeEnd();
        }
        /// <summary>
        /// 開始処理.
        /// </summary>
        /// <param name="delay"></param>
        public override void Show( float delay = 0.0f )
        {
            base.Show( delay );
            // Each showing resets the scroll view and sets the scrollbar value to 0, so a reopened
            // dialog does not keep the last scroll offset.
            m_ScrollView.ResetPosition();
            m_ScrollView.InitScrollBounds( false, true );
            m_ScrollBar.value = 0.0f;
        }
        /// <summary>
        /// 更新処理.
        /// </summary>
        public override void Update()
        {
            // 初期化が終わっていない場合は何もしない.
            if ( !this.IsInitialize ) {
                return;
            }
            // ラベルが立っていたら.
            if ( m_CloneLabel.Count > 0 ) {
                // Runs before the IsPlaying check, so off-screen culling also happens while the
                // dialog is animating.
                this.UpdateLabels();
            }
            
            // 再生中か.
            if ( this.IsPlaying ) {
                return;
            }
            
            // 入力.
            if ( m_Button.State == eBtnState.Release
              || this.BackButton ) {
                // The link callback is cleared before closing, so a later showing does not keep
                // the old link handler.
                this.SetLinkCallback(null);
                this.Hide( 0.0f );
            }
        }
        /// <summary>
        /// 文章を設定する.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="text"></param>
        public void SetText( string title, string text )
        {
            // Removes clones from an earlier SetTextArray and reactivates the base label that call
            // had hidden.
            ClearCloneLabel();
            m_Title.text = title;
            m_BaseLabel.text = text;
            CSTransform.SetSafeActive(m_BaseLabel.gameObject, true);
        }
        /// <summary>
        /// 改行および文字数で自動で折り返しを行う.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="text"></param>
        public void SetText_AutoDivide( string title, string text )
        {
            // Starts a new chunk after every 10 newline-ended lines, or earlier once a chunk has
            // reached 300 characters at a line break.
            string[] divided = divideString(title, text, 10, 300);
            SetTextArray(title, divided);
        }
        /// <summary>
        /// クリアする.
        /// </summary>
        public void Clear()
        {
            // Does not reactivate the base label; SetText does that.
            m_BaseLabel.text = string.Empty;
            m_Title.text = string.Empty;
            ClearCloneLabel();
        }
        /// <summary>
        /// 文章を配列単体ずつ設定して表示させる.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="string_array"></param>
        public void SetTextArray( string title, string[] string_array )
        {
            m_Title.text = title;
            
            // Destroys the old clones first, so only this call's labels remain.
            CreateCloneLabel( string_array.Length );
            
            // Each clone takes the base label's X and starts at Y 0 inside the container, and each
            // next clone sits lower by the height of the one before. Example: heights of 120 and
            // 80 put three clones at 0, -120 and -200.
            float x = m_BaseLabel.cachedTransform.localPosition.x;
            float y = 0.0f;
            for ( int i = 0; i < string_array.Length; i++ ) {
                UILabel label = (UILabel)m_CloneLabel[i];
                CSTransform.SetParent( label.gameObject, m_TextContainer, true );
                label.text = string_array[i];
                label.transform.localPosition = new UnityEngine.Vector3(x, y, 0.0f);
                // Scale is reset to one after reparenting.
                label.transform.localScale = UnityEngine.Vector3.one;
                CSTransform.SetSafeActive(label.gameObject, true);
                y -= label.height;
            }
            // The base label only served as the template, and it stays hidden while the clones are
            // shown.
            CSTransform.SetSafeActive(m_BaseLabel.gameObject, false);
        }
        /// <summary>
        /// 複製したラベルをクリアする.
        /// </summary>
        private void ClearCloneLabel()
        {
            for ( int i = 0; i < m_CloneLabel.Count; i++ ) {
                UILabel label = (UILabel)m_CloneLabel[i];
                // Destroys each clone's GameObject. The list is emptied afterwards, so no
                // destroyed label is referenced again.
                UnityEngine.Object.Destroy(label.gameObject);
            }
            m_CloneLabel.Clear();
        }
        /// <summary>
        /// 複製したラベルを作る.
        /// </summary>
        /// <param name="num"></param>
        private void CreateCloneLabel( int num )
        {
            ClearCloneLabel();
            for ( int i = 0; i < num; i++ ) {
                // Each clone copies the base label's current settings, including its text, which
                // SetTextArray then overwrites.
                UILabel label = UnityEngine.Object.Instantiate<UILabel>(m_BaseLabel);
                m_CloneLabel.Add(label);
            }
        }
        /// <summary>
        /// 画面表示外のラベルを非表示にする.
        /// </summary>
        private void UpdateLabels()
        {
            // Compares a clone's world-space top and bottom with the band from -1.1 to 1.1, and
            // activates the clone only when the two overlap.
            for ( int i = 0; i < m_CloneLabel.Count-1; i++ ) {
                UILabel label = (UILabel)m_CloneLabel[i];
                float top, bottom;
                UnityEngine.Vector3 pos = label.cachedTransform.position;
                top = pos.y;
                // The bottom edge is the top minus the label height, scaled into world units by
                // the lossy Y scale.
                bottom = top - label.height * label.cachedTransform.lossyScale.y;
                CSTransform.SetSafeActive( label.cachedGameObject, -1.1f <= top && bottom <= 1.1f );
            }
        }
        
        /// <summary>
        /// 長い文章を指定した行数・文字数ごとに分割する.
        /// </summary>
        /// <returns>
        /// 分割済みの文章.
        /// </returns>
        /// <param name='title'>
        /// タイトル（サンプルでは使ってない）
        /// </param>
        /// <param name='text'>
        /// 見出し.
        /// </param>
        /// <param name='limitLine'>
        /// 何行につき分割するか.
        /// イチ行は「改行」までの区間であり、一行の長さ指定とは異なるので注意
        /// </param>
        /// <param name='limitLength'>
        /// 何文字につき分割するか.
        /// </param>
        /// <description>
        /// コードは正しく動いているつもりだが、外部から入れた情報だと
        /// おそらくbase.ClipMarginの設定関連で、クリッピングがされてしまう.
        /// ( リンクのTrueTypeフォントはこの手のフォント情報を持たないので？ )
        /// 不要で邪魔な場合は範囲広めに遠慮なく削除してしまってよいものと思う.
        /// </description>
        private static string[] divideString(string title, string text, int limitLine = 10, int limitLength = 300)
        {
            // Builds chunks by walking newline positions. From the chunk start i it moves forward
            // over up to limitLine newlines, stops early once the chunk is at least limitLength
            // characters long, and cuts the chunk before the last newline it found. Lines are
            // never broken in the middle, so a single line longer than limitLength stays one
            // chunk. The title argument is not used.
            ArrayList list = new ArrayList();

            int i = 0;
            int count = text.Length;
            // Zero or negative limits are replaced by the text length, which removes that limit.
            if(limitLine  <= 0){ limitLine  = count; }
            if(limitLength <= 0){ limitLength = count; }
            
            int loop = 0;
            // The loop counter caps the outer loop below 200000 passes.
            while(i < count && ++loop < 200000)
            {
                int e = i;
                for(int line = 0; line < limitLine; ++line)
                {
                    // The search starts one past e, so on a chunk's first line a newline at the
                    // chunk start itself is not counted.
                    int k = text.IndexOf('\n', e+1);
                    // No more newlines: the chunk runs to the end of the text.
                    if(k < 0){ e = count; break; }
                    e = k;
                    if((e-i) >= limitLength){ break; }
                }
                if(i < count && i <= e)
                {
                    // The newline at e is left out and the next chunk starts after it. Example:
                    // "a\nb\nc" with limitLine 2 gives "a\nb" and then "c".
                    string str = text.Substring(i, e - i);
                    list.Add(str);
                    i = e + 1;
                }
            }
            
            string[] ret = (string[])list.ToArray(typeof(string));
            return ret;
        }

        public void SetLinkCallback( Samurai.UI.cMbOnClickListener.Callback func )
        {
            // Update passes null here when the dialog closes.
            m_OnClickListener.SetCallback( func );
        }
    }
}
