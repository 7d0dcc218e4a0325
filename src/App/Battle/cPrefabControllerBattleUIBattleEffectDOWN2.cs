/*
 * Battle effect controller whose lifecycle methods match the base class step for step. Only
 * getAssetName differs: it returns "UIBattleEffectDOWN2" instead of the base asset name.
 */
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIBattleEffectDOWN2 : cPrefabControllerBattleUIBattleEffect
	{
		public cPrefabControllerBattleUIBattleEffectDOWN2(aSceneController parentScene) : base(parentScene)
		{
		}

		public override void Awake()
		{
			base.ShowInit();
		}

		public override void Start()
		{
			base.InitializeEnd();
		}

		public override void Update()
		{
			if (!base.IsInitialize)
			{
				return;
			}
			if (base.IsPlaying)
			{
				return;
			}
		}

		public override string getAssetName()
		{
			return "UIBattleEffectDOWN2";
		}
	}
}
