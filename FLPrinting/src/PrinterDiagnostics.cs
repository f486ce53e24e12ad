/*
 * Decides whether a printer is a document printer. It asks WMI's Win32_Printer for printers whose
 * name ends with the given name and scans the string values of their device and driver properties
 * for a fixed list of lower-case substrings. If the query throws, it scans the printer name itself
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace FLPrinting
{
  internal static class PrinterDiagnostics
  {
    /// <summary>
    /// Determines whether the specified printer is a "Document-Drucker", e.g. PDFCreator etc. and NOT a writable printer.
    /// issuing 
    /// http://dotnet.dzone.com/articles/using-c-and-wmi-query-networked-printers-on-the-local-network
    /// </summary>
    /// <param name="printerName">Name of the printer.</param>
    /// <returns>
    ///   <c>true</c> if the specified printer name is a "Document-Drucker"; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDocumentPrinter(string a_printerName)
    {
      var result = false;
      try
      {
        // LIKE with a leading % matches any printer name ending in the given text; quotes and
        // backslashes are escaped so the name cannot end the WQL string literal.
        using (var searcher = new ManagementObjectSearcher(string.Format("SELECT * from Win32_Printer WHERE Name LIKE '%{0}'", EscapeWqlString(a_printerName))))
        {
          foreach (var printer in searcher.Get())
          {
            // One matching printer among several results is enough to return true.
            if (IsDocumentPrinter(printer.Properties))
              result = true;
          }
        }
      }
      catch (Exception)
      {
        if (IsDocumentPrinterName(new[] { a_printerName }))
          result = true;
      }
      return result;
    }

    private static string EscapeWqlString(string a_value)
    {
      if (a_value == null)
        return null;
      return a_value.Replace("\\", "\\\\").Replace("'", "\\'");
    }

    private static bool IsDocumentPrinter(PropertyDataCollection a_printerProperties)
    {
      var listInfos = new List<string>();
      foreach (PropertyData info in a_printerProperties)
      {
        // Property names are compared in lower case, and only string values are collected.
        if (info.Name.ToLower().Contains("device") || info.Name.ToLower().Contains("driver"))
        {
          if (info.Value is string)
          {
            listInfos.Add(info.Value as string);
          }
        }
      }

      return IsDocumentPrinterName(listInfos.ToArray());
    }

    private static bool IsDocumentPrinterName(string[] a_driverinfo)
    {
      return a_driverinfo.Any(info =>
      {
        return info.ToLower().Contains("pdf") || info.ToLower().Contains("xps") ||
        info.ToLower().Contains("adobe") || info.ToLower().Contains("acrobat") ||
        info.ToLower().Contains("edocprintpro") || info.ToLower().Contains("viprinter");
      });
    }
  }
}
