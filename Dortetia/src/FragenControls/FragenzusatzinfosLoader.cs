/*
 * Builds the list of extra-information entries for one question from the database. CreateInfos
 * fetches the question's rows and turns each one into a FrageZusatzInfo holding a full media path,
 * a title and an icon type. A row with no usable title gets its title from the linked file
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dortetia.Common.Fragen;
using DorteTia.Datenbank;
using Dortetia.Database;
using Dortetia.Common.Helper;

namespace Dortetia.FragenControls
{
	class FragenzusatzinfosLoader
	{
		internal static List<FrageZusatzInfo> CreateInfos(int p_fragenNr)
		{
            List<FrageZusatzInfo> result = new List<FrageZusatzInfo>();
            // The table comes from the Datenbankverwaltung singleton; a table with no rows yields
            // an empty list.
            DataTable table = Datenbankverwaltung.GetInstance().GetZusatzInfos(p_fragenNr);
            AddZusatzInfosFromTable(result, table);
			return result;
		}

		private static void AddZusatzInfosFromTable(List<FrageZusatzInfo> l_list, DataTable l_table)
		{
            l_list.AddRange(from DataRow row in l_table.Rows
                            select CreateFrageZusatzInfoFromRow(row));
		}


        private static FrageZusatzInfo CreateFrageZusatzInfoFromRow(DataRow l_row)
        {
            // The link is resolved first because GetTitle falls back to reading the title from
            // this resolved file.
            string link = GetFullLink(l_row.GetDataAsString("Link"));
            string title = GetTitle(l_row.GetDataAsString("Titel"), link);
            // The number in the Hilfetyp column is used directly as the icon enum's value.
            eFrageZusatzInfoIcon type = GetHilfeTyp(l_row.GetDataAsInt("Hilfetyp"));
            return new FrageZusatzInfo(title, link, type);
        }

        private static string GetFullLink(string l_baseLink)
        {
            return Medialoader.GetFullFilename(l_baseLink);
        }
        
        private static string GetTitle(string l_titleValue, string l_link)
        {
            // A title of only whitespace, such as "  ", counts as missing and takes the fallback.
            if (!String.IsNullOrEmpty(l_titleValue) && l_titleValue.Trim().Length > 0)
                return l_titleValue;
            else
                return Theorie.TitleResolver.GetTitleOfFile(l_link);
        }

        private static eFrageZusatzInfoIcon GetHilfeTyp(int l_hilfetypNr)
        {
            try
            {
                return (eFrageZusatzInfoIcon)l_hilfetypNr;
            }
            catch
            {
                return eFrageZusatzInfoIcon.InformationsSymbol;
            }
        }


    }
}
