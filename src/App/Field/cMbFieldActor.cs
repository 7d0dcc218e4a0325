/*
 * Drives a field character's Animator from boolean flags set by other code. It can also put an
 * "Offset" object between the actor and its Dummy001 bone to move the model. Start caches hashed
 * parameter and state names. Update pushes all five flags every frame, then clears a one-shot flag
 * once the Animator is in the matching state, so Back and the side steps act like triggers.
 * OnDestroy puts Dummy001 back under its old parent before destroying the offset. The position,
 * direction and agility members are plain storage for other code.
 */
using UnityEngine;

namespace Samurai.App.Field
{
    public class cMbFieldActor : aMbActorController
    {
        // メンバー変数
        GameObject   m_OffsetObject;
        GameObject   m_OffsetChildObject;
        GameObject   m_Shadow;
        
        aFieldController m_Controller;
        cAutoBoneManager m_AutoBoneManager;
        /// <summary>
        /// These hashes are set in Start and used by every Update and state check.
        /// </summary>
        int          m_ForwardID;
        int          m_BackID;
        int          m_BoringID;
        int          m_SideStepLID;
        int          m_SideStepRID;
        int          m_BackState;
        int          m_SideStepLState;
        int          m_SideStepRState;
        eMove        m_Move;
        int          m_X;				// 現在位置
        int          m_Y;
        int          m_PrevX;			// 由来位置
        int          m_PrevY;
        eDir         m_Dir;
        eDir         m_PrevDir;
        eDir         m_MoveDir;
        int          m_Agility;

        bool         m_ForwardValue;
        bool         m_BackValue;
        bool         m_BoringValue;
        bool         m_SideStepLValue;
        bool         m_SideStepRValue;

        public virtual aFieldController Controller{
            get{ return m_Controller; }
            set{ m_Controller = value; }
        }

        public bool ForwardValue
        {
            get{ return m_ForwardValue;}
            set{ m_ForwardValue = value;}
        }
        public bool BackValue
        {
            get{ return m_BackValue;}
            set{ m_BackValue = value;}
        }
        public bool BoringValue
        {
            get{ return m_BoringValue;}
            set{ m_BoringValue = value;}
        }
        public bool SideStepLValue
        {
            get{ return m_SideStepLValue;}
            set{ m_SideStepLValue = value;}
        }
        public bool SideStepRValue
        {
            get{ return m_SideStepRValue;}
            set{ m_SideStepRValue = value;}
        }

        public GameObject Shadow
        {
            get{ return m_Shadow; }
            set{ m_Shadow = value; }
        }

        public eMove Move
        {
            get{ return m_Move; }
            set{ m_Move = value; }
        }

        public int X
        {
            get{ return m_X; }
            set{ m_X = value; }
        }
        public int Y
        {
            get{ return m_Y; }
            set{ m_Y = value; }
        }
        public int PrevX
        {
            get{ return m_PrevX; }
            set{ m_PrevX = value; }
        }
        public int PrevY
        {
            get{ return m_PrevY; }
            set{ m_PrevY = value; }
        }
        public eDir Dir
        {
            get{ return m_Dir; }
            set{ m_Dir = value; }
        }
        public eDir PrevDir
        {
            get{ return m_PrevDir; }
            set{ m_PrevDir = value; }
        }
        public eDir MoveDir
        {
            get{ return m_MoveDir; }
            set{ m_MoveDir = value; }
        }
        public int Agility
        {
            get{ return m_Agility; }
            set{ m_Agility = value; }
        }

        public override void Start()
        {
            // ベースのスタートを呼び出し
            base.Start();

            // Animator変数のIDを取っておく
            m_ForwardID          = Animator.StringToHash("Forward");
            m_BackID             = Animator.StringToHash("Back");
            m_BoringID           = Animator.StringToHash("Boring");
            m_SideStepLID        = Animator.StringToHash("SideStep_L");
            m_SideStepRID        = Animator.StringToHash("SideStep_R");
            // Full-path state hashes, compared against fullPathHash of layer 0.
            m_BackState          = Animator.StringToHash("Base Layer.Back");
            m_SideStepLState     = Animator.StringToHash("Base Layer.SideStep_L");
            m_SideStepRState     = Animator.StringToHash("Base Layer.SideStep_R");

            Anim.applyRootMotion = false;

            // ユニットチェンジ用ボーン情報取得
            Transform unit_dummy = Object.transform.Find("Dummy001");
            if (unit_dummy != null) {
                m_AutoBoneManager = unit_dummy.gameObject.GetComponent<cAutoBoneManager>();
            }

            DisplayRendererWithPrefix("Hdn_", false);
        }

