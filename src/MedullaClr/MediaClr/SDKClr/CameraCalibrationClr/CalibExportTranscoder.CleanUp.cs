/*
 * Deletes the native transcoder process at most once and drops the profile and camera references,
 * so a repeated call skips the delete.
 */
namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
  public partial class CalibExportTranscoder
  {
    private unsafe void CleanUp()
    {
      if (mTranscoderProcess != null)
      {
        NativeMethods.Delete(mTranscoderProcess);
        mTranscoderProcess = null;
      }
      mProfile = null;
      mCamera = null;
    }
  }
}
