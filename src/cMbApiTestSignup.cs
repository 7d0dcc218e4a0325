/*
 * Test scene that spins a yellow cube and draws an on-screen window whose buttons each start a
 * coroutine calling one server endpoint and store the parsed result in a field that the window
 * displays. The calls depend on each other in order: register yields the device id, accesstoken
 * sends that id to get a token, and signup, signin and home send the token in an Authorization
 * header. Every coroutine writes the shared m_Status, m_Error, m_Header and m_Body, so whichever
 * request finishes last overwrites what the window shows. Coroutines are started by string name,
 * so renaming a method breaks its button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;



/// <summary>
/// シーンの制御を司るスクリプト.
/// </summary>
public class cMbApiTestSignup : MonoBehaviour
{
	/// <summary>
	/// Cube.
	/// </summary>
	private GameObject m_Cube;

	/// <summary>
	/// Insets the window 32 pixels from each screen edge using the screen size when the component
	/// is created, e.g. 1280x720 gives a 1216x656 window at (32,32).
	/// </summary>
	private Rect m_WindowRect = new Rect(32, 32, Screen.width-64, Screen.height-64);
	private Vector2 m_WindowScroll = new Vector2(0, 0);

	private string m_Host = "api-server.example";
	private int m_Port = 8192;
	/// <summary>
	/// Stays 0 until a response carries a STATUS header; each coroutine parses JSON only when this
	/// equals 200.
	/// </summary>
	private int m_Status = 0;
	/// <summary>
	/// Overwritten only when a request reports an error, so an older error stays visible after a
	/// later success.
	/// </summary>
	private string m_Error = string.Empty;
	private string m_Header = string.Empty;
	private string m_Body = string.Empty;
	/// <summary>
	/// Filled from the register response and sent by auth_accesstoken.
	/// </summary>
	private string m_DeviceId = string.Empty;
	/// <summary>
	/// Filled by auth_accesstoken and sent by signup, signin and home; until then those requests
	/// carry only the prefix with an empty token.
	/// </summary>
	private string m_AccessToken = string.Empty;
	private long m_ExpiresIn = 0;
	
	private bool m_IsCreated = false;
	private string m_LastSignedInAt = string.Empty;

	private string m_PlayerName = string.Empty;


	/// <summary>
	/// シーンの初期化.
	/// </summary>
	void Start()
	{
		// プリミティブで生成したキューブを原点に配置.
		m_Cube = GameObject.CreatePrimitive( PrimitiveType.Cube );
		m_Cube.transform.position = new Vector3( 0.0f, 1.0f, 0.0f );
		m_Cube.transform.localScale = new Vector3( 1.0f, 2.0f, 3.0f );
		m_Cube.GetComponent<Renderer>().material.color = Color.yellow;

		// コルーチンの開始.
		StartCoroutine( "rotateCube" );
	}
	
	/// <summary>
	/// フレームレートの更新.
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// Cubeを回転させるコルーチン
	/// </summary>
	IEnumerator rotateCube()
	{
		while( true )
		{
			// キューブを回転させる.
			float	dTime = Time.deltaTime;
			// Scaling by deltaTime makes these rates degrees per second around world axes,
			// independent of frame rate: a 0.5 s frame turns 8, 16 and 4 degrees.
			m_Cube.transform.Rotate( 16 * dTime, 32 * dTime, 8 * dTime, Space.World);

			// 1フレーム休み.
			yield return null;
		}
	}

	void OnGUI()
	{
		// The returned rect is stored back so the window keeps its position across GUI passes.
		m_WindowRect = GUI.Window(0, m_WindowRect, this.GuiWindow, "MAIN MENU");
	}

	/// <summary>
	/// Lays out header, button and status rows inside a scroll view; each button click starts a new
	/// coroutine, and the label beside it shows the field that coroutine fills.
	/// </summary>
	void GuiWindow(int winId)
	{
		m_WindowScroll = GUILayout.BeginScrollView(m_WindowScroll);


		GUILayout.Space(16);
		GUILayout.BeginHorizontal();
		GUILayout.Space(16);

		GUILayout.Box("HOST");
		GUILayout.Space(16);
		GUILayout.Label(m_Host);
		GUILayout.Space(16);

		GUILayout.Box("PORT");
		GUILayout.Space(16);
		GUILayout.Label(m_Port.ToString());

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		
		if(GUILayout.Button("auth/register"))
		{
			StartCoroutine("auth_register");
		}
		GUILayout.Space(16);
		GUILayout.Label(m_DeviceId);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		
		if(GUILayout.Button("auth/accesstoken"))
		{
			StartCoroutine("auth_accesstoken");
		}
		GUILayout.Space(16);
		GUILayout.Label(m_AccessToken + " (" + m_ExpiresIn + ")");

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		
		if(GUILayout.Button("api/v1/player/signup"))
		{
			StartCoroutine("player_signup");
		}
		GUILayout.Space(16);
		GUILayout.Label(m_IsCreated.ToString());

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		
		if(GUILayout.Button("api/v1/player/signin"))
		{
			StartCoroutine("player_signin");
		}
		GUILayout.Space(16);
		GUILayout.Label(m_LastSignedInAt);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		
		if(GUILayout.Button("api/v1/home/home"))
		{
			StartCoroutine("home_home");
		}
		GUILayout.Space(16);
		GUILayout.Label(m_PlayerName);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.Space(16);


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);

		GUILayout.Box("STATUS");
		GUILayout.Space(16);
		GUILayout.Label(m_Status.ToString());

		GUILayout.Space(16);
		GUILayout.Box("ERROR");
		GUILayout.Space(16);
		GUILayout.Label(m_Error);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		// Both fields are editable, but the next completed request replaces whatever was typed.
		m_Header = GUILayout.TextArea(m_Header);
		GUILayout.Space(16);
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Space(16);
		m_Body = GUILayout.TextField(m_Body);
		GUILayout.Space(16);
		GUILayout.EndHorizontal();



		GUILayout.Space(16);

		GUILayout.EndScrollView();
	}


	/// <summary>
	/// auth/register.
	/// </summary>
	IEnumerator auth_register()
	{
		// The URL comes from the host and port fields, so changing either redirects every
		// endpoint.
		string url = "http://" + m_Host + ":" + m_Port + "/auth/register";

		Dictionary<string, string> headers = new Dictionary<string, string>();

		headers.Add("Content-type", "application/json; charset=utf-8");
		headers.Add("HTTP_X_DEVICE_APPLICATIONVERSION", "2100.10.10-10.10.10");
		headers.Add("HTTP_X_DEVICE_DLCVERSION", "0.01");
		headers.Add("User-Agent", "Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26 (KHTML, like Gecko) Version/6.0 Mobile/1");

		Dictionary<string, object> req = new Dictionary<string, object>();
		req.Add("udid", "xxxxx-xxxxx-xxxxx-xxxxx");
		req.Add("secret_key", "xxxxx-xxxxx-xxxxx-xxxxx");

		string json = MiniJSON.Json.Serialize(req);
		// The JSON request is sent as ASCII bytes; a non-null body makes WWW send a POST.
		byte[] body = new ASCIIEncoding().GetBytes(json);

		using(WWW www = new WWW(url, body, headers))
		{
			// Suspends the coroutine until the request finishes, with or without error.
			yield return www;

			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				// The second space-separated token is the code, so "HTTP/1.1 200 OK" sets m_Status
				// to 200.
				string[] starray = www.responseHeaders["STATUS"].Split(' ');
				m_Status = int.Parse(starray[1]);
			}

			if(!string.IsNullOrEmpty(www.error))
			{
				m_Error = www.error;
			}

			// Rebuilds the header text as one "key = value" line per response header.
			m_Header = string.Empty;
			if(www.responseHeaders.Count > 0)
			{
				foreach(KeyValuePair<string, string> entry in www.responseHeaders)
				{
					m_Header += entry.Key + " = " + entry.Value + "\n";
				}
			}

			m_Body = www.text;

			if(m_Status == 200)
			{
				Dictionary<string, object> res = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);

				if(res.ContainsKey("device_id"))
				{
					m_DeviceId = (string)res["device_id"];
				}
			}
		}

		yield return null;
	}


	/// <summary>
	/// auth/accesstoken.
	/// </summary>
	IEnumerator auth_accesstoken()
	{
		string url = "http://" + m_Host + ":" + m_Port + "/auth/accesstoken";

		Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{"Content-type", "application/json; charset=utf-8"},
			{"HTTP_X_DEVICE_APPLICATIONVERSION", "2100.10.10-10.10.10"},
			{"HTTP_X_DEVICE_DLCVERSION", "0.01"},
			{"User-Agent", "Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26 (KHTML, like Gecko) Version/6.0 Mobile/1"}
		};

		Dictionary<string, object> req = new Dictionary<string, object>
		{
			{"device_id", m_DeviceId},
			{"secret_key", "xxxxx-xxxxx-xxxxx-xxxxx"}
		};
		string json = MiniJSON.Json.Serialize(req);
		byte[] body = Encoding.ASCII.GetBytes(json);

		using(WWW www = new WWW(url, body, headers))
		{
			yield return www;

			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				string[] starray = www.responseHeaders["STATUS"].Split(' ');
				m_Status = int.Parse(starray[1]);
			}

			if(!string.IsNullOrEmpty(www.error))
			{
				m_Error = www.error;
			}

			m_Header = string.Empty;
			if(www.responseHeaders.Count > 0)
			{
				foreach(KeyValuePair<string, string> entry in www.responseHeaders)
				{
					m_Header += entry.Key + " = " + entry.Value + "\n";
				}
			}

			m_Body = www.text;

			if(m_Status == 200)
			{
				Dictionary<string, object> res = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);
				object valueObject;

				// アクセストークン.
				if(res.TryGetValue("access_token", out valueObject) == true)
				{
					m_AccessToken = (string)valueObject;
				}

				// アクセストークンの有効時間.
				if(res.TryGetValue("expires_in", out valueObject) == true)
				{
					// The cast expects the parser's integer type, long.
					m_ExpiresIn = (long)valueObject;
				}
			}
		}

		yield return null;
	}


	/// <summary>
	/// api/v1/player/signup.
	/// </summary>
	IEnumerator player_signup()
	{
		string url = "http://" + m_Host + ":" + m_Port + "/api/v1/player/signup";

		Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{"Content-type", "application/json; charset=utf-8"},
			{"HTTP_X_DEVICE_APPLICATIONVERSION", "2100.10.10-10.10.10"},
			{"HTTP_X_DEVICE_DLCVERSION", "0.01"},
			{"User-Agent", "Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26 (KHTML, like Gecko) Version/6.0 Mobile/1"}
		};
		// The Authorization value is a fixed prefix followed by the token from auth_accesstoken.
		headers.Add("Authorization", "galnovo " + m_AccessToken);

		Dictionary<string, object> req = new Dictionary<string, object>
		{
			{"name", "TestName"}
		};
		string json = MiniJSON.Json.Serialize(req);
		byte[] body = Encoding.ASCII.GetBytes(json);

		using(WWW www = new WWW(url, body, headers))
		{
			yield return www;

			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				string[] starray = www.responseHeaders["STATUS"].Split(' ');
				m_Status = int.Parse(starray[1]);
			}

			if(!string.IsNullOrEmpty(www.error))
			{
				m_Error = www.error;
			}

			m_Header = string.Empty;
			if(www.responseHeaders.Count > 0)
			{
				foreach(KeyValuePair<string, string> entry in www.responseHeaders)
				{
					m_Header += entry.Key + " = " + entry.Value + "\n";
				}
			}

			m_Body = www.text;

			if(m_Status == 200)
			{
				Dictionary<string, object> res = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);

				// すでに作成されていた場合はfalse、今回作成された場合はtrueが入ってくる.
				try
				{
					m_IsCreated = (bool)res["is_created"];
				}
				catch(KeyNotFoundException)
				{
					m_IsCreated = false;
				}
			}
		}

		yield return null;
	}


	/// <summary>
	/// api/v1/player/signin.
	/// </summary>
	IEnumerator player_signin()
	{
		string url = "http://" + m_Host + ":" + m_Port + "/api/v1/player/signin";

		Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{"Content-type", "application/json; charset=utf-8"},
			{"HTTP_X_DEVICE_APPLICATIONVERSION", "2100.10.10-10.10.10"},
			{"HTTP_X_DEVICE_DLCVERSION", "0.01"},
			{"User-Agent", "Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26 (KHTML, like Gecko) Version/6.0 Mobile/1"}
		};
		headers.Add("Authorization", "galnovo " + m_AccessToken);

		// An empty JSON object keeps a non-null body, so this stays a POST.
		byte[] body = Encoding.ASCII.GetBytes("{}");

		using(WWW www = new WWW(url, body, headers))
		{
			yield return www;

			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				string[] starray = www.responseHeaders["STATUS"].Split(' ');
				m_Status = int.Parse(starray[1]);
			}

			if(!string.IsNullOrEmpty(www.error))
			{
				m_Error = www.error;
			}

			m_Header = string.Empty;
			if(www.responseHeaders.Count > 0)
			{
				foreach(KeyValuePair<string, string> entry in www.responseHeaders)
				{
					m_Header += entry.Key + " = " + entry.Value + "\n";
				}
			}

			m_Body = www.text;

			if(m_Status == 200)
			{
				Dictionary<string, object> res = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);

				// 最終ログイン時刻.
				try
				{
					m_LastSignedInAt = (string)res["last_signed_in_at"];
				}
				catch(KeyNotFoundException)
				{
					m_LastSignedInAt = string.Empty;
				}
			}
		}

		yield return null;
	}


	/// <summary>
	/// api/v1/home/home.
	/// </summary>
	IEnumerator home_home()
	{
		string url = "http://" + m_Host + ":" + m_Port + "/api/v1/home/home";

		Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{"Content-type", "application/json; charset=utf-8"},
			{"HTTP_X_DEVICE_APPLICATIONVERSION", "2100.10.10-10.10.10"},
			{"HTTP_X_DEVICE_DLCVERSION", "0.01"},
			{"User-Agent", "Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26 (KHTML, like Gecko) Version/6.0 Mobile/1"}
		};
		headers.Add("Authorization", "galnovo " + m_AccessToken);

		// A null body makes WWW send a GET with these headers.
		using(WWW www = new WWW(url, null, headers))
		{
			yield return www;

			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				string[] starray = www.responseHeaders["STATUS"].Split(' ');
				m_Status = int.Parse(starray[1]);
			}

			if(!string.IsNullOrEmpty(www.error))
			{
				m_Error = www.error;
			}

			m_Header = string.Empty;
			if(www.responseHeaders.Count > 0)
			{
				foreach(KeyValuePair<string, string> entry in www.responseHeaders)
				{
					m_Header += entry.Key + " = " + entry.Value + "\n";
				}
			}

			m_Body = www.text;

			if(m_Status == 200)
			{
				Dictionary<string, object> res = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);

				if(res.ContainsKey("player"))
				{
					// The name sits inside the nested "player" object, not at the top level.
					Dictionary<string, object> player = (Dictionary<string, object>)res["player"];

					// プレイヤー名前.
					if(player.ContainsKey("name"))
					{
						m_PlayerName = (string)player["name"];
					}
				}
			}
		}

		// The coroutine finishes one frame after the response has been handled.
		yield return null;
	}

}
