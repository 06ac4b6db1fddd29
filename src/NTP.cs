/*
 * Keeps a clock offset between the device and a remote time source, so callers can read corrected
 * time through the static UTCNow and LocalNow properties. On Awake the component survives scene
 * loads, restores the last saved offset from PlayerPrefs, and starts an HTTP request whose JSON
 * reply carries a Unix-seconds timestamp; a successful reply recomputes the offset and saves it
 * again. StartClient is a second path: it sends a UDP request to a time server and derives its own
 * offset from the reply's transmit timestamp and the round-trip midpoint. On that path the socket
 * callbacks set static flags that the coroutine polls. Most state is static, so all instances
 * share one offset.
 */
using System;
using System.Net;  
using System.Net.Sockets;  
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MiniJSON;
/// <summary>
/// Ntp. refer to http://www.pool.ntp.org/en/
/// </summary> 
public class NTP : MonoBehaviour { 
	
    //http://en.wikipedia.org/wiki/Network_Time_Protocol#Clock_synchronization_algorithm  
    public class StateObject
    {
        // Client socket.  
		public Socket workSocket = null;
        // Size of receive buffer.  
        public const int BufferSize = 48;  
        // Receive buffer.  
        public byte[] buffer = new byte[BufferSize];
    }
	
    // The port number for the remote device.  
    private const int port = 123;  
	
	/// <summary>
	/// request marks when the send completed and received marks when the reply arrived; the server
	/// timestamp is assumed to describe their midpoint.
	/// </summary>
	private static DateTime request;
	private static DateTime received;
	
	/// <summary>
	/// lastNTP holds the server transmit time from the last UDP reply, and delta holds that time
	/// minus the round-trip midpoint; both are persisted as tick strings.
	/// </summary>
	private static DateTime lastNTP;
	private static TimeSpan delta;
	private static Socket client;
	/// <summary>
	/// Written by the asynchronous socket callbacks, which can run off the main thread, and polled
	/// once per frame by StartClient, which resets all three before each attempt.
	/// </summary>
	private static bool connectDone;
	private static bool sendDone;
	private static bool receiveDone;
	private bool isSynchronized;

	/// <summary>
	/// Calls are compiled away, argument evaluation included, unless the DEBUG_LOGGING symbol is
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_LOGGING")] 
	private static void LocalLog(string log) { 
		Debug.Log(log); 
	} 



