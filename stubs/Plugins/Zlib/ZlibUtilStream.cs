// Stand-in for the zlib stream library used by the asset bundle download: decompression is handed to .NET's ZLibStream.
using System.IO;
using System.IO.Compression;
using Pkcs.Zlib;

namespace Pkcs.Zlib
{
	public enum ZlibFormat
	{
		Zlib,
	}
}

namespace MemoryExtend
{
	public static class ZlibUtilStream
	{
		public static Stream Decompress(Stream source, ZlibFormat format)
		{
			return new ZLibStream(source, CompressionMode.Decompress);
		}
	}
}
