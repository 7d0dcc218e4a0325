/*
 * Two small TCP chat clients for debugging. Each connects to a fixed host and port, sends text and
 * keeps the last 50 received lines. connect must succeed before sendText or the receive loop do
 * anything. coroutine is meant to run as a Unity coroutine: it checks once a second until
 * connected, then polls every half second while connected. cTestChat reassembles raw bytes up to a
 * newline and decodes them as UTF-8. cTestChat_1 reads whole lines through a StreamReader and
 * writes through a StreamWriter.
 */
namespace Samurai.SDebug {

	#region Class
	public class cTestChat {
		/// <summary>
		/// Cap on kept log entries; older entries are dropped from the front.
		/// </summary>
		private const	int				MAX_LINE		= 50;
		// state.
		private bool m_Initialized = false;

		// Tcp socket.
		private System.Net.Sockets.TcpClient m_Socket = null;

		// Network stream.
		private System.Net.Sockets.NetworkStream m_Stream = null;

		// Log.
		private System.Collections.Generic.List<string> m_Log = null;

		// IP address.
		private string m_Address = "chat-server.example";

		// Port.
		private int m_Port = 8888;

		// Encoding.
		private System.Text.Encoding m_Encode = System.Text.Encoding.UTF8;

		// Property.
		public bool isConnect { get { return this.m_Initialized; } }

		// Constructor.
		public cTestChat () {
			this.m_Log = new System.Collections.Generic.List<string>();
		}

		// Connect.
		public void connect () {
			// Repeated calls while connected do nothing.
			if (this.m_Initialized) return;
			try {
				// The TcpClient constructor connects synchronously; any failure goes to the catch,
				// which leaves m_Initialized false so later calls stay inert.
				this.m_Socket = new System.Net.Sockets.TcpClient(this.m_Address, this.m_Port);
				Debug.Log(string.Format("remote:({0}:{1}), local:({2}:{3})",
						((System.Net.IPEndPoint)this.m_Socket.Client.RemoteEndPoint).Address, ((System.Net.IPEndPoint)this.m_Socket.Client.RemoteEndPoint).Port,
						((System.Net.IPEndPoint)this.m_Socket.Client.LocalEndPoint).Address, ((System.Net.IPEndPoint)this.m_Socket.Client.LocalEndPoint).Port));
				this.m_Stream = this.m_Socket.GetStream();
				this.m_Initialized = true;
			}
			catch (System.Exception ex) {
				Debug.LogError (ex);
			}
		}

		// Close connection.
		public void disconnect () {
			if (this.m_Initialized) {
				// Stream is closed before the socket, and the flag is cleared so coroutine returns
				// to waiting.
				this.m_Stream.Close();
				this.m_Socket.Close();
				this.m_Initialized = false;
			}
			Debug.Log("disconnect");
		}

		// Res message log maintenance.
		public System.Collections.IEnumerator coroutine () {
			while (true) {
				// waiting for connetion.
				while (! this.m_Initialized) yield return new UnityEngine.WaitForSeconds (1.0f);
				while (this.m_Initialized) {
					// Reading only when data is buffered keeps Read from blocking the Unity main
					// thread on an idle connection.
					if (this.m_Stream.DataAvailable) {
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						byte[] resBytes = new byte[1024];
						int resSize = 0;
						// Reads in chunks of up to 1024 bytes until nothing is buffered and the
						// last byte read is a newline, e.g. a 1500-byte message takes reads of
						// 1024 and 476.
						do {
							// Receive.
							resSize = this.m_Stream.Read (resBytes, 0, resBytes.Length);
							// MS write.
							ms.Write (resBytes, 0, resSize);
						}
						while (this.m_Stream.DataAvailable || resBytes[resSize - 1] != '\n');
						// GetBuffer can return an array longer than the data, so decoding is
						// bounded by ms.Length.
						string resMsg = this.m_Encode.GetString (ms.GetBuffer(), 0, (int)ms.Length);
						ms.Close();
						// Only trailing newlines are removed; several lines that arrive together
						// become one entry with newlines inside it.
						resMsg = resMsg.TrimEnd ('\n');
						this.m_Log.Add (resMsg);
						// Over Line.
						int over_line = this.m_Log.Count - MAX_LINE;
						// Example: at 52 entries the first 2 are removed, leaving 50.
						if (over_line > 0) this.m_Log.RemoveRange (0, over_line);
					}
					yield return new UnityEngine.WaitForSeconds (0.5f);
				}
			}
		}

