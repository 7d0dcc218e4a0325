/*
 * Sets up a battle demo test scene. Load waits for the scene's load signal and places a battle
 * point. It then starts one actor-loading coroutine per player and enemy node and waits on a
 * shared counter until all finish, then loads the demo. Exec waits for the run phase, then on each
 * tap or mouse release either starts the demo with the player and enemy nodes bound, or stops it
 * and resets the owner actor. When the scene is destroyed, Exec releases the demo bundle and cue
 * sheets and moves to the next scene.
 */
using System.Collections;
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Test
{
    public class cSceneControllerTestBattleDemoTest : aSceneController
    {
        private cAssetBundle m_Demo;
        private cMbBattleDemoCameraEventListener m_DemoInstance;

        private cMbBattlePoint m_BattlePointInstance;
        /// <summary>
        /// Count of LoadActor coroutines still running. Load waits until it drops back to zero.
        /// </summary>
        private int m_load_counter;

        public cSceneControllerTestBattleDemoTest(){
        }
        
        public override void Awake()
        {
            base.Awake();
        }
        
        public override void Update()
        {
            // Base per-frame work runs only once the scene has reached its execution phase.
            if (!ExecWait)
            {
                return;
            }

            base.Update();
        }

        private IEnumerator LoadActor(string node_label, bool random_scale)
        {
            // Incremented before the first yield. Unity runs a started coroutine up to its first
            // yield at once, so all ten increments happen before Load checks the counter.
            m_load_counter++;

            const string controller_name = "Test.cMbActorControllerTestto15_010";

            cAssetBundle ab = ResourceManager.Load("Actor/Test/to15_010/to15_010");
            while (ab.IsLoading) yield return null;
            cAssetBundle abAnimator = ResourceManager.Load("AnimatorController/Test/to15_010");
            while (abAnimator.IsLoading) yield return null;
            cMbActorControllerTestto15_010 actor_controller
                = ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Battle, abAnimator.Object, controller_name, this, eLayer.Action3D) as cMbActorControllerTestto15_010;
            cMbBattlePointNode node = m_BattlePointInstance.GetTargetNode(node_label);
            node.AttachActor(actor_controller);
            // Players keep scale 1; enemies get a random float scale from 1.0 to 2.0.
            node.SetScale(!random_scale ? 1.0f : UnityEngine.Random.Range(1.0f, 2.0f));
            abAnimator.Unload(false);
            ab.Unload(false);

            // サウンドキューシートの読み込み
            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("Field", false));
            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("Battle", false));

            // Decremented only after the cue sheets load too, so Load waits for sound data as well
            // as actors.
            m_load_counter--;
        }

        public override IEnumerator Load()
        {
            string[] player_node_list = new string[]
            {
                "Player/Kunoichi",
                "Player/Samurai0",
                "Player/Samurai1",
                "Player/Samurai2",
                "Player/Samurai3",
                "Player/Samurai4",
            };

            string[] enemy_node_list = new string[]
            {
                "Enemy0/Kunoichi",
                "Enemy0/Samurai0",
                "Enemy0/Samurai1",
                "Enemy0/Samurai2",
            };

            // Nothing loads until the scene controller signals that loading may start.
            while (!LoadWait)
            {
                yield return null;
            }

            cAssetBundle ab = ResourceManager.Load("BattlePoint/BattlePoint0");
            while (ab.IsLoading)
            {
                yield return null;
            }

            // The battle point must exist before any LoadActor runs, because each actor is
            // attached to one of its nodes.
            m_BattlePointInstance = ResourceManager.InstantiateBattlePoint(ab.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D);
            ab.Unload(false);

            foreach (string node_label in player_node_list)
            {
                GameManager.Mb.StartCoroutine(LoadActor(node_label, false));
            }

            // ランダムスケール
            foreach (string node_label in enemy_node_list)
            {
                GameManager.Mb.StartCoroutine(LoadActor(node_label, true));
            }
            // Six player and four enemy loads run together; the demo loads only after all ten
            // finish.
            while (m_load_counter > 0)
            {
                yield return null;
            }

            // Unlike the other bundles, this one stays loaded until Exec ends, where it is
            // unloaded.
            m_Demo = ResourceManager.Load("BattleDemo/test");
            while (m_Demo.IsLoading)
            {
                yield return null;
            }

            m_DemoInstance = ResourceManager.InstantiateBattleDemo(m_Demo.Object, eLayer.Action3D);

            LoadEnd();
        }
        
        public override IEnumerator Exec()
        {
            while (!ExecWait)
            {
                yield return null;
            }

            while (IsFirstShowWait())
            {
                yield return null;
            }

            while (!IsDestroy)
            {
                // While idle, a release binds the owner and target nodes and their team nodes and
                // starts the demo.
                if (!m_DemoInstance.IsPlaying)
                {
                    bool ctrl_press = Input.GetMouseButtonUp(0)
                                   || Input.touchCount > 0	&& Input.GetTouch(0).phase == TouchPhase.Ended;
                    if (ctrl_press)
                    {
                        m_DemoInstance.BattlePoint = m_BattlePointInstance;
                        m_DemoInstance.OwnerNode = m_BattlePointInstance.GetTargetNode("Player/Kunoichi");
                        m_DemoInstance.OwnerTeamNode = m_BattlePointInstance.GetTargetNode("Player/Team");
                        m_DemoInstance.TargetNode = m_BattlePointInstance.GetTargetNode("Enemy0/Kunoichi");
                        m_DemoInstance.TargetTeamNode = m_BattlePointInstance.GetTargetNode("Enemy0/Team");
                        m_DemoInstance.GenericUI = GameManager.GenericUI;
                        m_DemoInstance.Play();
                    }
                }
                else
                {
                    // While playing, a release stops the demo and restores the owner actor.
                    bool ctrl_press = Input.GetMouseButtonUp(0)
                                   || Input.touchCount > 0	&& Input.GetTouch(0).phase == TouchPhase.Ended;
                    if (ctrl_press)
                    {
                        m_DemoInstance.Stop(true);
                        var ac = m_DemoInstance.OwnerNode.Actor as cMbActorControllerTestto15_010;
                        // Turns footstep effects off and clears the actor's attack state when the
                        // demo stopped mid-attack.
                        if (ac.Attack)
                        {
                            ac.OnDemoFootStepOff();
                            ac.Attack = false;
                        }
                        m_DemoInstance.OwnerNode.ResetTransform();
                        // After the actor's transform is reset, camera 0 becomes the active
                        // overall camera again.
                        m_BattlePointInstance.SetActiveEntireCamera(0);
                    }
                }
                yield return null;
            }

            // Returns false at once, because IsLastHideWait below always does.
            while (IsLastHideWait())
            {
                yield return null;
            }

            // リリース
            m_Demo.Unload(false);
            SoundManager.ReleaseCueSheet("Field");
            SoundManager.ReleaseCueSheet("Battle");

            // 次のシーン遷移(title or init)
            SceneManager.NextScene(string.Empty);
        }

        protected override bool IsFirstShowWait()
        {
            // Returning false means Exec skips the first-show wait.
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }

    }
}
