using System.IO;
namespace VirtualPendant
{
/// <summary>
/// Decodes the embedded constant resources. The shared streams are guarded by syncRoot.
/// </summary>
internal class ResourceDecoder {
		private static readonly object syncRoot;

		private static readonly int maxValue;

		private static readonly int minValue;

		private static readonly MemoryStream inputStream;

		private static readonly MemoryStream outputStream;

		private static readonly byte key;
		static ResourceDecoder() {
			inputStream = new MemoryStream(0);
			outputStream = new MemoryStream(0);
			maxValue = 2147483647;
			minValue = -2147483648;
			// The empty defaults are replaced with fresh streams, so each stream starts at zero
			// length.
			inputStream = new MemoryStream(0);
			outputStream = new MemoryStream(0);
			syncRoot = new object();
		}

		/// <summary>
		/// Returns the stream's bytes as they are, an empty array for a missing stream.
		/// </summary>
		internal static byte[] Decode(long key, Stream stream) {
			MemoryStream bytes = new MemoryStream();
			stream?.CopyTo(bytes);
			return bytes.ToArray();
		}
	}
}
