/*
 * Runs one tower wave row: up to five enemy thumbnails, each with an HP gauge thumbnail reparented
 * under the prefab's UIGrid. Create builds a single row and caps the slots at five. createArray
 * builds many rows from one bundle load, always with five slots and input turned off. Both read
 * m_Grid, which Awake fills, so Awake must have run once the prefab is instantiated. SetEnemies
 * then fills the slots and loads their atlases. SetGauge and SetGaugeDamage write HP back into the
 * slot's enemy objects and drive the gauges and button modes. ReleaseAtlas frees the loaded
 * atlases.
 */
namespace Samurai.App.Tower
{
    using Samurai.App.Common;
    using Samurai.App.Field;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public class cPrefabControllerTowerUIWaveEnemyItem : aPrefabController
    {
        /// <summary>
        /// Found by name in Awake. Gauge thumbs are reparented here so the grid lays them out.
        /// </summary>
        private UIGrid m_Grid;
        private cPrefabControllerCommonEnemyThumb[] m_EnemyThumb;
        private cPrefabControllerCommonUIHpGaugeThumb[] m_EnemyStatusThumb;
        /// <summary>
        /// Kept by SetEnemies so SetGaugeDamage can map each slot to its entry in the damage array.
        /// </summary>
        private Samurai.App.Common.cTowerData.cEnemyParty m_EnemyParty;

        public cPrefabControllerTowerUIWaveEnemyItem(aSceneController parentScene) : base(parentScene)
        {
        }

        public IEnumerator Create(int enemyCount, float statusThumScale)
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle bundle = resourceManager.Load("UI/Tower/UIWaveEnemyItem", false);
            while (bundle.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(bundle.Object, this, eLayer.UI_Over, string.Empty);
            bundle.Unload(false);
            // Slots are capped at five. For example, enemyCount 7 gives 5 slots and enemyCount 2
            // gives 2.
            int createCount = Mathf.Min(enemyCount, 5);
            this.m_EnemyThumb = new cPrefabControllerCommonEnemyThumb[createCount];
            yield return cPrefabControllerCommonEnemyThumb.createArray(base.ParentScene, this.m_EnemyThumb, eLayer.UI_Over, 1f, true);
            this.m_EnemyStatusThumb = new cPrefabControllerCommonUIHpGaugeThumb[createCount];
            // Gauge thumbs are built after the enemy thumbs because the enemy thumb array is
            // passed in to pair them.
            yield return cPrefabControllerCommonUIHpGaugeThumb.createArray(base.ParentScene, this.m_EnemyStatusThumb, this.m_EnemyThumb, eLayer.UI_Over, statusThumScale);
            cLinqExtention.ForEach<cPrefabControllerCommonUIHpGaugeThumb>(this.m_EnemyStatusThumb, delegate (cPrefabControllerCommonUIHpGaugeThumb x) {
                CSTransform.SetParent(x.Object, this.m_Grid.gameObject, true);
            });
            // Reposition must follow the reparenting, or the gauges keep their old layout.
            this.m_Grid.Reposition();
        }

        public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerTowerUIWaveEnemyItem[] array, eLayer layer = eLayer.UI, float statusThumScale = 1f)
        {
            // A null or empty array does nothing and loads no bundle.
            if (array != null)
            {
                if (array.Length != 0)
                {
                    cResourceManager resourceManager = parentScene.ResourceManager;
                    cAssetBundle bundle = resourceManager.Load("UI/Tower/UIWaveEnemyItem", false);
                    while (bundle.IsLoading)
                    {
                        yield return null;
                    }
                    int index = 0;
                    while (index < array.Length)
                    {
                        array[index] = new cPrefabControllerTowerUIWaveEnemyItem(parentScene);
                        // Rows built here always get five slots, whatever the party size.
                        // SetEnemies hides the unused ones.
                        array[index].m_EnemyThumb = new cPrefabControllerCommonEnemyThumb[5];
                        array[index].m_EnemyStatusThumb = new cPrefabControllerCommonUIHpGaugeThumb[5];
                        resourceManager.InstantiatePrefabUI(bundle.Object, array[index], layer, string.Empty);
                        // Rows are built one after another. Each waits for its thumbs before the
                        // next starts, and the shared bundle is unloaded only after the last row.
                        yield return cPrefabControllerCommonEnemyThumb.createArray(parentScene, array[index].m_EnemyThumb, layer, 1f, true);
                        yield return cPrefabControllerCommonUIHpGaugeThumb.createArray(parentScene, array[index].m_EnemyStatusThumb, array[index].m_EnemyThumb, layer, statusThumScale);
                        cLinqExtention.ForEach<cPrefabControllerCommonEnemyThumb>(array[index].m_EnemyThumb, delegate (cPrefabControllerCommonEnemyThumb x) {
                            // Enemy thumbs in these rows take no input.
                            x.setButtonMode(eBtnInputMode.NoInput);
                        });
                        array[index].SetHpThumParent();
                        index++;
                    }
                    bundle.Unload(false);
                }
            }
        }

