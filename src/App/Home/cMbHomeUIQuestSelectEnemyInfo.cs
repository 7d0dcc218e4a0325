/*
 * Fills the quest select enemy icons from the field data. SetFieldData clears every element, then
 * walks the random waves, the normal waves and the wave boss party in that order. For each enemy
 * found, it passes that enemy's data to each element.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
    [AddComponentMenu("Samurai/UI/QuestSelectEnemyInfo")]
    public class cMbHomeUIQuestSelectEnemyInfo : aMb
    {
        // ★★★ 敵アイコン ★★★
        [SerializeField] private cMbHomeUIQuestSelectEnemyInfoElement[] m_ElementInfo;

        cFieldData m_FieldData = null;

        //ユーザーデータを元にしたフィールドデータからクエストより＋ランダムウェーブの敵を取得してUIに表示
        public void SetFieldData(cFieldData field)
        {
            clearEnemyInfo();

            m_FieldData = field;

            if (m_FieldData == null) return;

            var info = cGameManager.GetInstance().ParamManager.QuestTable.get(m_FieldData.ID);
            // Both flags are read for the field's own difficulty from the quest table entry for
            // the field's ID.
            var waveOnly = info.getWaveOnly(m_FieldData.Difficulty);
            var hasWaveBoss = !(info.getWaveEnemyCount(m_FieldData.Difficulty) == 0);

            var count = m_FieldData.RandomEnemyCount;
            var hasEnemy = false;
            for (var i = 0; i < count; i++)
            {
                // True once any random wave has given at least one enemy that has enemy data.
                hasEnemy |= setEnemyParty(m_FieldData.getRandomEnemyParty(i));
            }

            // Normal waves are skipped only when the quest is wave-only on this difficulty and the
            // random waves already gave icons.
            if (!(waveOnly && hasEnemy))
            {
                // 通常ウェーブ
                var enemyCount = m_FieldData.EnemyCount;
                for (var normal = 0; normal < enemyCount; normal++)
                {
                    setEnemyParty(m_FieldData.getEnemyParty(normal));
                }
            }

            // ウェーブ（最終）
            if (hasWaveBoss)
            {
                // The boss party is found by the ID the quest gives for this difficulty.
                var id = info.getWaveBoss(m_FieldData.Difficulty);
                setEnemyParty(m_FieldData.getEnemyPartyByID(id));
            }
        }

        //敵のパーティーを取得してアイコンを表示
        private bool setEnemyParty(cEnemyParty party)
        {
            // Returns whether at least one enemy of the party had data; a null party and unknown
            // enemy IDs add nothing.
            if (party == null) return false;

            var buf = false;

            var enemyCount = party.getEnemies().Length;
            for (int i = 0; i < enemyCount; i++)
            {
                var enemyID = party.getEnemyID(i);
                var enemy = cGameManager.GetInstance().ParamManager.getEnemyData(enemyID);

                if (enemy == null) continue;

                setEnemyInfo(enemy);
                buf = true;
            }
            return buf;
        }

        private void clearEnemyInfo()
        {
            // Null elements in the inspector array are skipped here and when adding enemies.
            foreach (var item in m_ElementInfo)
            {
                if (item == null) continue;
                item.Clear();
            }
        }

        private void setEnemyInfo(cEnemyData enemyData)
        {
            foreach (var item in m_ElementInfo)
            {
                if (item == null) continue;
                item.SetEnemyOne(enemyData);
            }
        }
    }
}
