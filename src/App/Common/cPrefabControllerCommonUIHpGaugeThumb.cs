/*
 * Wraps an HP gauge prefab that hosts a thumbnail. Create builds one instance and createArray
 * builds many from a single bundle load. Each loads the UIHpGaugeThumb bundle, instantiates the
 * prefab (whose Awake finds the icon parent, gauge and background), moves the given thumb under
 * the icon parent, and scales the root in X and Y. SetGauge then clamps the fill to 0–1 and tints
 * the background when the gauge is low.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIHpGaugeThumb : aPrefabController
    {
        GameObject m_IconParent;
        cMbUIParallelogramSprite m_Gauge;
        UISprite m_GaugeBG;

        iPrefabControllerCommonThumb m_Thumb;

        public cPrefabControllerCommonUIHpGaugeThumb( aSceneController parentScene ) :
            base(parentScene)
        {
        }

        /// <summary>
        /// Yields each frame until the bundle finishes loading, then instantiates the prefab on
        /// eLayer.UI_Over.
        /// </summary>
        public IEnumerator Create( eLayer layer, float scale, iPrefabControllerCommonThumb thumb )
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UIHpGaugeThumb", false );
            while( ab.IsLoading )
            {
                yield return null;
            }
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
            // The bundle is unloaded only after the prefab has been instantiated.
            ab.Unload( false );

            SetThumb( thumb );
            Object.transform.localScale = new Vector3( scale, scale, 1f );
        }

        /// <summary>
        /// Loads the bundle once and instantiates it into every slot of array. When thumbArray is
        /// given, it must have at least as many entries as array.
        /// </summary>
        public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerCommonUIHpGaugeThumb[] array, iPrefabControllerCommonThumb[] thumbArray, eLayer layer, float scale = 1f )
        {
            cResourceManager rm = parentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UIHpGaugeThumb", false );
            while( ab.IsLoading )
            {
                yield return null;
            }
            GameObject prefab = ab.Object as GameObject;
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new cPrefabControllerCommonUIHpGaugeThumb(parentScene);
                rm.InstantiatePrefabUI( prefab, array[i], layer, string.Empty );

                if (thumbArray != null)
                {
                    array[i].SetThumb(thumbArray[i]);
                }
                array[i].Object.transform.localScale = new Vector3( scale, scale, 1f );
            }
            ab.Unload( false );
        }

        /// <summary>
        /// A null thumb is stored without any reparenting.
        /// </summary>
        void SetThumb(iPrefabControllerCommonThumb thumb)
        {
            m_Thumb = thumb;
            if (thumb != null)
            {
                CSTransform.SetParentAndResetTransform( m_Thumb.Object, m_IconParent, true );
            }
        }

        /// <summary>
        /// Toggles the parent object of the background sprite, which hides or shows everything
        /// under that parent.
        /// </summary>
        public void SetGaugeActive(bool enable)
        {
            CSTransform.SetSafeActive( m_GaugeBG.gameObject.transform.parent.gameObject, enable);
        }

        /// <summary>
        /// Example: 0.2 sets the fill to 0.2 and tints the background dark red. 0 or anything above
        /// 0.25 gives black, and 1.5 is clamped to 1.
        /// </summary>
        public void SetGauge(float gaugeValue)
        {
            gaugeValue = Mathf.Clamp(gaugeValue, 0f, 1f);
            m_Gauge.power = gaugeValue;

            if (0 < gaugeValue && gaugeValue <= 0.25f)
            {
                m_GaugeBG.color = new Color(73 / 255f, 0, 0);
            }
            else
            {
                m_GaugeBG.color = Color.black;
            }
        }

        #region MonoBehaviour
        /// <summary>
        /// Assumes the prefab has a cMbUIControlIndexer; there is no null check here.
        /// </summary>
        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_IconParent = indexer.getGameObject("IconParent");
            m_Gauge      = indexer.getComponent<cMbUIParallelogramSprite>("Gauge");
            m_GaugeBG    = indexer.getComponent<UISprite>("GaugeBg");

            // 初期化時にはHidePlayしない
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false)
            {
                return;
            }
            // アニメーション再生中（開始 or 終了）の場合、処理しない
            if (IsPlaying)
            {
                return;
            }
        }
        #endregion
    }
}