        public override void Update()
        {
            // ベースのアップデートを呼び出し
            base.Update();
            // Animatorのパラメータを設定
            Anim.SetBool(m_ForwardID, m_ForwardValue);
            Anim.SetBool(m_BackID, m_BackValue);
            Anim.SetBool(m_BoringID, m_BoringValue);
            Anim.SetBool(m_SideStepLID, m_SideStepLValue);
            Anim.SetBool(m_SideStepRID, m_SideStepRValue);

            // Only one flag is cleared per frame, with priority Back, left step, right step, then
            // Boring. A flag stays true, and keeps being sent, until the Animator reaches its
            // state. Either side-step state clears the left flag. Boring is cleared after one
            // frame whatever the state.
            if (m_BackValue == true && CheckBackState() == true) {
                m_BackValue = false;
            }
            else if (m_SideStepLValue == true && CheckSideStepState() == true) {
                m_SideStepLValue = false;
            }
            else if (m_SideStepRValue == true && CheckSideStepState() == true) {
                m_SideStepRValue = false;
            }
            else if (m_BoringValue == true ) {
                m_BoringValue = false;
            }
        }

        public bool CheckBackState()
        {
            return (Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == m_BackState);
        }
        
        public bool CheckSideStepState()
        {
            AnimatorStateInfo samurai_state = Anim.GetCurrentAnimatorStateInfo(0);
            return ((samurai_state.fullPathHash == m_SideStepLState ) || (samurai_state.fullPathHash == m_SideStepRState));
        }

        public override void OnDestroy()
        {
            // The child is reparented first so Dummy001 is not destroyed along with the offset.
            if (m_OffsetObject != null) {
                m_OffsetChildObject.transform.parent = m_OffsetObject.transform.parent;
                Destroy(m_OffsetObject);
                m_OffsetObject     = null;
                m_OffsetChildObject = null;
            }
        }

        ///////////////////////////////////////////////////////////////
        // オフセット挿入
        public GameObject InsertOffset(float x, float y, float z)
        {
            if (m_OffsetObject == null) {
                Transform dummy = gameObject.transform.Find("Dummy001");
                if (dummy != null) {
                    m_OffsetObject = new GameObject("Offset");
                    m_OffsetObject.layer = gameObject.layer;
                    m_OffsetChildObject = dummy.gameObject;
                    m_OffsetObject.transform.parent   = m_OffsetChildObject.transform.parent;
                    m_OffsetChildObject.transform.parent = m_OffsetObject.transform;
                }
            }
            if (m_OffsetObject != null) {
                m_OffsetObject.transform.localPosition = new Vector3(x, y, z);
                m_OffsetObject.transform.localScale = Vector3.one;
                m_OffsetChildObject.transform.localScale = Vector3.one;
            }
            return m_OffsetObject;
        }

        /// <summary>
        /// Falls back to the actor's own object until an offset exists.
        /// </summary>
        public GameObject CenterObject {
            get {
                return (m_OffsetObject == null) ? gameObject : m_OffsetObject;
            }
        }

        public void StopAutoBone(bool flag) {
            if (m_AutoBoneManager != null) {
                m_AutoBoneManager.Stop = flag;
            }
        }

        public void ResetAutoBone() {
            if (m_AutoBoneManager != null) {
                m_AutoBoneManager.Reset();
            }
        }

        /// <summary>
        /// Plays the named state directly, without going through the flags above.
        /// </summary>
        public void ChangeAnimation(string StateName)
        {
            Anim.Play(StateName);

        }
    }
}
