/*
 * Defines two internal orientation values, horizontal and vertical.
 */
namespace FLPrinting.PrintParts
{
    internal enum eFragenOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
