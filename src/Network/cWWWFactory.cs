/*
 * Chooses how a cWWW is built: around a new WWW, around bytes or a memory checker, with no WWW at
 * all, or as a cWWWResume for resumable downloads. Each product registers itself with
 * cResourceManager in its constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Network
{
	public static class cWWWFactory
	{
		public static cWWW Create(string url)
		{
			var www = new WWW(url);
			return new cWWW(www);
		}

		//引数を追加してオーバーロードしておく.
		public static cWWW Create(string url, byte[] body, Dictionary<string, string> headers)
		{
			var www = new WWW(url, body, headers);
			return new cWWW(www);
		}

		public static cWWW CreateForDLCDownload(string url, string stragePath, long filesize, bool resume)
		{
			if (resume)
			{
				// A resumable download streams into files derived from stragePath, not into
				// memory, so the result exposes no bytes.
				return new cWWWResume(url, stragePath, filesize, resume);
			}
			else
			{
				var www = new WWW(url);
				return new cWWW(www);
			}
		}

		public static cWWW CreateForAssetBundleManifest(byte[] bytes)
		{	//www→AssetbundleがするのでここではByteのみ代入。
			return new cWWW(bytes);
		}

		public static cWWW CreateForLoadAssetBundle(SDebug.cMemoryUsedChecker checker, byte[] bytes = null)
		{	//www→AssetbundleがするのでここではByteのみ代入。
			return new cWWW(checker, bytes);
		}

		public static cWWW Create(SDebug.cMemoryUsedChecker checker)
		{
			return new cWWW(checker);
		}

		// Load で読み込む Web コンテンツ用.
		public static cWWW CreateForLoadWebContent()
		{
			// The WWW is left null so that Load or LoadFromCache can create it later; the cast
			// selects the WWW constructor.
			return new cWWW((WWW)null);
		}

		public static cWWW CreateForDLCCacheOrDownload(string url, int version)
		{
			// The version argument is passed to the cache lookup.
			WWW www = WWW.LoadFromCacheOrDownload(url, version);
			return new cWWW(www);
		}
	}
}
