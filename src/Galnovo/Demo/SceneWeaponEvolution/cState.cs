using UnityEngine;

namespace Galnovo.Demo.SceneWeaponEvolution
{
	class cState : Common.cSceneState
	{
		public cState():base(eSkip.None)
		{
		}

		public eTouch Touch { get; set; }

		public enum eTouch
		{
			None,
			Standby,
			Done,
		}
	}// class State
}// namespace Galnovo.Demo
