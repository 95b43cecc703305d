using melveLia.MedullaClr.MediaClr;

namespace melveLia.SDK.CameraCalibrationClr
{
  /// <summary>
  /// Grid pose and image-space geometry found in one analysed frame; Ready stays false until the
  /// fields are filled.
  /// </summary>
  public class CalibratorFrameCharacteristics
  {
    public melveLia.MedullaClr.MediaClr.TimeCode Timestamp;
    public System.Drawing.RectangleF GridBounds;
    public System.Drawing.PointF GridMid;
    public System.Drawing.PointF[] Corners;
    public System.Drawing.PointF[] ProjectionBoundPoints;
    /// <summary>
    /// Start as false so that a default instance reads as holding no detected grid.
    /// </summary>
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
  }
}
