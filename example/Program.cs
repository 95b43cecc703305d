// The host's part: calibrates a camera from photographs of a printed chessboard.
// Usage: example.exe HRZ_CORNERS VRT_CORNERS IMAGE...
using System;
using System.Drawing;

using melveLia.MedullaClr.MediaClr;
using melveLia.SDK.CameraCalibrationClr;

static class Program
{
  static int Main(string[] args)
  {
    // The program needs two corner counts and at least one image path; it exits with 2 on a usage
    // or board error and with 1 when calibration fails.
    if (args.Length < 3)
    {
      Console.Error.WriteLine("usage: example.exe HRZ_CORNERS VRT_CORNERS IMAGE...");
      return 2;
    }
    Console.WriteLine("licensed: " + CalibPA.AddCaller());

    using (Calibrator calibrator = new Calibrator())
    {
      // Cell size 1 and 25 frames per second are fixed here, so only the corner counts from the
      // command line can make Config refuse; int.Parse throws on an argument that is not a number.
      if (!calibrator.Config(1, int.Parse(args[0]), int.Parse(args[1]), false, 25))
      {
        Console.Error.WriteLine("no chessboard has " + args[0] + " by " + args[1] + " inner corners");
        return 2;
      }
      for (int i = 2; i < args.Length; ++i)
      {
        // Analysis returns nothing, so a found grid shows only as a rise in GoodFrameCount between
        // before and after the call.
        int before = calibrator.GoodFrameCount;
        using (Bitmap bitmap = new Bitmap(args[i]))
          calibrator.Analysis(new SuperVidFrame(bitmap, new TimeCode(i - 2)));
        Console.WriteLine(args[i] + ": " + (calibrator.GoodFrameCount > before ? "grid found" : "no grid"));
      }
      Console.WriteLine("good frames: " + calibrator.GoodFrameCount);

      CameraIntrinsic c;
      double error;
      // Because of short-circuit evaluation, GetIntrinsic runs only after PerformIntrinsic
      // succeeds.
      if (!calibrator.PerformIntrinsic(true) || !calibrator.GetIntrinsic(out c, out error))
      {
        Console.WriteLine("calibration failed: at least 3 good frames are needed");
        return 1;
      }
      Console.WriteLine($"image {c.ImageWidth}x{c.ImageHeight} fx {c.Fx:F2} fy {c.Fy:F2} cx {c.Cx:F2} cy {c.Cy:F2}");
      Console.WriteLine($"k1 {c.K1:F5} k2 {c.K2:F5} p1 {c.P1:F5} p2 {c.P2:F5} k3 {c.K3:F5} error {error:F4}");
      for (int i = 0; i < calibrator.GoodFrameCount; ++i)
      {
        // With makeBitmap false only the numbers come back, so there is no bitmap to dispose.
        CalibratorFrame frame = calibrator.GetGoodFrame(i, false);
        Console.WriteLine($"frame {frame.FrameNumber}: error {frame.ReprojectionErrors:F4}");
      }
    }
    return 0;
  }
}
