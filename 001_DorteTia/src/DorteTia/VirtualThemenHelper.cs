namespace Dortetia
{
    public static class VirtualThemenHelper
	{
		/// <summary>
		/// This is bit 30 (2^30), which marks an identifier as virtual.
		/// </summary>
		private const int VirtualFlag = 1073741824;

		private static readonly bool isActive;

		private static readonly int firstOffset;

		private static readonly int secondOffset;
	}
}
