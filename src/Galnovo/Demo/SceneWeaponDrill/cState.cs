/*
 * Adds a tap-skip flag, Touch, to the shared scene state. A new state starts with skip set to
 * None, and Touch defaults to None.
 */
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponDrill
{
    class cState : cSceneState
    {
        /// <summary>
        /// 操作タップによる演出スキップの管理
        /// </summary>
        public eTouch Touch { get; set; }
        /// <summary>
        /// 操作タップでの演出スキップが可能かどうかの判定
        /// </summary>
        public enum eTouch
        {
            None,
            Standby,
            Done,
        }

        public cState()
            : base(eSkip.None)
        {
        }
    }
}
