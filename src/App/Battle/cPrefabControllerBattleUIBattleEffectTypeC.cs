/*
 * Battle effect controller with the same Awake, Start and Update as its base. Its single
 * difference is getAssetName, which returns "UIBattleEffectTypeC" rather than the base asset name.
 */
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIBattleEffectTypeC : cPrefabControllerBattleUIBattleEffect
	{
		public cPrefabControllerBattleUIBattleEffectTypeC(aSceneController parentScene) : base(parentScene)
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
			return "UIBattleEffectTypeC";
		}
	}
}
