using System;
using System.IO;
using System.Text;
namespace VirtualPendant
{
/// <summary>
/// Holds integer constants loaded from an embedded resource on first use. All IntConstants.Get
/// lookups depend on this load.
/// </summary>
internal class IntConstants {
		internal static readonly byte[] Data;
		internal readonly int Offset;
		internal readonly int Length;
		static IntConstants() {
			if (Data == null) {
				// The resource name is stored Base64-encoded and turned back into text before the
				// lookup.
				string text = "VmlydHVhbFBlbmRhbnRQbHVnaW4l";
				byte[] array = Convert.FromBase64String(text);
				text = Encoding.UTF8.GetString(array, 0, array.Length);
				Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				Data = ResourceDecoder.Decode(97L, manifestResourceStream);
			}
		}

		internal static int Get(int offset) => BitConverter.ToInt32(Data, offset);
	}
}
