/*
 * In Awake, locates the home scene's Kunoichi0, Komainu and Camera objects by name under this
 * object and exposes them read-only. The other lifecycle methods only forward to the base
 * controller.
 */
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Home main.
	/// </summary>
	[AddComponentMenu("Samurai/Actor Controller/Home/HomeMain")]
    public class cMbActorControllerHomeHomeMain : aMbActorController
    {
		private GameObject m_Kunoichi;
		public GameObject Kunoichi{
			get{ return m_Kunoichi;}
		}
		private GameObject m_Komainu;
		public GameObject Komainu{
			get{ return m_Komainu;}
		}
		private GameObject m_Camera;
		public GameObject Camera{
			get{ return m_Camera;}
		}

	#region Monobehavior Function 
		public override void Awake() {
			base.Awake();
			// The lookups run after base.Awake, so these properties are null until Awake has run.
			m_Kunoichi = CSTransform.SearchObjectFromName(gameObject, "Kunoichi0");
			m_Komainu = CSTransform.SearchObjectFromName(gameObject, "Komainu");
			m_Camera = CSTransform.SearchObjectFromName(gameObject, "Camera");
		}

		public override void Start() {
			base.Start();
		}
		// Update is called once per frame
		public override void Update() {
			base.Update();
		}
		public override void FixedUpdate() {
			base.FixedUpdate();
		}
	#endregion
    }
}
