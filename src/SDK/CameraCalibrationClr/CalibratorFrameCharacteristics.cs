/*
 * Managed copy of a native per-frame analysis result. Assign reads the corner list, derives the
 * grid's four outer corners, bounding box and mean point, copies six pose values, and sets Ready.
 * Until then Ready is false and the corner arrays are null.
 */
using System.Linq;

using melveLia.MedullaClr.MediaClr;

namespace melveLia.SDK.CameraCalibrationClr
{
  public class CalibratorFrameCharacteristics
  {
    public melveLia.MedullaClr.MediaClr.TimeCode Timestamp;
    public System.Drawing.RectangleF GridBounds;
    public System.Drawing.PointF GridMid;
    public System.Drawing.PointF[] Corners;
    public System.Drawing.PointF[] ProjectionBoundPoints;
    public bool Ready;

    public float TranslationX;
    public float TranslationY;
    public float TranslationZ;
    public float AngleX;
    public float AngleY;
    public float AngleZ;

    public CalibratorFrameCharacteristics()
    {
      GridBounds = System.Drawing.RectangleF.Empty;
      GridMid = System.Drawing.PointF.Empty;
      Ready = false;
    }

    internal unsafe void Assign(melveLia.SDK.CameraCalibration.CalibCvApp.CFrameCharacteristics* cFChars)
    {
      Timestamp = new TimeCode(cFChars->Timestamp);
      // Native corners are interleaved x,y pairs, so corner i reads elements 2i and 2i+1.
      Corners = new System.Drawing.PointF[cFChars->CornerCount];
      for (int i = 0; i < Corners.Length; ++i)
        Corners[i] = new System.Drawing.PointF(cFChars->Corners[2 * i], cFChars->Corners[2 * i + 1]);

      // Corners run row by row, so the grid's outer corners are the ends of the first and last rows.
      int last = Corners.Length - 1, columns = cFChars->Columns;
      // Example: 3 columns and 6 corners give indices 0, 2, 5 and 3. The indexing needs at least
      // one full row of Columns corners.
      ProjectionBoundPoints = new[] { Corners[0], Corners[columns - 1], Corners[last], Corners[last - columns + 1] };
      float left = Corners.Min(p => p.X), top = Corners.Min(p => p.Y);
      // Example: corners (10,20), (30,20), (10,40) and (30,40) give a 20 by 20 rectangle at
      // (10,20) and a mid point of (20,30).
      GridBounds = new System.Drawing.RectangleF(left, top, Corners.Max(p => p.X) - left, Corners.Max(p => p.Y) - top);
      GridMid = new System.Drawing.PointF(Corners.Average(p => p.X), Corners.Average(p => p.Y));

      // Pose holds three translations followed by three angles.
      TranslationX = cFChars->Pose[0];
      TranslationY = cFChars->Pose[1];
      TranslationZ = cFChars->Pose[2];
      AngleX = cFChars->Pose[3];
      AngleY = cFChars->Pose[4];
      AngleZ = cFChars->Pose[5];
      Ready = true;
    }
  }
}
