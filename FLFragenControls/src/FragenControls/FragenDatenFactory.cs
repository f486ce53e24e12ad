/*
 * Builds the question object for a DataRow: it reads the integer TypID column as eFragentyp,
 * creates the matching FrageBase subclass in the given starting mode, and then attaches the
 * function that loads additional info.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls
{
    public static class FragenDatenFactory
    {
        /// <summary>
        /// Creates a FrageBase depending on the questionarie typ.
        /// </summary>
        /// <param name="row">a row of Frage</param>
        /// <param name="startingMode">the initial mode</param>
        /// <param name="funcGetFrageZusatzinfos">funcion to read Zusatzinfos</param>
        /// <returns>a new instance</returns>
        public static IFrageBase CreateFrage(DataRow row, eFragenControlMode startingMode, DorteTia.Auswahldefinition.Fragendefinition def, Func<int, List<FrageZusatzInfo>> funcGetFrageZusatzinfos)
        {
            FragenControls.FrageBase fragebase;

            // The cast does not check the value, so numbers outside the enum reach the default
            // branch.
            var typId = (eFragentyp) row.GetDataAsInt("TypID");

            switch (typId)
            {
                case eFragentyp.SingleChoice:
                    fragebase = new FragenData.FrageSingleChoice(row, startingMode);
                    break;

                case eFragentyp.MultipleChoice:
                    fragebase = new FragenData.FrageMultipleChoice(row, startingMode);
                    break;

                case eFragentyp.Freitext:
                    fragebase = new FrageFreitext(row, startingMode);
                    break;

                case eFragentyp.Vokabel:
                    // Only vocabulary questions receive the question definition.
                    fragebase = new FragenData.FrageVokabel(row, startingMode, def);
                    break;

                default:
                    // Any unrecognised type is treated as a free-text question.
                    fragebase = new FrageFreitext(row, startingMode);
                    break;
            }

            // The function is only stored here and is not called.
            fragebase.FuncGetFrageZusatzinfos = funcGetFrageZusatzinfos;
            return fragebase;
        }
    }
}
