/*
 * Stores one PvP battle result on the device and reads it back. Save builds JSON text by hand from
 * a cPvPGenericInfo and runs it through a process keyed by the device ID. It then base64-encodes
 * the result, appends an MD5 string of the base64 and writes it all to PlayerPrefs. Load reverses
 * these steps and fills the properties, throwing on a checksum mismatch or on text that is not a
 * JSON object. CheckData wraps Load and deletes the stored value when loading fails or the saved
 * app version differs from the running one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;
using UnityEngine;
using MiniJSON;
using System.IO;
using Samurai.Security;
using System.Linq;

namespace Samurai.App.Common
{
	public class cPvPResultData
	{
		public cPvPResultData()
		{
		}
		
		private const string KEY_NAME = "fc0e803eabc34654c3e972f8ba5404fd";
		
		public string AppVersion { get; private set; }
		public uint RankingBefore { get; private set; }
		public uint RankingAfter { get; private set; }
		public bool IsWin { get; private set; }
		public int[] SamuraiExp { get; private set; }
		public cPvpRewardParam[] RankUpReward { get; private set; }
		public cFriendParam FriendParam { get; private set; }
		public cPvpPlayerListParam ResultOpponentParam { get; set; }
		public bool[] ResultSamuraiLoss { get; set; }
		public bool[] ResultOpponentSamuraiLoss { get; set; }

		private readonly string APP_VERSION = "AppVersion";
		private readonly string RANKING_BEFORE = "RankingBefore";
		private readonly string RANKING_AFTER = "RankingAfter";
		private readonly string IS_WIN = "IsWin";
		private readonly string SAMURAI_EXP = "SamuraiExp";
		private readonly string RANK_UP_REWARD = "RankUpReward";
		private readonly string FRIEND_PARAM = "FriendParam";
		private readonly string OPPONENT_PARAM = "OpponentParam";
		private readonly string SAMURAI_LOSS = "SamuraiLoss";
		private readonly string OPPONENT_SAMURAI_LOSS = "OpponentSamuraiLoss";

		public void Save( Samurai.App.PVP.cPvPGenericInfo apiInfo )
		{
			string json = "{\n";
			// Each helper returns one tab-indented "key":value entry ending in a comma and
			// newline, using the same key constants that Load reads back.
			json += GetJsonFormatString( APP_VERSION, cRevision.AppVersion );
			json += GetJsonFormatString( RANKING_BEFORE, apiInfo.RankingBefore );
			json += GetJsonFormatString( RANKING_AFTER, apiInfo.RankingAfter );
			json += GetJsonFormatString( IS_WIN, apiInfo.IsWin ? "true" : "false" );
			json += GetJsonFormatString( SAMURAI_EXP, apiInfo.SamuraiExp );
			json += GetJsonFormatStringParamArr<cPvpRewardParam>( RANK_UP_REWARD, apiInfo.RankUpReward );
			json += GetJsonFormatStringParam<cFriendParam>( FRIEND_PARAM, apiInfo.FriendParam );
			json += GetJsonFormatStringParam<cPvpPlayerListParam>( OPPONENT_PARAM, apiInfo.ResultOpponentParam );
			json += GetJsonFormatString( SAMURAI_LOSS, apiInfo.ResultSamuraiLoss );
			json += GetJsonFormatString( OPPONENT_SAMURAI_LOSS, apiInfo.ResultOpponentSamuraiLoss );
			json += "}";

			PlayerPrefs.SetString( KEY_NAME, Encryption( json ) );
		}

		/// <summary>
		/// Throws when the stored text fails the checksum, does not parse as a JSON object, or
		/// lacks AppVersion, FriendParam or OpponentParam. The number, flag and array keys read
		/// through the To* helpers fall back to 0, false or an empty array when missing.
		/// </summary>
		public void Load()
		{
			string str = PlayerPrefs.GetString( KEY_NAME );
			string dec = Composite( str );

			Dictionary<string, object> dict = Json.Deserialize( dec ) as Dictionary<string, object>;

			if( dict == null )
			{
				Debug.LogError( "Json Format Error" );
				throw new Exception( "Json Format Error" );
			}
			
			AppVersion = dict[APP_VERSION].ToString();
			RankingBefore = ToUInt( dict, RANKING_BEFORE );
			RankingAfter = ToUInt( dict, RANKING_AFTER );
			IsWin = ToBool( dict, IS_WIN );
			SamuraiExp = ToIntArray( dict, SAMURAI_EXP );
			RankUpReward = aParam.Deserialize_ObjectArr<cPvpRewardParam>( aParam.GetList( dict, RANK_UP_REWARD, false ), false );
			FriendParam = new cFriendParam();
			FriendParam.Deserialize((Dictionary<string, object>)dict[FRIEND_PARAM]);
			ResultOpponentParam = new cPvpPlayerListParam();
			ResultOpponentParam.Deserialize((Dictionary<string, object>)dict[OPPONENT_PARAM]);
			ResultSamuraiLoss = ToBoolArray( dict, SAMURAI_LOSS );
			ResultOpponentSamuraiLoss = ToBoolArray( dict, OPPONENT_SAMURAI_LOSS );
		}

		public static void DeleteCache()
		{
			PlayerPrefs.DeleteKey( KEY_NAME );
		}

		/// <summary>
		/// Returns true only when a stored result loads and was saved by the same app version; the
		/// properties stay filled, so callers can read them right after. Any failure removes the
		/// stored value so it is not tried again.
		/// </summary>
		public bool CheckData()
		{
			if( !PlayerPrefs.HasKey( KEY_NAME ) )
			{
				return false;
			}

			try
			{
				Load();
			}
			catch( Exception e )
			{
				DeleteCache();
				Debug.LogError( e );
				return false;
			}

			if( AppVersion != cRevision.AppVersion )
			{
				DeleteCache();
				return false;
			}

			return true;
		}

		private string GetJsonFormatString( string key, object value )
		{
			return "\t\"" + key + "\":" + Json.Serialize( value ) + ",\n";
		}

		private string GetJsonFormatStringParam<T>( string key, T value ) where T : aParam
		{
			return "\t\"" + key + "\":" + value.Serialize() + ",\n";
		}

		/// <summary>
		/// Writes each element's own Serialize output, separated by commas with none after the
		/// last; an empty array gives an empty list.
		/// </summary>
		private string GetJsonFormatStringParamArr<T>( string key, T[] arr ) where T : aParam
		{
			string s = "\t\"" + key + "\":[\n";
			for( int i = 0; i < arr.Length; i++ )
			{
				T param = arr[i];
				s += "\t\t" + param.Serialize();
				if( i != arr.Length - 1 )
				{
					s += ",\n";
				}
			}
			return s + "\n\t],\n";
		}

		private int ToInt( Dictionary<string, object> dict, string key )
		{
			if( !dict.ContainsKey( key ) )
			{
				return 0;
			}
			return int.Parse( dict[key].ToString() );
		}

		private uint ToUInt( Dictionary<string, object> dict, string key )
		{
			if( !dict.ContainsKey( key ) )
			{
				return 0;
			}
			return uint.Parse( dict[key].ToString() );
		}

		private bool ToBool( Dictionary<string, object> dict, string key )
		{
			if( !dict.ContainsKey( key ) )
			{
				return false;
			}
			return bool.Parse( dict[key].ToString() );
		}

		private int[] ToIntArray( Dictionary<string, object> dict, string key )
		{
			List<int> list = new List<int>();
			if( !dict.ContainsKey( key ) )
			{
				return list.ToArray();
			}
			var objs = (IList)dict[key];
			// Each element is parsed from its string form, so whatever numeric type the JSON
			// reader produced becomes an int.
			return objs.Cast<object>().Select( v => int.Parse( v.ToString() ) ).ToArray();
		}

		private bool[] ToBoolArray( Dictionary<string, object> dict, string key )
		{
			List<bool> list = new List<bool>();
			if( !dict.ContainsKey( key ) )
			{
				return list.ToArray();
			}
			var objs = (IList)dict[key];
			return objs.Cast<object>().Select( v => bool.Parse( v.ToString() ) ).ToArray();
		}

		/// <summary>
		/// The key list comes from the MD5 of the device ID. The JSON is encoded as UTF-16 and
		/// zero-padded to a multiple of 4 bytes before cXor.process; e.g. 5 characters give 10
		/// bytes, padded to 12. The MD5 of the base64 result is appended so Composite can check it.
		/// </summary>
		private string Encryption( string json )
		{
			cMd5 md5 = new cMd5( PlayerPrefs.GetString( "PLAYERPREFS_DEVICE_ID" ) );
			uint[] keyList = GetKeyList( md5.get() );
			cXor xor = new cXor( keyList );

			string base64 = string.Empty;
			byte[] jsonBytes = System.Text.Encoding.GetEncoding( "UNICODE" ).GetBytes( json );
			using( MemoryStream ms = new MemoryStream() )
			{
				ms.SetLength( Mathf.CeilToInt( (float)jsonBytes.Length / 4 ) * 4 );
				ms.Write( jsonBytes, 0, jsonBytes.Length );
				byte[] array = ms.GetBuffer();
				byte[] enc = xor.process( array, array.Length );
				base64 = Convert.ToBase64String( enc );
			}
			
			md5 = new cMd5( base64 );

			return base64 + md5.get();
		}

		/// <summary>
		/// Splits off the last 32 characters as the stored MD5 and compares them with a fresh MD5
		/// of the rest, throwing on a mismatch. It then runs the same device-keyed process as
		/// Encryption on the decoded bytes, so a different device ID yields different text.
		/// </summary>
		private string Composite( string base64 )
		{
			string md5Cache = base64.Substring( base64.Length - 32, 32 );
			base64 = base64.Substring( 0, base64.Length - 32 );

			cMd5 md5Tmp = new cMd5( base64 );
			string md5Confirm = md5Tmp.get();

			if( md5Cache != md5Confirm )
			{
				throw new Exception( "Integrity Error" );
			}

			cMd5 md5 = new cMd5( PlayerPrefs.GetString( "PLAYERPREFS_DEVICE_ID" ) );
			uint[] keyList = GetKeyList( md5.get() );
			cXor xor = new cXor( keyList );

			string dec = string.Empty;
			byte[] bytes = Convert.FromBase64String( base64 );
			using( MemoryStream ms = new MemoryStream() )
			{
				ms.SetLength( Mathf.CeilToInt( (float)bytes.Length / 4 ) * 4 );
				ms.Write( bytes, 0, bytes.Length );
				byte[] array = ms.GetBuffer();
				byte[] result = xor.process( array, array.Length );
				dec = System.Text.Encoding.GetEncoding( "UNICODE" ).GetString( result );
			}

			return dec;
		}

		/// <summary>
		/// Packs characters into 32-bit keys. Each character's low byte is ORed in at a shift that
		/// grows by 4 bits, so neighbouring characters overlap and bits shifted past 32 are lost.
		/// Every 8 characters make one key, so a 32-character string yields 4 keys, and any
		/// trailing partial group is dropped.
		/// </summary>
		private uint[] GetKeyList( string md5Str )
		{
			List<uint> keyList = new List<uint>();

			uint key = 0;
			int count = 0;
			foreach( char c in md5Str )
			{
				byte b = (byte)c;
				key |= (uint)b << count;
				count += 4;

				if( count >= 32 )
				{
					keyList.Add( key );
					key = 0;
					count = 0;
				}
			}

			return keyList.ToArray();
		}
	}
}
