/*
 * One method receives the whole list of gacha entries, and the other receives a single entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai
{
    public interface iGachaInfoCallback
    {
        void InitGachaInfo(List<Samurai.App.Common.cGachaOperationData.cGachaListData> gachaList);
        void GetGachaInfo(Samurai.App.Common.cGachaOperationData.cGachaListData data);
    }
}
