using UnityEngine;

/// <summary>
/// Test listener that takes one hit, losing one HP and getting pushed, until Hit is cleared from
/// outside.
/// </summary>
public class cGemListener : MonoBehaviour
{
	private Rigidbody2D m_Body;
	private bool        m_Hit;
	private int			m_HP;

	// Use this for initialization
	void Start ()
	{
		m_Body = GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Check( Vector2 v )
	{
		// Further hits are ignored until Hit is reset to false.
		if( !m_Hit )
		{
			m_Hit = true;
			m_HP--;
			m_Body.AddForce( v );
		}
	}

	public bool Hit
	{
		get{ return m_Hit; }
		set{ m_Hit = value; }
	}

	public int HP
	{
		get{ return m_HP; }
		set { m_HP = value; }
	}
}
