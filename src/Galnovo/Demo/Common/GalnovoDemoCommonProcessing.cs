/*
 * Holds the shared state for a cut-by-cut demo animation: the list of Animators, the current cut
 * ID, ordered state indices, and flags for end, pause, touch-end and skip. Per-cut components such
 * as CutAnimationProcessing forward Pause, Play and AnimationEnd here. Callers advance a state
 * with NextState and watch animation_end to learn when it has finished. GalnovoDemoSkip speeds the
 * first animator up and jumps the order index to the end. The class also gathers small UI helpers
 * for toggling objects, changing sprites and colours, showing rarity stars, capping ratios and
 * drawing a weighted random index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using Samurai.App.Common;
using Galnovo.Demo.StringExtensions;

namespace Galnovo.Demo.Common
{
    public class GalnovoDemoCommonProcessing : aMb
    {
        /// <summary>
        /// These indices are plain integers set by callers. Only GalnovoDemoSkip relates them, by
        /// moving the order index forward to the end index.
        /// </summary>
        int m_stateEndIndex;
        int m_stateOrderIndex;
        int m_cutId;
        /// <summary>
        /// NextState clears this flag and AnimationEnd sets it, so it reports whether the most
        /// recently triggered state has reached its end callback.
        /// </summary>
        bool m_animation_end;
        bool m_all_animation_end;
        float m_end_wait_second;
        List<Animator> m_animatorList = new List<Animator>();
        bool m_isTouchEnd;
        bool m_isPause;
        List<int> m_stateOrderList = new List<int>();
        float fps;
        bool m_isSkip;
        Samurai.Time MyTime;

        /// <summary>
        /// アニメーター動画リスト
        /// </summary>
        public List<Animator> animatorList
        {
            get { return m_animatorList; }
            set { m_animatorList = value; }
        }

        /// <summary>
        /// 終了state
        /// </summary>
        public int stateEndIndex
        {
            get { return m_stateEndIndex; }
            set { m_stateEndIndex = value; }
        }

        /// <summary>
        /// 順番state
        /// </summary>
        public int stateOrderIndex
        {
            get { return m_stateOrderIndex; }
            set { m_stateOrderIndex = value; }
        }
         
        /// <summary>
        /// カットID
        /// </summary>
        public int cutId
        {
            get { return m_cutId; }
            set { m_cutId = value; }
        }
        
        /// <summary>
        /// アニメーション終了フラグ
        /// </summary>
        public bool animation_end
        {
            get { return m_animation_end; }
            set { m_animation_end = value; }
        }

        /// <summary>
        /// アニメーション全体終了フラグ
        /// </summary>
        public bool all_animation_end
        {
            get { return m_all_animation_end; }
            set { m_all_animation_end = value; }
        }

        /// <summary>
        /// アニメーション終了後の待ち時間
        /// </summary>
        public float end_wait_second
        {
            get { return m_end_wait_second; }
            set { m_end_wait_second = value; }
        }

        /// <summary>
        /// タッチで終了できるかのフラグ
        /// </summary>
        public bool isTouchEnd
        {
            get { return m_isTouchEnd; }
            set { m_isTouchEnd = value; }
        }

        /// <summary>
        /// ポーズフラグ
        /// </summary>
        public bool isPause
        {
            get { return m_isPause; }
            set { m_isPause = value; }
        }

        /// <summary>
        /// ポーズフラグ
        /// </summary>
        public bool isNotPause
        {
            get { return !m_isPause; }
        }

        /// <summary>
        /// カットが終わる順番リスト
        /// </summary>
        public List<int> stateOrderList
        {
            get { return m_stateOrderList; }
            set { m_stateOrderList = value; }
        }

        /// <summary>
        /// スキップフラグ
        /// </summary>
        public bool isSkip
        {
            get { return m_isSkip; }
            set { m_isSkip = value; }
        }
        
        /// <summary>
        /// 指定したカットオブジェクトを表示する
        /// </summary>
        /// <param name="cut">カットオブジェクト</param>
        public void DisplayCut(GameObject cut)
        {
            cut.SetActive(true);
        }

        /// <summary>
        /// 指定したカットオブジェクトを非表示にする
        /// </summary>
        /// <param name="cut">カットオブジェクト</param>
        public void HideCut(GameObject cut)
        { 
            cut.SetActive(false);
        }

        /// <summary>
        /// 指定したカットオブジェクト全てを非表示にする
        /// </summary>
        /// <param name="cutObjectList">カットオブジェクトリスト</param>
        public void HideCutAll(List<GameObject> cutObjectList)
        {
            foreach (GameObject cut in cutObjectList)
            {
                HideCut(cut);
            }
        }

        /// <summary>
        /// スキップ処理
        /// </summary>
        public void GalnovoDemoSkip()
        {
            // Acts once per request: isSkip is cleared, the first animator runs at 20 times normal
            // speed, and the order index jumps to the end index if it is behind. An index already
            // at or past the end is left as it is. animatorList must hold at least one Animator.
            if (isSkip) 
            {
                printf("Skip".LimeGreen());
                isSkip = false;
                // Only animatorList[0] is sped up; every other animator keeps its current speed.
                animatorList[0].speed = 20;
                if (stateOrderIndex < stateEndIndex)
                {
                    stateOrderIndex = stateEndIndex;
                }
            }
        }

        /// <summary>
        /// アニメーターステートを変更する
        /// </summary>
        /// <param name="animator">アニメーター</param>
        /// <param name="stateId">ステートID</param>
        /// <returns></returns>
        public IEnumerator NextState(Animator animator, int stateId)
        {
            printf("NextState:".Green() + stateId);
            // Cleared before the trigger fires, so an end flag left over from the previous state
            // is not taken as the end of this one.
            animation_end = false;
            // The trigger name is the state ID written as a string; for example, state 3 fires the
            // trigger "3". The Animator controller therefore needs triggers with these numeric
            // names.
            animator.SetTrigger(""+stateId);

            // Yields once, so a caller that waits on this coroutine continues on the next frame.
            yield return null;
        }

        /// <summary>
        /// 動画をポーズする
        /// </summary>
        /// <param name="animator"></param>
        public void Pause(Animator animator)
        {
            printf("Pause".Yellow());
            isPause = true;
            // Speed 0 freezes the Animator in place. Play later sets the speed to 1, not to
            // whatever speed it had before, so a skip speed-up does not survive a pause followed
            // by a play.
            animator.speed = 0;
        }

        /// <summary>
        /// 動画をポーズする
        /// </summary>
        public void Pause_v2()
        {
            printf("Pause".Yellow());
            isPause = true;
            // The _v2 and _v3 variants pick the animator by cutId. Pause_v2 and Play_v3 use cutId
            // - 1, while Play_v2 uses cutId itself. For cutId 2, Pause_v2 stops animatorList[1]
            // and Play_v2 starts animatorList[2]. A cutId of 0 here indexes -1 and throws.
            animatorList[cutId - 1].speed = 0;
        }

        /// <summary>
        /// 動画を再生する
        /// </summary>
        /// <param name="animator"></param>
        public void Play(Animator animator)
        {
            printf("Play".Yellow());
            isPause = false;
            animator.speed = 1;
        }

        /// <summary>
        /// 動画を再生する
        /// </summary>
        public void Play_v2()
        {
            printf("Play".Yellow());
            isPause = false;
            animatorList[cutId].speed = 1;
        }

        /// <summary>
        /// 動画を再生する
        /// </summary>
        public void Play_v3()
        {
            printf("Play".Yellow());
            isPause = false;
            animatorList[cutId - 1].speed = 1;
        }

        /// <summary>
        /// カットアニメーションが終了した際に呼ばれる
        /// </summary>
        public virtual void AnimationEnd()
        {
            printf("AnimationEnd".LimeGreen());
            // Only sets the flag; moving on to the next state is left to whatever reads
            // animation_end.
            animation_end = true;
        }

        /// <summary>
        /// GameObjectのUISpriteをチェンジする
        /// </summary>
        /// <param name="go">画像変更UISpriteのあるゲームオブジェクト</param>
        public void ChangeSpriteImage(GameObject go, string spriteName)
        {
            // go must carry a UISprite; otherwise GetComponent returns null and the assignment
            // throws.
            UISprite _sprite = go.GetComponent<UISprite>();
            _sprite.spriteName = spriteName;
        }

        /// <summary>
        /// GameObjectのUISpriteをカラーを変更する
        /// </summary>
        /// <param name="go">カラー変更オブジェクト</param>
        public void ChangeUISpriteColor(GameObject go, Color color)
        {
            UISprite _sprite = go.GetComponent<UISprite>();
            _sprite.color = color;
        }

        /// <summary>
        /// n1とn2を比較して、n1のほうが小さかったらn1/n2を、大きかったら1を返す
        /// </summary>
        /// <param name="n1">整数1</param>
        /// <param name="n2">整数2</param>
        /// <returns></returns>
        public float GetRatio(int n1, int n2)
        {
            // Caps the ratio at 1: 3 and 4 give 0.75, while 5 and 4, or equal values, give 1. A
            // negative n1 with an n2 of 0 divides by zero in float arithmetic and gives negative
            // infinity.
            if (n1 < n2)
            {
                return (float)n1 / n2;
            }
            else
            {
                return 1.0f;
            }
        }

        /// <summary>
        /// n1とn2を比較して、n1のほうが小さかったらn1/n2を、大きかったら1を返す
        /// </summary>
        /// <param name="n1">小数点1</param>
        /// <param name="n2">小数点2</param>
        /// <returns></returns>
        public float GetRatiof(float n1, float n2)
        {
            // Same cap for floats; for example, 1.5 and 6 give 0.25.
            if (n1 < n2)
            {
                return (float)n1 / n2;
            }
            else
            {
                return 1.0f;
            }
        }

        
        /// <summary>
        /// boolのリストに引っかかったGameObjectのアクティブ状態を変更する
        /// </summary>
        /// <param name="flgList">アクティブ状態を表すboolのリスト</param>
        public void SetActiveByBoolList(bool[] flgList, GameObject[] goList)
        {
            // The loop runs over flgList's length, so goList must be at least that long; any extra
            // objects in goList are left untouched.
            for (int i = 0; i < flgList.Length; i++)
            {
                SetActiveByBool(flgList[i], goList[i]);
            }
        }

        /// <summary>
        /// boolに合わせてGameObjectのアクティブ状態を変更する
        /// </summary>
        /// <param name="flg">アクティブ状態を表すbool</param>
        public void SetActiveByBool(bool flg, GameObject go)
        {
            if (flg)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// レアリティ星の表示を一括で変更する
        /// </summary>
        /// <param name="rare">レアリティ</param>
        /// <param name="rarityStarList">レアリティ星が格納されたリスト</param>
        public void InitRarity(eRare rare, List<GameObject> rarityStarList)
        {
            // Level1 through Level5 map to 1 through 5 stars. Any other rarity leaves _count at 0
            // and hides every star.
            int _count = 0;
            switch (rare)
            {
                case eRare.Level1:
                    _count = 1;
                    break;
                case eRare.Level2:
                    _count = 2;
                    break;
                case eRare.Level3:
                    _count = 3;
                    break;
                case eRare.Level4:
                    _count = 4;
                    break;
                case eRare.Level5:
                    _count = 5;
                    break;
            }

            // The first _count stars are shown and the rest are hidden. If the list holds fewer
            // stars than _count, only the stars it has are shown.
            for (int i = 0; i < rarityStarList.Count; i++)
            {
                rarityStarList[i].SetActive(false);

                if (i < _count)
                {
                    rarityStarList[i].SetActive(true);
                }
                else
                {
                    rarityStarList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// 確率の高さから抽選対象をランダムで決める
        /// </summary>
        /// <param name="weightTable"></param>
        /// <returns></returns>
        public static int GetRandomIndex(List<int> weightTable)
        {
            // 確率を積み上げていく
            int _weightSum = 0;
            foreach (int weight in weightTable)
            {
                _weightSum += weight;
            }

            // 乱数を決める
            int _randomNum = UnityEngine.Random.Range(1, _weightSum + 1);

            // index を決定
            int _index = -1;

            // The integer Range excludes its upper bound, so the draw runs from 1 to the weight
            // total inclusive. The loop subtracts each weight until the draw falls within one.
            // With weights 2, 5, 3 and a draw of 6, index 0 fails because 2 < 6, the draw becomes
            // 4, and index 1 is chosen because 5 >= 4. An empty or all-zero table returns -1.
            for (int i = 0; i<weightTable.Count; i++ )
            {
                if (weightTable[i] >= _randomNum)
                {
                    _index = i;
                    break;
                }
                _randomNum -= weightTable[i];

            }
            return _index;
        }
    }
}
