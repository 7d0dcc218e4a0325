/*
 * Publishes the next client version to check, as a constant.
 */
using System;

using UnityEngine;

namespace Samurai.App.Common
{
    //次のクライアント確認バージョン
    public class cClientVersion
    {
        public const string Version = "1.0.1";
    }
}
