namespace Samurai.UI
{
	using UnityEngine;

	/// <summary>
	/// スプライト色変更
	/// <para>任意のオブジェクト以下にあるスプライトにアタッチしてあげると、
	/// カラーを指定したのに変更してくれる</para>
	/// </summary>
	[AddComponentMenu("Samurai/UI/SpriteColorChanger")]
	public class cMbUISpriteColorChanger : aMbUIControl
	{
		/// <summary>
		/// 変更後の色
		/// </summary>
		public Color m_Color = Color.white;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Start()
		{
			SetColor(this.gameObject);
		}
		
		/// <summary>
		/// サブオブジェクト、サブサブオブジェクト 
		/// にあるスプライト
		/// の色を変更する
		/// </summary>
		/// <param name="obj"> 変更対象の親オブジェクト </param>
		public void SetColor(GameObject obj)
		{
			// Every sprite in the whole subtree gets the same colour, including one on obj itself.
			UISprite s = obj.GetComponent<UISprite>();
			
			if( s != null ) {
				s.color = m_Color;	// スプライト色設定
			}

			// Recursion goes as deep as the hierarchy, so a very deep tree means deep recursion.
			foreach( Transform child in obj.transform ) {
				SetColor(child.gameObject);	//再帰的に探す
			}
		}
	}
}