        public void SetHpThumParent()
        {
            cLinqExtention.ForEach<cPrefabControllerCommonUIHpGaugeThumb>(this.m_EnemyStatusThumb, delegate (cPrefabControllerCommonUIHpGaugeThumb x) {
                CSTransform.SetParent(x.Object, this.m_Grid.gameObject, true);
            });
            this.m_Grid.Reposition();
        }

        public IEnumerator SetEnemies(Samurai.App.Common.cTowerData.cEnemyParty enemyParty)
        {
            ArrayList coroutineList = new ArrayList();
            this.m_EnemyParty = enemyParty;
            cEnemy[] enemies = enemyParty.BattleEnemys;
            // Walks every slot. For example, with 5 slots and 3 enemies, slots 0 to 2 are filled
            // and slots 3 and 4 lose their enemy and hide their gauge.
            for (int i = 0; i < this.m_EnemyThumb.Length; i++)
            {
                if (i < enemies.Length)
                {
                    this.m_EnemyStatusThumb[i].Show(0f);
                    this.m_EnemyThumb[i].setEnemyDetail(enemies[i], cPrefabControllerCommonEnemyThumb.DetailType.Element);
                    // Atlas loads are pooled and run together below instead of one by one.
                    cCoroutine.Pool(this.m_EnemyThumb[i].loadAtlas(), coroutineList, false);
                }
                else
                {
                    this.m_EnemyThumb[i].Enemy = null;
                    this.m_EnemyStatusThumb[i].Hide(0f);
                }
            }
            // Yields each frame until cCoroutine.Run returns false.
            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Gives one entry per slot, with null for empty slots, so its length is the slot count and
        /// not the enemy count.
        /// </summary>
        public cEnemy[] Enemies
        {
            get
            {
                return this.m_EnemyThumb.Select<cPrefabControllerCommonEnemyThumb, cEnemy>(delegate (cPrefabControllerCommonEnemyThumb x) {
                    return x.Enemy;
                }).ToArray<cEnemy>();
            }
        }

        public void SetGauge(float v)
        {
            // A ratio of 0 or less disables every slot's button, empty slots included.
            eBtnInputMode mode = (v > 0f) ? eBtnInputMode.Normal : eBtnInputMode.Disable;
            for (int i = 0; i < this.m_EnemyStatusThumb.Length; i++)
            {
                if (this.m_EnemyThumb[i].Enemy != null)
                {
                    // HP is HPMax times the ratio, truncated. For example, HPMax 1000 and v 0.255
                    // give HP 255.
                    this.m_EnemyThumb[i].Enemy.HP = (int) (this.m_EnemyThumb[i].Enemy.HPMax * v);
                }
                this.m_EnemyThumb[i].setButtonMode(mode);
                this.m_EnemyStatusThumb[i].SetGauge(v);
            }
        }

        public void SetGaugeDamage(int[] v)
        {
            // BattleIndexes maps slot i to its position in v. For example, with BattleIndexes {0,
            // 2} and v {100, 50, 300}, slot 1 takes 300 damage. At HPMax 1000 that gives HP 700
            // and a gauge of 0.7.
            int[] damageNums = this.m_EnemyParty.BattleIndexes;
            // Only as many slots as all three arrays cover are updated. The rest keep their gauge.
            int count = Mathf.Min(v.Length, this.m_EnemyThumb.Length, damageNums.Length);
            for (int i = 0; i < count; i++)
            {
                if (this.m_EnemyThumb[i].Enemy != null)
                {
                    this.m_EnemyThumb[i].Enemy.HP = this.m_EnemyThumb[i].Enemy.HPMax - v[damageNums[i]];
                    float hpRate = ((float) this.m_EnemyThumb[i].Enemy.HP) / ((float) this.m_EnemyThumb[i].Enemy.HPMax);
                    // Damage at or above HPMax gives a rate of 0 or less and disables that slot's
                    // button.
                    eBtnInputMode mode = (hpRate > 0f) ? eBtnInputMode.Normal : eBtnInputMode.Disable;
                    this.m_EnemyThumb[i].setButtonMode(mode);
                    this.m_EnemyStatusThumb[i].SetGauge(hpRate);
                }
            }
        }

        public IEnumerator ReleaseAtlas()
        {
            if (this.m_EnemyThumb != null)
            {
                ArrayList coroutineList = new ArrayList();
                // Null slots are skipped, and the releases run together until all finish.
                foreach (cPrefabControllerCommonEnemyThumb thumb in this.m_EnemyThumb)
                {
                    if (thumb != null)
                    {
                        cCoroutine.Pool(thumb.releaseAtlas(), coroutineList, false);
                    }
                }
                while (cCoroutine.Run(coroutineList, 50))
                {
                    yield return null;
                }
            }
        }

        public void Show()
        {
            // Shows this row and its enemy thumbs. The gauge thumbs are not touched here, so
            // SetEnemies decides their visibility.
            base.Show(0f);
            cLinqExtention.ForEach<cPrefabControllerCommonEnemyThumb>(this.m_EnemyThumb, delegate (cPrefabControllerCommonEnemyThumb x) {
                x.Show(0f);
            });
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            // Create and SetHpThumParent depend on this lookup.
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !this.IsPlaying)
            {
            }
        }
    }
}
