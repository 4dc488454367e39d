using System;

namespace Alvotor.DirectX
{
	/// <summary>
	/// Windows interface identifier (RIID).
	/// </summary>
	public static class IID
	{
		/// <summary>
		/// Interface to MFVideoDisplayControl.
		/// </summary>
		public readonly static Guid IMFVideoDisplayControl = new Guid("A490B1E4-AB84-4D31-A1B2-181E03B1077A");
	}
}
