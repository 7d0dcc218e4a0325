namespace Samurai.App.Common {
	/// <summary>
	/// トラップ情報
	/// </summary>
	[System.Serializable]
	public class cTrapStatus {

		#region フィールド
		private float m_Atk;
		private float m_Def;
		private float m_MAtk;
		private float m_MDef;
		private float m_Agi;
		private float m_Luck;
		private float m_Faith;
		private float m_Care;
		private float m_Sp_Atk;
		private float m_Sp_Def;
		private float m_Sp_MAtk;
		private float m_Sp_MDef;
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public cTrapStatus() {
			this.Reset();
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset() {
			// 1 is the neutral multiplier, meaning no reduction.
			m_Atk		= 1;
			m_Def		= 1;
			m_MAtk		= 1;
			m_MDef		= 1;
			m_Agi		= 1;
			m_Luck		= 1;
			m_Faith		= 1;
			m_Care		= 1;
			m_Sp_Atk	= 1;
			m_Sp_Def	= 1;
			m_Sp_MAtk	= 1;
			m_Sp_MDef	= 1;
		}

		#region 属性
		/// <summary>
		/// 物理攻撃
		/// </summary>
		public float Atk {
			get {
				return m_Atk;
			}
			set {
				// Values are clamped at 0 so repeated reductions cannot turn a stat negative.
				this.m_Atk = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 物理防御
		/// </summary>
		public float Def {
			get {
				return m_Def;
			}
			set {
				this.m_Def = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 法術攻撃
		/// </summary>
		public float MAtk {
			get {
				return m_MAtk;
			}
			set {
				this.m_MAtk = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 法術防御
		/// </summary>
		public float MDef {
			get {
				return m_MDef;
			}
			set {
				this.m_MDef = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 素早さ
		/// </summary>
		public float Agi {
			get {
				return m_Agi;
			}
			set {
				this.m_Agi = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 運
		/// </summary>
		public float Luck {
			get {
				return m_Luck;
			}
			set {
				this.m_Luck = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 信心
		/// </summary>
		public float Faith {
			get {
				return m_Faith;
			}
			set {
				this.m_Faith = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 回復力
		/// </summary>
		public float Care {
			get {
				return m_Care;
			}
			set {
				this.m_Care = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 闘法物理攻撃
		/// </summary>
		public float Sp_Atk {
			get {
				return m_Sp_Atk;
			}
			set {
				this.m_Sp_Atk = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 闘法物理防御
		/// </summary>
		public float Sp_Def {
			get {
				return m_Sp_Def;
			}
			set {
				this.m_Sp_Def = value > 0f ? value : 0f;
			}
		}

		/// <summary>
		/// 闘法法術攻撃
		/// </summary>
		public float Sp_MAtk {
			get {
				return m_Sp_MAtk;
			}
			set {
				this.m_Sp_MAtk = value > 0f ? value : 0f;
			}
		}
		
		/// <summary>
		/// 闘法法術防御
		/// </summary>
		public float Sp_MDef {
			get {
				return m_Sp_MDef;
			}
			set {
				this.m_Sp_MDef = value > 0f ? value : 0f;
			}
		}
		#endregion

		/// <summary>
		/// 物理攻撃低下
		/// </summary>
		/// <param name="percent"> 低下割合(%) </param>
		public void decAttack(int percent) {
			// A percentage comes off the multiplier additively: two 30% drops from 1 leave 0.4,
			// not 0.49.
			float s = percent * 0.01f;
			this.Atk		-= s;
			this.Sp_Atk		-= s;
		}

		/// <summary>
		/// 法術攻撃低下
		/// </summary>
		/// <param name="percent"> 低下割合(%) </param>
		public void decMagicAttack( int percent )
		{
			float s		= percent * 0.01f;
			this.MAtk	-= s;
			this.Sp_MAtk	-= s;
		}

		/// <summary>
		/// 素早さ低下
		/// </summary>
		/// <param name="percent"> 低下割合(%) </param>
		public void decAgility(int percent) {
			float s = percent * 0.01f;
			this.Agi -= s;
		}

		/// <summary>
		/// 全パラメータ低下
		/// </summary>
		/// <param name="percent"> 低下割合(%) </param>
		public void decAll(int percent) {
			// Every stat, including the Sp_ ones, is reduced by the same amount.
			float s = percent * 0.01f;
			this.Atk		-= s;
			this.Def		-= s;
			this.MAtk		-= s;
			this.MDef		-= s;
			this.Agi		-= s;
			this.Luck		-= s;
			this.Faith		-= s;
			this.Care		-= s;
			this.Sp_Atk		-= s;
			this.Sp_Def		-= s;
			this.Sp_MAtk	-= s;
			this.Sp_MDef	-= s;
		}

		/// <summary>
		/// コピー
		/// </summary>
		/// <param name="src"> コピー元 </param>
		public void copy(cTrapStatus src) {
			if(src == null) {

				// ヌルならリセット
				this.Reset();

			} else {

				// コピー
				m_Atk			= src.m_Atk;
				m_Def			= src.m_Def;
				m_MAtk			= src.m_MAtk;
				m_MDef			= src.m_MDef;
				m_Agi			= src.m_Agi;
				m_Luck			= src.m_Luck;
				m_Faith			= src.m_Faith;
				m_Care			= src.m_Care;
				m_Sp_Atk		= src.m_Sp_Atk;
				m_Sp_Def		= src.m_Sp_Def;
				m_Sp_MAtk		= src.m_Sp_MAtk;
				m_Sp_MDef		= src.m_Sp_MDef;
			}
		}

	}
}
