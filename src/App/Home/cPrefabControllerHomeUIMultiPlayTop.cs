/*
 * Builds and runs the multiplayer room list screen. create loads the banner prefab and makes one
 * banner per entry in the parent scene's RoomTopList, then loads the top prefab and lays the
 * banners out in its grid and scroll view. execute resets the per-run state, runs a tutorial step,
 * and then polls input once per frame. It stops when a banner picks a quest or when the back,
 * kunoichi-detail or generic-menu exit paths break the loop. The caller then reads Result, Quest
 * and NextScene. The Menu property must be set from outside before execute, because input is
 * ignored while it is null.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using Samurai.UI;

    public class cPrefabControllerHomeUIMultiPlayTop : aPrefabController
    {
        /// <summary>
        /// The same parent scene as the base ParentScene, cast once here; it supplies RoomTopList,
        /// CheckFriendInStage and executeKunoichi.
        /// </summary>
        private cSceneControllerHomeMultiPlay m_Parent;
        /// <summary>
        /// Assigned from outside through Menu; execute skips every input check and the friend
        /// refresh while this is null.
        /// </summary>
        private cPrefabControllerHomeUIMultiPlayCommon m_Menu;
        /// <summary>
        /// m_Item and m_FriendCheck run parallel to RoomTopList by index: banner j shows
        /// RoomTopList[j], and flag j records whether a friend was found for that entry.
        /// </summary>
        private cPrefabControllerHomeUIMultiPlayBannerItem[] m_Item;
        private bool[] m_FriendCheck;
        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        private cMultiplayQuestData m_Quest;
        /// <summary>
        /// Read by the caller after execute: Next when a banner chose a quest, Prev on back,
        /// Kunoichi on a detail request, Exit when the generic menu returns a scene name.
        /// </summary>
        private eMultiPlayCommonResult m_Result;
        private string m_NextScene;

        public cPrefabControllerHomeUIMultiPlayTop(aSceneController parentScene) : base(parentScene)
        {
            // The cast throws InvalidCastException if the scene is not a
            // cSceneControllerHomeMultiPlay.
            this.m_Parent = (cSceneControllerHomeMultiPlay) parentScene;
        }

        public IEnumerator create()
        {
            int j;
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIMultiPlayBannerItem", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            // Both array sizes are fixed at this point from the current list count; execute later
            // indexes RoomTopList with these banner indexes.
            this.m_Item = new cPrefabControllerHomeUIMultiPlayBannerItem[this.m_Parent.RoomTopList.Count];
            this.m_FriendCheck = new bool[this.m_Parent.RoomTopList.Count];
            for (j = 0; j < this.m_Parent.RoomTopList.Count; j++)
            {
                this.m_Item[j] = new cPrefabControllerHomeUIMultiPlayBannerItem(base.ParentScene);
                // Every banner is instantiated from the one loaded prefab, and the bundle is
                // unloaded only after the loop has finished.
                resourceManager.InstantiatePrefabUI(ab.Object, this.m_Item[j], eLayer.UI_Over, string.Empty);
                this.m_FriendCheck[j] = false;
            }
            ab.Unload(false);
            ab = resourceManager.Load("UI/Home/UIMultiPlayTop", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            // After this instantiation, m_Grid and m_ScrollView (filled in Awake) must be set,
            // because the banner loop below attaches to them.
            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);
            j = 0;
            while (j < this.m_Item.Length)
            {
                cPrefabControllerHomeUIMultiPlayBannerItem banner = this.m_Item[j];
                // Each banner is parented into the scroll view and grid, filled from the list
                // entry with the same index, and registered as a child controller.
                banner.addTo(this.m_ScrollView, this.m_Grid);
                banner.setInfomation(this.m_Parent.RoomTopList[j]);
                base.AddChildPrefabController(banner);
                j++;
            }
            // The grid is repositioned only after all banners are added, and then the scroll view
            // is reset and its bounds set to match the new layout.
            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
            yield return null;
        }

        public IEnumerator execute()
        {
            // State is reset on every run, so a reused screen starts with no quest, Result set to
            // Next, and all friend flags and marks cleared.
            this.Show(0f);
            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            GenericUI.FadeIn(0f);
            this.m_Quest = null;
            this.m_Result = eMultiPlayCommonResult.Next;
            for (int j = 0; j < this.m_FriendCheck.Length; j++)
            {
                this.m_FriendCheck[j] = false;
                cPrefabControllerHomeUIMultiPlayBannerItem itm = this.m_Item[j];
                itm.setFriend(false);
            }
            // The tutorial part runs to completion before any input is polled.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(base.ParentScene, ePartTutorial.No013));
            // The loop ends either through a break or when a banner press sets m_Quest; the yield
            // at the top limits it to one check per frame.
            while (this.m_Quest == null)
            {
                yield return null;
                // While the generic menu is open, all other input is ignored, and an empty scene
                // name keeps the loop waiting.
                if (GenericUI.IsGenericMenuShow)
                {
                    this.m_NextScene = GenericUI.GetNextSceneName();
                    if (this.m_NextScene != string.Empty)
                    {
                        this.m_Result = eMultiPlayCommonResult.Exit;
                        break;
                    }
                }
                else
                {
                    if (this.m_Menu == null)
                    {
                        // This continue also skips the friend refresh until Menu is assigned.
                        continue;
                    }
                    // The back check comes first, so it wins over kunoichi, menu and banner
                    // presses in the same frame.
                    if (this.m_Menu.BackPress || base.BackButton)
                    {
                        this.m_Result = eMultiPlayCommonResult.Prev;
                        break;
                    }
                    if (this.m_Menu.KunoichiPress)
                    {
                        cSceneControllerHomeMultiPlay parent = (cSceneControllerHomeMultiPlay) base.ParentScene;
                        // The loop waits for the kunoichi coroutine. If no detail request results,
                        // the continue resumes polling and skips this frame's friend refresh.
                        yield return cGameManager.StartCoroutine(parent.executeKunoichi(this));
                        if (parent.KunoichiDetailRequest)
                        {
                            this.m_Result = eMultiPlayCommonResult.Kunoichi;
                            break;
                        }
                        continue;
                    }
                    if (this.m_Menu.MenuPress)
                    {
                        GenericUI.ShowGenericMenu();
                    }
                    else
                    {
                        // The first pressed banner in index order wins. The friend refresh below
                        // still runs in that iteration before the while condition ends the loop.
                        for (int i = 0; i < this.m_Item.Length; i++)
                        {
                            cPrefabControllerHomeUIMultiPlayBannerItem banner = this.m_Item[i];
                            if (!banner.Press)
                            {
                                continue;
                            }
                            this.m_Quest = this.m_Parent.RoomTopList[i];
                            this.m_Result = eMultiPlayCommonResult.Next;
                            break;
                        }
                    }
                    // Only entries not yet marked are queried. For example, flags [false, true,
                    // false] query indexes 0 and 2. Once an entry turns true it stays true and is
                    // not queried again until the next execute resets it.
                    for (int i = 0; i < this.m_FriendCheck.Length; i++)
                    {
                        if (!this.m_FriendCheck[i])
                        {
                            this.m_FriendCheck[i] = this.m_Parent.CheckFriendInStage(i);
                            if (this.m_FriendCheck[i])
                            {
                                this.m_Item[i].setFriend(true);
                            }
                        }
                    }
                }
            }
            // Fading waits until no banner is still downloading; the banners are checked in order,
            // one frame at a time.
            foreach (cPrefabControllerHomeUIMultiPlayBannerItem banner in this.m_Item)
            {
                while (banner.DownLoading)
                {
                    yield return null;
                }
            }
            GenericUI.FadeOut(0f);
            // The view is hidden only after the fade-out has finished playing.
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            this.Hide(0f);
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
            this.m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            base.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
            }
        }

        /// <summary>
        /// Null unless a banner press ended the loop.
        /// </summary>
        public cMultiplayQuestData Quest
        {
            get
            {
                return this.m_Quest;
            }
        }

        public eMultiPlayCommonResult Result
        {
            get
            {
                return this.m_Result;
            }
        }

        public cPrefabControllerHomeUIMultiPlayCommon Menu
        {
            get
            {
                return this.m_Menu;
            }
            set
            {
                this.m_Menu = value;
            }
        }

        /// <summary>
        /// Set only on the generic-menu path; otherwise it keeps whatever value it held before.
        /// </summary>
        public string NextScene
        {
            get
            {
                return this.m_NextScene;
            }
        }
    }
}
