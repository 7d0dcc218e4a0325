/*
 * Drives a test screen for a platform achievement service. Update turns releases of the Request,
 * List and Back buttons into flags. The execute coroutine, started once the screen is shown,
 * consumes those flags each frame: it sends one fixed achievement request and waits for it to
 * finish, opens the achievements UI, or leaves the loop on Back.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Test
{
    public class cPrefabControllerTestUIGameCenterTest : aPrefabController
    {
        private cMbUIControlButton m_requestButton = null;
        private cMbUIControlButton m_showButton = null;
        private cMbUIControlButton m_backButton = null;

        /// <summary>
        /// Set by Update and cleared by execute after each action is handled.
        /// </summary>
        private bool m_process = false;
        private bool m_show     = false;
        private bool m_back     = false;

        public cPrefabControllerTestUIGameCenterTest(aSceneController parentScene) : base(parentScene)
        {
        }
        public override void Awake()
        {
            m_requestButton = SearchObjectFromName("Request").GetComponent<cMbUIControlButton>();
            m_backButton    = SearchObjectFromName("Back").GetComponent<cMbUIControlButton>();
            m_showButton    = SearchObjectFromName("List").GetComponent<cMbUIControlButton>();

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Test/UIGameCenterTest");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

        public override void Update()
        {
            if (!IsInitialize)
                return;
            if (IsPlaying)
                return;
            if (IsPlaying)
                return;

            if (m_backButton.State == eBtnState.Release)
            {
                m_back = true;
            }

            if (m_requestButton.State == eBtnState.Release)
            {
                m_process = true;
            }

            if (m_showButton.State == eBtnState.Release)
            {
                m_show = true;
            }
        }

        public IEnumerator execute()
        {
            while (!IsShow)
            {
                yield return null;
            }

            // Only the request and back flags are cleared here; a List press made before this
            // point is still acted on.
            m_process = false;
            m_back    = false;

            while (!ParentScene.IsDestroy)
            {
                cMbGameCenter gameCenter = cMbGameCenter.GetInstance();

                // If no instance is available, m_process is not cleared, so the request is sent
                // once an instance appears.
                if (m_process && gameCenter)
                {
                    gameCenter.RequestAchivement("ACHIEVEMENT_ID_PLACEHOLDER", 2);
                    // Blocks the loop, so no other flag is handled until the request reports done.
                    while (!gameCenter.IsRequestDone)
                        yield return null;

                    m_process = false;
                }

                if (m_show && gameCenter)
                {
                    gameCenter.ShowAchivementsUI();

                    m_show = false;
                }

                // The flag is cleared before leaving, so a later execute call does not exit at
                // once.
                if (m_back)
                {
                    m_back = false;
                    break;
                }
                yield return null;
            }
        }
    }
}
