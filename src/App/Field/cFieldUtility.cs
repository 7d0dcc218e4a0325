/*
 * Static helpers for the field. They roll who gets the first move in an encounter, map locked
 * chests and gates to the item that opens them, and gather the rare-item lists of a quest's stages
 * by loading each stage's field data in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
    class cFieldUtility {
        /// <summary>
        /// rnd runs from 0 to 99. With Life above 0, rnd below A gives Player and rnd below A+B
        /// gives Enemy. Example: with A=10 and B=5, rnd 12 gives Enemy and rnd 20 gives None. With
        /// Life 0 only the Enemy chance C applies.
        /// </summary>
        public static cEnemyParty.eAdvantage checkAdvantage() {
            int rnd    = Random.Range(0, 100);
            cKunoichi k = cGameManager.GetInstance().ParamManager.Player.Kunoichi;

            if (k.Life > 0) {
                if (rnd < cFieldData.PreemptParamA) {
                    return cEnemyParty.eAdvantage.Player;
                }
                else if (rnd < (cFieldData.PreemptParamA + cFieldData.PreemptParamB)) {
                    return cEnemyParty.eAdvantage.Enemy;
                }
            }
            else {
                if (rnd < cFieldData.PreemptParamC) {
                    return cEnemyParty.eAdvantage.Enemy;
                }
            }

            return cEnemyParty.eAdvantage.None;
        }

        /// <summary>
        /// Any object not listed, including every gate, gives None.
        /// </summary>
        public static eMobileItem getLockedTreasureKey(eFieldObject obj) {
            switch (obj) {
            case eFieldObject.LockedChest1: return eMobileItem.No034;
            case eFieldObject.LockedChest2: return eMobileItem.No035;
            case eFieldObject.LockedChest3: return eMobileItem.No036;
            case eFieldObject.LockedChest4: return eMobileItem.No037;
            }
            return eMobileItem.None;
        }

        /// <summary>
        /// Any object not listed, including every chest, gives None.
        /// </summary>
        public static eMobileItem getLockedGateKey(eFieldObject obj) {
            switch (obj) {
            case eFieldObject.LockedGate1: return eMobileItem.No038;
            case eFieldObject.LockedGate2: return eMobileItem.No039;
            case eFieldObject.LockedGate3: return eMobileItem.No040;
            case eFieldObject.LockedGate4: return eMobileItem.No041;
            }
            return eMobileItem.None;
        }

        /// <summary>
        /// A coroutine that appends to the caller's list, so results are complete only after it
        /// finishes. For a continuous quest, stage IDs are taken as consecutive: id 105 at Stage 3
        /// gives top 103, and it loads up to getLast(id).ID one stage at a time.
        /// </summary>
        public static IEnumerator getRareItemList(eQuestDifficulty difficulty, int id, List<cItem> list) {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestTable table    = pm.QuestTable;
            cQuestInfomation info = table.get(id);

            if (info.Continuous) {
                int top = id - info.Stage + 1;
                int end = table.getLast(id).ID;
                for (int i = top; i <= end; i++) {
                    cFieldData data = new cFieldData();
                    yield return cGameManager.StartCoroutine(pm.loadFieldData(data, i));
                    data.addRareItem(difficulty, list);
                }
            }
            else
            {
                cFieldData data = new cFieldData();
                yield return cGameManager.StartCoroutine(pm.loadFieldData(data, id));
                data.addRareItem(difficulty, list);
            }
        }
    }
}
