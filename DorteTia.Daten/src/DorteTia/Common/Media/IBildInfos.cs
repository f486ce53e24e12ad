using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dortetia.Common.Media
{
	/// <summary>
	/// The pictures of a question or of its answer.
	/// </summary>
	public interface IBildInfos : IDisposable
	{
		List<BildInfo> AlleBilder { get; }
		bool Vorhanden { get; }
		BildInfo First { get; }
	}

	public static class BildInfoListExtensions
	{
		/// <summary>
		/// The pictures to print in full size: attachments only with mitAnhaengen, and with
		/// nurMitBilddatei only those whose picture file exists.
		/// </summary>
		public static IEnumerable<BildInfo> CreateBildInfoList(this List<BildInfo> bilder, bool mitAnhaengen, bool nurMitBilddatei)
		{
			return bilder.Where(bild => (mitAnhaengen || bild.Typ != BildInfoTyp.Anhang) && (!nurMitBilddatei || File.Exists(bild.Datei.FilePath)));
		}
	}
}
