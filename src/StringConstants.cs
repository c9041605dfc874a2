using System;
using System.IO;
using System.Text;
namespace VirtualPendant
{
/// <summary>
/// Holds string constants loaded from an embedded resource on first use, in the same way as
/// IntConstants.
/// </summary>
internal class StringConstants {
		internal static readonly byte[] Data;
		internal readonly int Offset;
		static StringConstants() {
			if (Data == null) {
				string text = "VmlydHVhbFBlbmRhbnRQbHVnaW4k";
				byte[] array = Convert.FromBase64String(text);
				text = Encoding.UTF8.GetString(array, 0, array.Length);
				Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				Data = ResourceDecoder.Decode(97L, manifestResourceStream);
			}
		}

		/// <summary>
		/// No string table ships with the plug-in, so every hidden text is empty.
		/// </summary>
		internal static string Get(int offset) => string.Empty;
	}
}
