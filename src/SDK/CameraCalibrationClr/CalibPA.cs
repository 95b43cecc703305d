/*
 * Runs an external rk.exe tool to register a product serial or to run a check, then reports the
 * license state through CheckLiz. Static flags hold switches shared across the process.
 */
using System;
using System.Text;
using System.IO;

using System.Diagnostics;
using System.Reflection;

namespace melveLia.SDK.CameraCalibrationClr
{
  public partial class CalibPA
  {
    static public bool AlwaysTryout = false;

    static public bool AlwaysLicensed = false;

    static public bool LizBlocked = false;

    static public bool AddSerial(string serial)
    {
      // Needs an entry assembly; this lookup sits outside the try, so its exceptions reach the
      // caller.
      string dir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

      string rkPath = Path.Combine(dir, "pa\\rk.exe");
      if (!File.Exists(rkPath))
      {
        // Fallback relative path, resolved against the current working directory.
        rkPath = "rk.exe";
        if (!File.Exists(rkPath))
        {
          Trace.WriteLine("File not found: " + rkPath);
          return false;
        }
      }
      try
      {
        if (String.IsNullOrEmpty(serial))
          serial = "Check";
        else
        {
          StringBuilder key = new StringBuilder();
          // Example: "ab c-1!" becomes "ABC-1" after uppercasing and dropping everything except
          // letters, digits and hyphens.
          foreach (char c in serial.ToUpper())
            if (Char.IsLetterOrDigit(c) || c == '-')
              key.Append(c);
          serial = "Product defishr addkey " + key.ToString();
        }
        Process process = Process.Start(rkPath, serial);
        process.WaitForExit();
      }
      catch (Exception exception)
      {
        // A failed start is only traced; CheckLiz still runs below.
        Trace.WriteLine(exception.Message);
      }
      return CheckLiz();
    }

    static public bool AddCaller()
    {
      return CalibPA.AddSerial(null);
    }
  }
}
