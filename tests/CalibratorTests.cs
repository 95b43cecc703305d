/*
 * Tests the Calibrator on chessboard images rendered through a known pinhole camera, so the
 * recovered intrinsics can be compared with F, Cx and Cy. The static constructor renders five
 * tilted boards once, and every test reuses them; each test makes its own Calibrator. The tests
 * cover a full calibration with pose and optimisation, frames without a grid, too few frames,
 * Config's refusals, Clear, and reconfiguring.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using melveLia.MedullaClr.MediaClr;
using melveLia.SDK.CameraCalibrationClr;
using Xunit;

public class CalibratorTests
{
  /// <summary>
  /// These are the camera the images are drawn with; 640 by 480 images put the principal point at
  /// their centre (320, 240).
  /// </summary>
  const double F = 600, Cx = 320, Cy = 240;

  // A 10 by 7 square board (9 by 6 inner corners), one unit a square, turned by ax and ay (radians)
  // and seen at distance z through a camera with focal length F and centre (Cx, Cy); 2x2 supersampled.
  static SuperVidFrame Board(double ax, double ay, double z, double seconds)
  {
    double sx = Math.Sin(ax), cx = Math.Cos(ax), sy = Math.Sin(ay), cy = Math.Cos(ay);
    // r1, r2 and r3 are the rows of a rotation about x by ax and about y by ay. The board lies in
    // the plane through t whose normal is r3, and r1 and r2 give positions along the board.
    double[] r1 = { cy, 0, -sy }, r2 = { sy * sx, cx, cy * sx }, r3 = { sy * cx, -sx, cy * cx }, t = { 0, 0, z };
    Func<double[], double[], double> dot = (a, b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
    byte[] pixels = new byte[640 * 480 * 4];
    for (int v = 0; v < 480; ++v)
      for (int u = 0; u < 640; ++u)
      {
        int white = 0;
        for (int s = 0; s < 4; ++s)
        {
          // s runs over the four sub-pixel offsets 0 and 0.5 in u and v. Each is turned into a ray
          // direction with z = 1.
          double[] d = { (u + s % 2 * 0.5 - Cx) / F, (v + s / 2 * 0.5 - Cy) / F, 1 };
          // k scales the ray until it meets the board plane. With ax = ay = 0, r3 is (0, 0, 1), so
          // k = 18 / 1 = 18.
          double k = dot(r3, t) / dot(r3, d);
          double[] p = { k * d[0] - t[0], k * d[1] - t[1], k * d[2] - t[2] };
          // The offsets 5 and 3.5 centre the board on t: i covers 10 squares and j covers 7. At
          // the image centre with no tilt, p is 0, so i = 5 and j = 3, and since (5 + 3) is even
          // that square is black.
          int i = (int)Math.Floor(dot(r1, p) + 5), j = (int)Math.Floor(dot(r2, p) + 3.5);
          // Sub-samples off the board and on squares with an odd sum count as white, so the board
          // sits on a white surround.
          white += i < 0 || i >= 10 || j < 0 || j >= 7 || (i + j) % 2 == 1 ? 1 : 0;
        }
        for (int c = 0; c < 3; ++c)
          pixels[(v * 640 + u) * 4 + c] = (byte)(white * 255 / 4);
        pixels[(v * 640 + u) * 4 + 3] = 255;
      }
    // The pixels go through a Bitmap so that SuperVidFrame reads them the same way it reads the
    // host's images.
    using (Bitmap bitmap = new Bitmap(640, 480, PixelFormat.Format32bppArgb))
    {
      BitmapData data = bitmap.LockBits(new Rectangle(0, 0, 640, 480), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
      Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
      bitmap.UnlockBits(data);
      return new SuperVidFrame(bitmap, new TimeCode(seconds));
    }
  }

  /// <summary>
  /// Each pair is an (ax, ay) tilt in radians, and every view is tilted differently.
  /// </summary>
  static readonly double[,] Poses = { { 0.3, 0 }, { -0.3, 0.1 }, { 0, 0.35 }, { 0.1, -0.35 }, { 0.25, 0.25 } };
  static readonly SuperVidFrame[] Frames = new SuperVidFrame[5];
  /// <summary>
  /// An empty bitmap with no board, used as a frame where no grid can be found.
  /// </summary>
  static readonly SuperVidFrame Blank = new SuperVidFrame(new Bitmap(640, 480), new TimeCode(0));

  static CalibratorTests()
  {
    for (int i = 0; i < 5; ++i)
      Frames[i] = Board(Poses[i, 0], Poses[i, 1], 18, i);
  }

  [Fact]
  public void FramesOfAKnownCameraGiveItsIntrinsics()
  {
    using (Calibrator calibrator = new Calibrator())
    {
      Assert.True(calibrator.Config(1, 9, 6, false, 25));
      foreach (SuperVidFrame frame in Frames)
        calibrator.Analysis(frame);
      // All five views show the full 9 by 6 grid of inner corners, so each becomes a good frame.
      Assert.Equal(5, calibrator.GoodFrameCount);
      Assert.True(calibrator.PerformIntrinsic(false));

      CameraIntrinsic intrinsic;
      double error;
      Assert.True(calibrator.GetIntrinsic(out intrinsic, out error));
      // The focal lengths may be off by 2% of F (12 pixels), and the centre by 5 pixels.
      Assert.Equal(F, intrinsic.Fx, 0.02 * F);
      Assert.Equal(F, intrinsic.Fy, 0.02 * F);
      Assert.Equal(Cx, intrinsic.Cx, 5.0);
      Assert.Equal(Cy, intrinsic.Cy, 5.0);
      Assert.Equal(0, intrinsic.K3);
      Assert.InRange(error, 0.001, 0.5);
      for (int i = 0; i < 5; ++i)
      {
        CalibratorFrame good = calibrator.GetGoodFrame(i, false);
        // With animSequence false, both the frame number and the time equal the frame's index
        // here.
        Assert.Equal(i, good.FrameNumber);
        Assert.Equal(i, good.TimeCode);
        Assert.InRange(good.ReprojectionErrors, 0.001, 1);
      }

      // The pose is taken with the calibrated camera: a board facing it stands 18 cells away.
      CalibratorFrameCharacteristics c = calibrator.GetFrameCharacteristics(Board(0, 0, 18, 9));
      Assert.True(c.Ready);
      // 9 by 6 inner corners give 54 points.
      Assert.Equal(54, c.Corners.Length);
      // The cell size is 1, so the distance is measured in cells.
      Assert.Equal(18, c.TranslationZ, 0.3);
      // The middle of the inner-corner grid lies at the board centre t, which a board facing the
      // camera projects onto the principal point.
      Assert.Equal(Cx, c.GridMid.X, 1.0);
      Assert.Equal(Cy, c.GridMid.Y, 1.0);
      Assert.Equal(c.GridBounds.Width, Math.Abs(c.ProjectionBoundPoints[1].X - c.ProjectionBoundPoints[0].X), 1.0);
      Assert.Equal(c.GridBounds.Height, Math.Abs(c.ProjectionBoundPoints[2].Y - c.ProjectionBoundPoints[1].Y), 1.0);
      // Asking for characteristics does not add a good frame.
      Assert.Equal(5, calibrator.GoodFrameCount);

      Assert.True(calibrator.OptimizeGoodFrames());
      // Optimising may drop frames but must leave at least 3.
      Assert.InRange(calibrator.GoodFrameCount, 3, 5);
    }
  }

  [Fact]
  public void FramesWithoutGridAndTooFewFramesGiveNoCalibration()
  {
    using (Calibrator calibrator = new Calibrator())
    {
      // animSequence is true here, so a frame's number comes from its time: 2 s at 25 frames per
      // second gives 50, as checked below.
      calibrator.Config(1, 9, 6, true, 25);
      calibrator.Analysis(Blank);
      calibrator.Analysis(Board(0.2, 0, 18, 2));
      CalibratorFrameCharacteristics[] analysed;
      calibrator.GetAnalysisFrameCharacteristics(out analysed);
      // The blank frame's entry is null, while the frame with a board is ready.
      Assert.Null(analysed[0]);
      Assert.True(analysed[1].Ready);
      Assert.False(calibrator.GetFrameCharacteristics(Blank).Ready);

      Assert.Equal(1, calibrator.GoodFrameCount);
      // Indices outside 0 to GoodFrameCount - 1 give null.
      Assert.Null(calibrator.GetGoodFrame(-1, true));
      Assert.Null(calibrator.GetGoodFrame(1, true));
      CalibratorFrame good = calibrator.GetGoodFrame(0, true);
      Assert.Equal(50, good.FrameNumber);
      Assert.Equal(new Size(640, 480), good.Bitmap.Size);
      Assert.Null(calibrator.GetGoodFrame(0, false).Bitmap);
      // The bitmap belongs to the caller, who disposes it.
      good.Bitmap.Dispose();

      // This makes two good frames, too few for optimising, calibrating or reading intrinsics.
      calibrator.Analysis(Frames[0]);
      Assert.False(calibrator.OptimizeGoodFrames());
      Assert.False(calibrator.PerformIntrinsic(true));
      CameraIntrinsic intrinsic;
      double error;
      Assert.False(calibrator.GetIntrinsic(out intrinsic, out error));
    }
  }

  [Fact]
  public void ConfigRefusesImpossibleBoardsAndClearKeepsTheConfiguration()
  {
    using (Calibrator calibrator = new Calibrator())
    {
      Assert.True(calibrator.Config(1, 9, 6, false, 25));
      calibrator.Analysis(Frames[0]);
      // Each refused call leaves the old configuration and the collected frame, so the count stays
      // 1.
      Assert.False(calibrator.Config(0, 9, 6, false, 25));
      Assert.False(calibrator.Config(1, 2, 6, false, 25));
      Assert.False(calibrator.Config(1, 9, 2, false, 25));
      Assert.False(calibrator.Config(1, 9, 6, false, 0));
      Assert.Equal(1, calibrator.GoodFrameCount);

      foreach (SuperVidFrame frame in Frames)
        calibrator.Analysis(frame);
      Assert.True(calibrator.PerformIntrinsic(true));
      // Clear drops the intrinsics and the analysed frames but keeps the 9 by 6 board, since the
      // next frame is found again.
      calibrator.Clear();
      CameraIntrinsic intrinsic;
      double error;
      Assert.False(calibrator.GetIntrinsic(out intrinsic, out error));
      CalibratorFrameCharacteristics[] analysed;
      calibrator.GetAnalysisFrameCharacteristics(out analysed);
      Assert.Empty(analysed);
      calibrator.Analysis(Frames[1]);
      Assert.Equal(1, calibrator.GoodFrameCount);

      // An accepted configuration drops the frames collected under the old one.
      Assert.True(calibrator.Config(1, 8, 6, false, 25));
      Assert.Equal(0, calibrator.GoodFrameCount);
      // The second Close must do nothing.
      calibrator.Close();
      calibrator.Close();
    }
  }
}
