/*
 * Base controller for battle effect prefabs. Awake calls ShowInit, Start calls InitializeEnd, and
 * Update only returns early. The virtual getAssetName returns "UIBattleEffect", which derived
 * effect classes override with their own asset names.
 */
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIBattleEffect : aPrefabController
	{
		public cPrefabControllerBattleUIBattleEffect(aSceneController parentScene) : base(parentScene)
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

		public virtual string getAssetName()
		{
			return "UIBattleEffect";
		}
	}
}