		// Sending.
		public void sendText (string str) {
			if (! this.m_Initialized) return;
			// Appends the newline terminator that the receive loop waits for.
			byte[] sendBytes = this.m_Encode.GetBytes (str + '\n');
			this.m_Stream.Write (sendBytes, 0, sendBytes.Length);
		}

		// Get log.
		public string getLog () {
			string string_s = string.Empty;
			for (int i = 0 ; i < this.m_Log.Count ; i++) {
				// Each entry is followed by a newline, so a non-empty result ends with one.
				string_s += this.m_Log[i] + "\n";
			}
			return string_s;
		}
		// Clear log.
		public void clearLog () { this.m_Log.Clear(); }
	}

	/// <summary>
	/// Variant that relies on StreamReader and StreamWriter for line handling.
	/// </summary>
	public class cTestChat_1 {
		private const	int				MAX_LINE		= 50;
		// state.
		private bool m_Initialized = false;
		
		// Tcp socket.
		private System.Net.Sockets.TcpClient m_Socket = null;

		// Network stream.
		private System.Net.Sockets.NetworkStream m_Stream = null;

		// Stream writer.
		private System.IO.StreamWriter m_Writer = null;
		// Stream reader.
		private System.IO.StreamReader m_Reader = null;
		
		// Log.
		private System.Collections.Generic.List<string> m_Log = null;
		// IP address.
		private string m_Address = "dev-host.example";

		// Property.
		public bool isConnect { get { return this.m_Initialized; } }

		// Port.
		private int m_Port = 8888;

		// Constructor.
		public cTestChat_1 () {
			this.m_Log = new System.Collections.Generic.List<string>();
		}
		
		// Connect.
		public void connect () {
			if (this.m_Initialized) return;
			try {
				this.m_Socket = new System.Net.Sockets.TcpClient (this.m_Address, this.m_Port);
				this.m_Stream = this.m_Socket.GetStream();
				// Writer and reader wrap the same network stream.
				this.m_Writer = new System.IO.StreamWriter (this.m_Stream);
				this.m_Reader = new System.IO.StreamReader (this.m_Stream);
				this.m_Initialized = true;
				Debug.Log("connect");
			}
			catch (System.Exception ex) {
				Debug.LogError ("Init Error: " + ex);
			}
		}
		
		// Close connection.
		public void disconnect () {
			if (this.m_Initialized) {
				// Closing the writer closes the shared network stream; the socket is closed after
				// it.
				this.m_Writer.Close();
				this.m_Reader.Close();
				this.m_Socket.Close();
				this.m_Initialized = false;
			}
			Debug.Log("disconnect");
		}

		// Res message log maintenance.
		public System.Collections.IEnumerator coroutine () {
			while (true) {
				// waiting for connetion.
				while (! this.m_Initialized) yield return new UnityEngine.WaitForSeconds (1.0f);
				while (this.m_Initialized) {
					if (this.m_Stream.DataAvailable) {
						// Receive.
						string str = this.m_Reader.ReadLine();
						this.m_Log.Add (str);
						// Over Line.
						int over_line = this.m_Log.Count - MAX_LINE;
						if (over_line > 0) this.m_Log.RemoveRange (0, over_line);
					}
					yield return new UnityEngine.WaitForSeconds (0.5f);
				}
			}
		}

		// Sending.
		public void sendText (string str) {
			if (! this.m_Initialized) return;
			// Sends str exactly as given with no terminator; Flush pushes it out at once.
			this.m_Writer.Write (str);
			this.m_Writer.Flush();
		}

		public string getLog () {
			string string_s = string.Empty;
			for (int i = 0 ; i < this.m_Log.Count ; i++) {
				string_s += this.m_Log[i] + "\n";
			}
			return string_s;
		}
	}
	#endregion
}
