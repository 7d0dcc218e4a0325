/*
 * Keeps a battle marker on screen above a field enemy's head. Set chooses the enemy and whether an
 * encounter is active, picks the Full or Battle sprite and fetches the Action3D camera. Update
 * then projects the enemy's head every frame into panel coordinates. It turns the object on or off
 * depending on whether the enemy is displayed and in front of the camera.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field{
public class cPrefabControllerFieldUIMultiBattle : aPrefabController{
    
    private aMbFieldActorEnemy m_Enemy;
    private Camera    m_Camera;

    private UISprite  m_Battle;
    private UISprite  m_Full;

    private cMbUIControlIndexer m_indexer;

    /// <summary>
    /// True after Set is given a non-null enemy and battleEncount; Update only activates the marker
    /// while this is set.
    /// </summary>
    private bool m_battleEncount;
    
    private bool m_isFull;

    public cPrefabControllerFieldUIMultiBattle( aSceneController parentScene ) : base( parentScene ){
    }

    //
    // 生成.
    //
    override public void Awake(){
        // UIを表示しないように.
        CSTransform.SetSafeActive(this.Object, false);
        // The object starts inactive, and Update turns it on only after an encounter is set and
        // the head is on screen.
        this.m_indexer = CSTransform.GetSafeComponent<cMbUIControlIndexer>( this.Object );
        this.m_Battle = m_indexer.getComponent<UISprite>("Battle" );
        this.m_Full   = m_indexer.getComponent<UISprite>( "Full" );

        // 初期状態はOFF.
        this.ShowInit();
    }
        
    //
    // 初期化処理.
    //
    override public void Start(){
        this.InitializeEnd();
    }
    
    //
    // 更新.
    //
    override public void Update(){
        if( this.IsInitialize == false ){
            return;
        }
        if( this.IsPlaying ){
            return;
        }
        
        if( this.m_Enemy != null ){
            // エネミーがスクリーンに写っているかどうか.
            if( this.m_Enemy.isDisplay() && this.m_Camera != null ){
                // 上に強制.
                var enemyHead = this.m_Enemy.Head;
                // A z above 0 means the head is in front of the camera; otherwise the marker is
                // turned off.
                Vector3 pos = this.m_Camera.WorldToScreenPoint( enemyHead.transform.position );
                
                if( pos.z > 0.0f ){
                    // Maps screen pixels to a 1136 x 640 space centred on the origin. For example,
                    // an x at three quarters of the screen width gives 1136 * 0.25 = 284.
                    pos.x =  1136f * ( pos.x / Screen.width  - 0.5f );
                    pos.y =  640f * ( pos.y / Screen.height - 0.5f );
                    pos.z = 0;
                    this.Object.transform.localPosition = pos;
                    if(!this.Object.activeSelf && this.m_battleEncount){
                        CSTransform.SetSafeActive(this.Object, true);
                    }
                }else{
                    if( this.Object.activeSelf ){
                        CSTransform.SetSafeActive(this.Object, false);
                    }
                }
            }else{
                if( this.Object.activeSelf ){
                    CSTransform.SetSafeActive(this.Object, false);
                }
            }
        }
    }

    //
    // メインのカメラを登録.
    //
    public void SetCamera( Camera cam ){
        this.m_Camera = cam;
    }
    

    //
    // UIが付加されているoEnemyの参照を取得.
    //
    public aMbFieldActorEnemy enemy{ get{ return this.m_Enemy; } }

    // UI制御を開始.
    public void Set( aMbFieldActorEnemy enemy, bool battleEncount, bool full ){
        // Calls with unchanged values return here, so repeated calls do no extra work.
        if ( this.m_battleEncount == battleEncount && this.m_Enemy == enemy && this.m_isFull == full)
            return;


        this.m_Enemy = enemy;
        this.m_isFull = full;

        // Clearing the enemy or the encounter hides the marker, and with m_Enemy null, Update
        // stops moving it.
        if( this.m_Enemy == null || !battleEncount){
            this.Hide(0);
            this.m_battleEncount = false;
        }else{
            // The camera is looked up again each time the state changes to an active encounter.
            var cam = cUtility.GetRootCamera(eLayer.Action3D, true);
            // カメラを登録.
            this.SetCamera(cam);

            CSTransform.SetSafeActive(m_Full.gameObject, m_isFull);
            CSTransform.SetSafeActive(m_Battle.gameObject, !m_isFull);
            
            this.Show( 0.0f );
            this.m_battleEncount = true;
        }
    }

    public override void Hide( float delay = 0.0f )
    {
        base.Hide(delay);    
    }
}
}
