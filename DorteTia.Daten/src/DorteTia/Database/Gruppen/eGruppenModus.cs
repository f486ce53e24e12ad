/*
 * Gives two modes, Kombinieren (value 0) and Summe (value 1).
 */
namespace Dortetia.Database.Gruppen
{
    public enum eGruppenModus
    {
        Kombinieren,
        Summe,
    }
}
