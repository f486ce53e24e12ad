/*
 * Converts lengths between millimetres and hundredths of an inch, the unit of System.Drawing
 * margins, using 3.937008 hundredths per millimetre (25.4 mm per inch).
 */
using System;

namespace FLPrinting
{
  internal static class MetricConverter
  {
    // "urspruenglicher" Faktor
    private const float FactorMmToZoll = 3.937008f;
    //Hunderstelzoll = Zoll / 100


    internal static float MmFromHunderstelZoll(float hunderstelZoll)
    {
      return hunderstelZoll / FactorMmToZoll;
    }

    internal static float HunderstelZollFromMm(float mm)
    {
      return mm * FactorMmToZoll;
    }

    internal static int MmFromHunderstelZollAsInt(float hunderstelZoll)
    {
      return (int)Math.Round(MmFromHunderstelZoll(hunderstelZoll), 0);
    }

    internal static int HunderstelZollFromMmAsInt(float mm)
    {
      // Example: 25 mm gives 98.43, rounded to 98; exact midpoints round to the even neighbour
      // under Math.Round's default.
      return (int)Math.Round(HunderstelZollFromMm(mm), 0);
    }
  }
}
