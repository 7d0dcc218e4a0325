using UnityEngine;


namespace Samurai.App.Battle
{
	/// <summary>
	/// Component for the active battle actor; every Unity callback only forwards to the base
	/// controller, so all behaviour lives there.
	/// </summary>
	[AddComponentMenu("Samurai/Actor Controller/Battle/Active")]
	public class cMbActorControllerBattleActive : aMbActorController
	{

		public override void Awake ()
		{
			base.Awake();
			return;
		}

		// Use this for initialization
		public override void Start ()
		{
			base.Start();
			return;
		}

		// Update is called once per frame
		public override void Update ()
		{
			base.Update();
			return;
		}

		public override void FixedUpdate ()
		{
			base.FixedUpdate();
		}
	};
}
