using Dortetia.Common.Helper;
using DorteTia.Datenbank;

namespace Dortetia
{
    public static class VirtualThemenHelper
	{
		/// <summary>
		/// This is bit 30 (2^30), which marks an identifier as virtual.
		/// </summary>
		private const int VirtualFlag = 1073741824;

		private static readonly bool isActive;

		/// <summary>
		/// Bit positions of the real topic ID and of the part number inside a virtual ID.
		/// </summary>
		private static readonly int themaIdOffset;

		private static readonly int teilOffset;

		/// <summary>
		/// Read at first use, after Init: Einstellungen.VirtualThemenEnabled switches virtual topics on.
		/// </summary>
		static VirtualThemenHelper()
		{
			isActive = Datenbankverwaltung.GetInstance().GetEinstellungenRow().GetDataAsBool("VirtualThemenEnabled");
			themaIdOffset = 0;
			teilOffset = 16;
		}

		internal static bool IsActive { get { return isActive; } }

		/// <summary>
		/// The virtual ID of part teil (from 1) of a topic.
		/// </summary>
		internal static int GetVirtualId(int themaId, int teil)
		{
			return VirtualFlag | (teil << teilOffset) | (themaId << themaIdOffset);
		}

		/// <summary>
		/// The real topic ID of a virtual ID; any other ID, and every ID while virtual topics are
		/// off, is returned unchanged.
		/// </summary>
		public static int GetIdFromVirtualId(int id)
		{
			if (!isActive || (id & VirtualFlag) == 0)
				return id;
			return ((id & ~VirtualFlag) >> themaIdOffset) & ((1 << (teilOffset - themaIdOffset)) - 1);
		}

		/// <summary>
		/// The part number of a virtual ID, 0 for a real topic ID.
		/// </summary>
		internal static int GetTeilFromVirtualId(int id)
		{
			return GetIdFromVirtualId(id) == id ? 0 : (id & ~VirtualFlag) >> teilOffset;
		}
	}
}
