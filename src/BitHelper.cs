using System;
namespace VirtualPendant
{
/// <summary>
/// Constructor has no body, so creating a BitHelper sets up no state.
/// </summary>
public class BitHelper {
		public BitHelper() {
		}
	}

	/// <summary>
	/// The constructor ignores its string argument, so applying this attribute records nothing at
	/// run time.
	/// </summary>
	class AssemblyInfoAttribute : Attribute {
		public AssemblyInfoAttribute(string str) { }
	}
}
