/*
 * Lists three order choices: normal, umgekehrt and random.
 */
namespace DorteTia.Auswahldefinition
{
	public enum eReihenfolge
	{
		normal,
		umgekehrt,
		random,
	}
}
