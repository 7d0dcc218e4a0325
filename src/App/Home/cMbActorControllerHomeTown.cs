/*
 * Finds the home town's camera, start point and five facility anchors among this actor's objects
 * by name during Awake, and exposes them through read-only accessors. Start, Update and
 * FixedUpdate only forward to the base controller.
 */
namespace Samurai.App.Home
{
	/** 
	 * @brief ホームの街で使用するツクリモノ
	 */
	[UnityEngine.AddComponentMenu("Samurai/Actor Controller/Home/Town")]
	public class cMbActorControllerHomeTown : aMbActorController 
	{
		#region プロパティ
		private const int FACILITY_NUM = 5;
		/// <summary>
		/// Holds null until Awake has run, as do StartPos and every FacilityPos slot.
		/// </summary>
		public UnityEngine.GameObject Camera { get{ return m_Camera; } }
		public UnityEngine.GameObject StartPos { get{ return m_StartPos; } }
		/// <summary>
		/// Valid indices are 0 to FACILITY_NUM-1 (0 to 4), in the order Awake fills them; any other
		/// index throws IndexOutOfRangeException.
		/// </summary>
		public UnityEngine.GameObject FacilityPos( int index ){ return m_FacilityPos[index]; }
		#endregion

		#region メンバ変数
		private UnityEngine.GameObject			m_Camera = null;
		private UnityEngine.GameObject			m_StartPos = null;
		private UnityEngine.GameObject[]		m_FacilityPos = new UnityEngine.GameObject[FACILITY_NUM];
		#endregion

		// コールバック
		public override void Awake()
		{
			// Base setup runs before the name searches.
			base.Awake();
		
			// 検索
			m_Camera		= CSTransform.SearchObjectFromName( this.gameObject, "Camera" );
			m_StartPos		= CSTransform.SearchObjectFromName( this.gameObject, "StartPos" );
			
			// Array order fixes the FacilityPos indices: 0 Smith, 1 Pharmacy, 2 Store, 3 Market, 4
			// Casino. Adding a facility means raising FACILITY_NUM as well.
			m_FacilityPos[0]	= CSTransform.SearchObjectFromName( this.gameObject, "Smith" );
			m_FacilityPos[1]	= CSTransform.SearchObjectFromName( this.gameObject, "Pharmacy" );
			m_FacilityPos[2]	= CSTransform.SearchObjectFromName( this.gameObject, "Store" );
			m_FacilityPos[3]	= CSTransform.SearchObjectFromName( this.gameObject, "Market" );
			m_FacilityPos[4]	= CSTransform.SearchObjectFromName( this.gameObject, "Casino" );
		}
		public override void Start()
		{
			base.Start();
		}
		public override void Update()
		{
			base.Update();
		}
		public override void FixedUpdate()
		{
			base.FixedUpdate();
		}

	}
}
