/*
 * Owns a native view-frustum object and deletes it when disposed explicitly.
 */
using System;

#region PROJECT DEPENDENCIES
using melveLia.SDK.CameraCalibrationClr;
#endregion // PROJECT DEPENDENCIES

namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
  public class CalibViewFrustum : System.IDisposable
  {
    #region MEMBER VARIABLES
    /// <summary>
    /// Owned by this instance and deleted only through Dispose.
    /// </summary>
    private unsafe melveLia.SDK.CameraCalibration.CalibFrustumMath.CViewFrustum* ViewFrustum;
    #endregion // MEMBER VARIABLES

    #region USER METHODS
    //--------------------------------------------------------------------
    private unsafe void DeleteViewFrustum()
    {
      // The pointer is nulled afterwards, so a second Dispose passes null to Delete.
      NativeMethods.Delete(ViewFrustum);
      ViewFrustum = null;
    }
    //--------------------------------------------------------------------
    protected virtual void Dispose(bool disposing)
    {
      // Only the disposing path deletes the native object; a call with false leaves it allocated.
      if (disposing)
      {
        DeleteViewFrustum();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion // USER METHODS
  }
}