	/// <summary>
	/// Order matters: the saved offset is restored before the HTTP request starts, so UTCNow and
	/// LocalNow return the last known correction until a fresh reply arrives.
	/// </summary>
	void Awake() { 
		// Keeps this object, and the coroutines it runs, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
		InitNormerixLocalTime();

		StartServerTime();
	} 
    /// <summary>
    /// init delta time and system time ,system will sync to that time at the first time when it launch , and save
    /// every time the app pause; the delta time is invitation
    /// </summary>
    void initTimeOrg()
    {
        // Restores the last UDP sync time saved as DateTime.ToBinary text; with no saved key the
        // current device UTC time is used, and unparsable text leaves lastNTP unchanged.
        if (PlayerPrefs.HasKey("NTP_UTC"))
        {
            long prevNTPInTicks = 0;
            if (long.TryParse(PlayerPrefs.GetString("NTP_UTC"), out prevNTPInTicks))
            {
                lastNTP = DateTime.FromBinary(prevNTPInTicks);
            }
        }
        else
        {
            lastNTP = DateTime.UtcNow;
        }

        long deltaTicks = 0;
        // The saved delta applies only when present and parseable; otherwise delta keeps its
        // current value, zero on first run.
        if (PlayerPrefs.HasKey("NTP_Delta") && long.TryParse(PlayerPrefs.GetString("NTP_Delta"), out deltaTicks))
        {
            delta = TimeSpan.FromTicks(deltaTicks);
        }

        // Writing both keys back seeds PlayerPrefs on first launch with the device time and a zero
        // offset.
        PlayerPrefs.SetString("NTP_UTC", lastNTP.ToBinary().ToString());
        PlayerPrefs.SetString("NTP_Delta", delta.Ticks.ToString());
    }
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && client==null) {
		}
	}

    /// <summary>
    /// get the real time
    /// </summary>
    public static DateTime UTCNow
    {
        // Device UTC shifted by the offset from the HTTP time reply, not by the UDP delta; a
        // device 5 seconds behind gives normerixDelta = +5 s, so this reads 5 seconds later than
        // DateTime.UtcNow.
        get { return DateTime.UtcNow + normerixDelta; }
    }


    public static DateTime LocalNow
    {
        // Same correction applied to the device's local clock.
        get { return DateTime.Now + normerixDelta; }
    }

    public static DateTime UTCLastSync
    {
        get { return lastNTP; }
    }

	public static DateTime LocalLastSync
	{
		// Server time decoded from the last HTTP reply, or the restored value or device time when
		// none has arrived this run.
		get { return lastSeverTime; }
	}

    /// <summary>
    /// start the client and try to request the time
    /// </summary>
    /// <returns></returns>
    IEnumerator StartClient()
    {
		// Cleared first so the waits below observe only this attempt's callbacks.
		connectDone = false;
		sendDone = false;
		receiveDone = false;

        try
        {
			// Blocking DNS lookup on the calling thread; the first returned address is used.
			IPHostEntry ipHostInfo = Dns.GetHostEntry("pool.ntp.org");
			IPAddress ipAddress = ipHostInfo.AddressList[0];
			IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
			
			if(client!=null)
				client = null;
			// For UDP, connecting only fixes the default remote endpoint, so the later send and
			// receive need no address.
			client = new Socket(AddressFamily.InterNetwork,  
			                    SocketType.Dgram, ProtocolType.Udp);  
			
			// Connect to the remote endpoint.  
			client.BeginConnect( remoteEP, new AsyncCallback(ConnectCallback), client); 
        }
        catch (Exception e)
        {
			// On any setup error the socket is shut down and released, and the coroutine ends.
			if(client!=null)
			{
				client.Shutdown(SocketShutdown.Both);
				client.Close();
				client=null;
			}
            yield break;
        }

        //wait until connect callback
		while (!connectDone)
			yield return null; 

		try
		{
			// Send test data to the remote device.  
			byte[] data = new byte[48];
			// The first byte is the only non-zero field of the 48-byte request; the loop below
			// keeps the rest zero.
			data[0] = 0x23;
			
			for (int i = 1; i < 48; i++)
				data[i] = 0;
			
			// Send returns at once; SendCallback stamps request and sets sendDone.
			Send(client, data); 
		}catch(Exception e)
		{
			Debug.Log(e.ToString());
			if(client!=null)
			{
				client.Shutdown(SocketShutdown.Both);
				client.Close();
				client=null;
			}
			yield break;
		}

		//wait until the data is sended
		while (!sendDone)
			yield return null; 
		
		// The receive is posted only after the send completes, into a fresh 48-byte StateObject
		// buffer.
		try{
			// Receive the response from the remote device.  
			Receive(client);
		}catch(Exception e)
		{
			Debug.Log(e.ToString());
			if(client!=null)
			{
				client.Shutdown(SocketShutdown.Both);
				client.Close();
				client=null;
			}
			yield break;
		}

		//wait until received response
		while (!receiveDone)
			yield return null; 

        // Release the socket.  
		client.Shutdown(SocketShutdown.Both);  
		client.Close();
		client = null;

        // Reached only after ReceiveCallback has set receiveDone, so the values saved here come
        // from this attempt's reply.
        PlayerPrefs.SetString("NTP_UTC", lastNTP.ToBinary().ToString());
        PlayerPrefs.SetString("NTP_Delta", delta.Ticks.ToString());

    }


    /// <summary>
    /// Completes the asynchronous connect on the socket passed as state; exceptions are swallowed,
    /// and connectDone then stays false.
    /// </summary>
    private static void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            // Retrieve the socket from the state object.  
			Socket client = (Socket) ar.AsyncState;
			
			// Complete the connection.  
			client.EndConnect(ar);
			
			connectDone = true;
			
            // Signal that non blocking connect is complete.  
        }
        catch (Exception e)
        {
        }
    }
    /// <summary>
    /// response handle
    /// </summary>
    /// <param name="client"></param>
    private static void Receive(Socket client)
		{
		try
		{
			// Create the state object.
			StateObject state = new StateObject();
			// The state carries the socket, so ReceiveCallback can finish the read without
			// touching the static client.
			state.workSocket = client;
			
			// Begin receiving the data from the remote device.
			client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
			                    new AsyncCallback(ReceiveCallback), state);
		}
		catch (Exception e)
		{
		}
	}

    private static void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
		
			StateObject state = (StateObject) ar.AsyncState;
			Socket client = state.workSocket;
			
			// Read data from the remote device.
			int bytesRead = client.EndReceive(ar);
			
			// Bytes 40 to 43 hold whole seconds counted from the base date set below, in
			// big-endian order; they are reversed so BitConverter on a little-endian machine reads
			// the right value.
			byte[] intP = new byte[4];
			intP[0] = state.buffer[43];
			intP[1] = state.buffer[42];
			intP[2] = state.buffer[41];
			intP[3] = state.buffer[40];
			
			
			// Bytes 44 to 47 hold the fraction of a second as a 32-bit binary fraction, reordered
			// the same way.
			byte[] fractP = new byte[4];
			fractP[0] = state.buffer[47];
			fractP[1] = state.buffer[46];
			fractP[2] = state.buffer[45];
			fractP[3] = state.buffer[44];
			// till 2036 is fine
			long milliseconds = BitConverter.ToUInt32(intP, 0) * 1000L + (BitConverter.ToUInt32(fractP, 0) * (long)1000 / 0x100000000L);
			
			// The fraction is scaled by 1000/2^32: 0x80000000 gives 2147483648 × 1000 / 4294967296
			// = 500 ms, so 3 whole seconds plus that fraction become 3500 ms.
			lastNTP = new DateTime(1900, 1, 1);
			// With 10000 ticks per millisecond, 3500 ms adds 35,000,000 ticks to the base date.
			lastNTP += TimeSpan.FromTicks(milliseconds * TimeSpan.TicksPerMillisecond);
			
			received = DateTime.UtcNow;
			TimeSpan roundtrip = received - request;
			// Sent at t and received at t+200 ms gives a midpoint of t+100 ms.
			DateTime roundtripMiddle = request + TimeSpan.FromTicks(roundtrip.Ticks/2);

			// A server reading of t+5100 ms against that midpoint gives delta = +5 s.
			delta = lastNTP - roundtripMiddle;
			
			// Set only after lastNTP and delta are written, so the polling coroutine sees both
			// updated.
			receiveDone = true;
        }
        catch (Exception e)
        {
        }
    }
	
    /// <summary>
    /// data handle
    /// </summary>
    private static void Send(Socket client, byte[] byteData)
	{
		// Begin sending the data to the remote device.  
		client.BeginSend(byteData, 0, byteData.Length, 0,  
		                 new AsyncCallback(SendCallback), client);  
	} 

    private static void SendCallback(IAsyncResult ar)
    {
        try
        {
            Socket socket = (Socket)ar.AsyncState;
            int byteSentLength= socket.EndSend(ar);

			// Stamped when the send completes rather than when it began.
			request = DateTime.UtcNow;
			
            sendDone = true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }


    /// <summary>
    /// =========================================================================================================================================
    /// This is for get local time
    /// =========================================================================================================================================
    /// </summary>

    public void StartServerTime()
    {
        string url = "http://api.k780.com:88/?app=life.time&appkey=YOUR_APP_KEY&sign=YOUR_SIGN&format=json";
       
		// Polls with the per-instance step and limit; a successful reply reaches OnSuccessNew from
		// inside DoPost.
		StartCoroutine(DoPost(url, loadTimeStep, maxTimeForRequest));
    }
    private void InitNormerixLocalTime()
    {

        // The saved server time is kept as Unix-seconds text and decoded with GetNoralTime; with
        // nothing saved, the current device time and its seconds text are used.
        if (PlayerPrefs.HasKey("NORMERIX_SeverTime"))
        {
            severTimeStr = PlayerPrefs.GetString("NORMERIX_SeverTime");
			lastSeverTime = GetNoralTime(severTimeStr);
        }
        else
        {
			lastSeverTime = System.DateTime.Now;
			severTimeStr = GetNoralStirngWithTime (System.DateTime.Now);

        }


        long deltaTicks;
        // Only a present and parseable offset applies; otherwise normerixDelta stays zero, so
        // UTCNow equals the device clock.
        if (PlayerPrefs.HasKey("NORMERIX_DeltTime") && long.TryParse(PlayerPrefs.GetString("NORMERIX_DeltTime"), out deltaTicks))
        {
            normerixDelta = TimeSpan.FromTicks(deltaTicks);
        }
        PlayerPrefs.SetString("NORMERIX_SeverTime", severTimeStr);
        PlayerPrefs.SetString("NORMERIX_DeltTime", normerixDelta.Ticks.ToString());
    }

    /// <summary>
    /// Waited time is counted by summing timeStep rather than by reading a clock; with 0.1 and 3.0
    /// it gives up after about 30 waits, roughly 3 seconds.
    /// </summary>
    IEnumerator DoPost(string url, float timeStep, float maxTime)
	{
		float timeForRequest = 0;
		var www = new WWW(url);
		while(!www.isDone && timeForRequest <= maxTime)
		{
			timeForRequest += timeStep;
			yield return new WaitForSeconds(timeStep);
		}
		
		// A request still pending after the limit is only logged and is disposed below like any
		// other.
		if (!www.isDone)
		{
			Debug.Log("xxxx wait beyond time");
		}
		else
		{
			if (www.error != null)
			{
				Debug.Log("xxxx POST error :" + www.error);
			}
			else
			{
                // Only a finished request without an error reaches the parser.
                OnSuccessNew(www.text);
            }
		}
		www.Dispose();
	}

	/// <summary>
	/// Reads the server_time field through the JSON parser and sets the same fields and keys as
	/// OnSuccessNew.
	/// </summary>
	void OnSuccess(string data)
	{
		isSynchronized = true;
		severTimeStr = ParseTime(data);
		lastSeverTime = GetNoralTime(severTimeStr);
		// The offset is server time minus the device's local now, the sign that LocalNow adds
		// back.
		normerixDelta = lastSeverTime - System.DateTime.Now;

		PlayerPrefs.SetString("NORMERIX_DeltTime", normerixDelta.Ticks.ToString());
		PlayerPrefs.SetString("NORMERIX_SeverTime", severTimeStr);
		// Writes the keys to storage now rather than at application quit.
		PlayerPrefs.Save();
	}
    /// <summary>
    /// parse the data directly
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
	string ParseTime(string json)
	{
        if (ParseJson(json,"server_time") != null)
		{
			return ParseJson(json, "server_time");
		}
		else
		{
			Debug.LogWarning("xxxx ,fail to parse time");
		}

		return null;
	}

    string ParseJson(string json, string jsonid)
    {
        //获取的时间戳 
        Dictionary<string, object> datalist = Json.Deserialize(json) as Dictionary<string, object>;
        // Indexing throws KeyNotFoundException when the key is absent, and a reply that is not a
        // JSON object leaves datalist null, so this throws NullReferenceException.
        return datalist[jsonid].ToString();
    }



    /// <summary>
	/// Get Noraml Time
	/// </summary>
	/// <returns>The noral time.</returns>
	/// <param name="timestamp">Seconds since 1970.</param>
	DateTime GetNoralTime(string timestamp)
	{
		// The epoch is converted to local time, so the result is a local DateTime.
		System.DateTime time_default = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));//获取1970年1月1日的时间戳
		// Appending seven zeros multiplies the seconds by 10,000,000, the ticks in one second:
		// "60" becomes 600000000 ticks, one minute. Text that is not a whole number makes
		// long.Parse throw FormatException.
		long lTime = long.Parse(timestamp + "0000000");
		System.TimeSpan toNow = new System.TimeSpan(lTime);
		return time_default.Add(toNow);//返回格式化后的本地时间
	}

	string GetNoralStringTimeWithStirng(string timestamp)
    {
        System.DateTime time_default = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));//获取1970年1月1日的时间戳
        long lTime = long.Parse(timestamp + "0000000");
        System.TimeSpan toNow = new System.TimeSpan(lTime);
        System.DateTime localTime = time_default.Add(toNow);//返回格式化后的本地时间
        // Same conversion as GetNoralTime, formatted as a 14-digit year-to-second string.
        return localTime.ToString("yyyyMMddHHmmss");

    }
	string GetNoralStirngWithTime(DateTime now)
	{
		{
			// The device's current offset from UTC.
			TimeSpan utcOffset = DateTime.Now - DateTime.UtcNow;

			// Epoch shifted by that offset, held as a span of ticks so it can be compared with
			// now's ticks.
			TimeSpan time_default = new TimeSpan(new System.DateTime(1970, 1, 1, 0, 0, 0).Ticks+utcOffset.Ticks);
			TimeSpan toNow = new System.TimeSpan(now.Ticks);
			// Duration makes the difference non-negative; the integer division below drops
			// sub-second ticks, so 15.7 s becomes "15". The text is what GetNoralTime later reads
			// back from PlayerPrefs.
			TimeSpan target = time_default.Subtract (toNow).Duration();

			return (target.Ticks / TimeSpan.TicksPerSecond).ToString ();



		}
	}
	/// <summary>
	/// Counts fields parsed from key=value pairs split on ';'; only the count is returned, and the
	/// parsed values are discarded when the method exits.
	/// </summary>
	bool ParseTimeNewWithString(string data)
	{
		int year = 0;
		int month = 0;
		int day = 0;
		int hour = 0;
		int minute = 0;
		int second = 0;
		int values = 0;
		string[] results = data.Split(new Char[] { ';' });
		for (int i = 0; i < results.Length; ++i)
		{
			string[] kv = results[i].Split('=');
			if (kv.Length == 2)
			{
				if (kv[0].Contains("nyear") && int.TryParse(kv[1], out year))
				{
					values++;
				}
				if (kv[0].Contains("nmonth") && int.TryParse(kv[1], out year))
				{
					values++;
				}
				if (kv[0].Contains("nday") && int.TryParse(kv[1], out day))
				{
					values++;
				}
				if (kv[0].Contains("nhrs") && int.TryParse(kv[1], out hour))
				{
					values++;
				}
				if (kv[0].Contains("nmin") && int.TryParse(kv[1], out minute))
				{
					values++;
				}
				if (kv[0].Contains("nsec") && int.TryParse(kv[1], out second))
				{
					values++;
				}
			}
		}
		return values == 6;
	}
	/// <summary>
	/// Outputs start at 0, and pairs without exactly one '=' are skipped. Keys match by substring,
	/// so "xnhrs=7" sets hour to 7. A failed TryParse writes 0 and adds nothing. Six successes
	/// return true, and a repeated key counts each time, so two nyear pairs count twice.
	/// </summary>
	public bool ParseTimeNewWithString(string data,out int year,out int month,out int day,out int hour,out int minute,out int second)
	{
		int values = 0;
		year = month = day = hour = minute = second = 0;
		string[] results = data.Split(new Char[] { ';' });
		for (int i = 0; i < results.Length; ++i)
		{
			string[] kv = results[i].Split('=');
			if (kv.Length == 2)
			{
				if (kv[0].Contains("nyear") && int.TryParse(kv[1], out year))
				{
					values++;
				}
				if (kv[0].Contains("nmonth") && int.TryParse(kv[1], out month))
				{
					values++;
				}
				if (kv[0].Contains("nday") && int.TryParse(kv[1], out day))
				{
					values++;
				}
				if (kv[0].Contains("nhrs") && int.TryParse(kv[1], out hour))
				{
					values++;
				}
				if (kv[0].Contains("nmin") && int.TryParse(kv[1], out minute))
				{
					values++;
				}
				if (kv[0].Contains("nsec") && int.TryParse(kv[1], out second))
				{
					values++;
				}
			}
		}
		return values == 6;
	}

	DateTime GetDateTimeWithString(string data)
	{
		// Splitting on the opening and closing markers leaves the timestamp text at index 1:
		// …"timestamp":"1500","datetime_1"… yields "1500".
		string[] separators = { "\"timestamp\":\"", "\",\"datetime_1\"" };
		string[] resultStr = data.Split(separators, StringSplitOptions.None);
		// int.Parse throws when that text is not a whole number in Int32 range.
		int noralStir = int.Parse (resultStr [1]);

		return GetNoralTime (resultStr [1]);
	}

	void OnSuccessNew(string data)
	{
		// A reply without the timestamp, such as an error reply, leaves the time unsynchronised.
		if (!data.Contains("\"timestamp\":\""))
			return;
		isSynchronized = true;
		// The server time is decoded to local time, then re-encoded as seconds text for storage.
		lastSeverTime = GetDateTimeWithString(data);
		severTimeStr = GetNoralStirngWithTime (lastSeverTime);


		// A reply decoding to 12:00:05 while the device reads 12:00:00 gives +5 s, which UTCNow
		// and LocalNow add back.
		normerixDelta = lastSeverTime - System.DateTime.Now;

		PlayerPrefs.SetString("NORMERIX_DeltTime", normerixDelta.Ticks.ToString());
		PlayerPrefs.SetString("NORMERIX_SeverTime", severTimeStr);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Unix-seconds text of the last server time, persisted under NORMERIX_SeverTime.
	/// </summary>
	private static string severTimeStr = string.Empty;
	/// <summary>
	/// Read by UTCNow and LocalNow; zero until restored or synchronised.
	/// </summary>
	static TimeSpan normerixDelta = new TimeSpan();
	/// <summary>
	/// Seconds between polls of the HTTP request and the total wait allowed; set per instance.
	/// </summary>
	public float loadTimeStep = 0.1f;
    public float maxTimeForRequest = 3.0f;
	static DateTime lastSeverTime;
}
public class LeaderboardScore : IComparable
{ 
    public string id;
    public string name; 
    public long score; 
    public string portraitKey; 
	
    /// <summary>
    /// Higher scores sort first: this = 10 against s = 20 returns 1, which places this after. Equal
    /// scores fall back to string.Compare with the arguments swapped, so names run in descending
    /// order. A null or non-LeaderboardScore argument makes this instance compare greater.
    /// </summary>
    public int CompareTo(object obj) 
    { 
        LeaderboardScore s = obj as LeaderboardScore; 
		
        if (s == null) 
            return 1; 
		
        if (s.score > score) 
            return 1; 
        else if (s.score < score) 
            return -1; 
        else 
        { 
            int nameCmp = string.Compare(s.name, name); 
			
            if (nameCmp != 0) 
                return nameCmp; 
            else 
                return 0; 
        } 
    } 
}
