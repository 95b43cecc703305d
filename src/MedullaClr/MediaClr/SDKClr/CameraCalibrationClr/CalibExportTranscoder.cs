/*
 * Holds the settings of an export transcode: source and target file names, cut-in and cut-out
 * timecodes, and native transcoder, camera, profile and split-screen fields. The four properties
 * store and return values without any checks.
 */
using System;

using melveLia.MedullaClr;
using melveLia.MedullaClr.MediaClr;
using melveLia.MedullaClr.Media;
using melveLia.Medulla.SDK.CameraCalibrationClr;
using melveLia.MedullaClr.MediaClr.Service;

using System.Runtime.InteropServices;
using System.Runtime;

namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
  public partial class CalibExportTranscoder : IDisposable
  {
    public string SourceFileName
    {
      get
      {
        return mSourceFileName;
      }
      set
      {
        mSourceFileName = value;
      }
    }

    public string TargetFileName
    {
      get
      {
        return mTargetFileName;
      }
      set
      {
        mTargetFileName = value;
      }
    }

    public TimeCode CutIn
    {
      get
      {
        return mCutIn;
      }
      set
      {
        mCutIn = value;
      }
    }

    public TimeCode CutOut
    {
      get
      {
        return mCutOut;
      }
      set
      {
        mCutOut = value;
      }
    }

    #region IDisposable implementation
    /// <summary>
    /// Both branches call CleanUp, so explicit disposal and a call with false release the same
    /// state.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        CleanUp();
      }
      else
      {
        CleanUp();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // Keeps the finalizer from running once CleanUp has already run.
      GC.SuppressFinalize(this);
    }
    #endregion	

    /// <summary>
    /// Native pointer that starts null; mCamera and mProfile also start null.
    /// </summary>
    private unsafe melveLia.Medulla.Media.IMediaTranscoderProcess* mTranscoderProcess = null;
    private ValueType mCamera = null;
    private melveLia.MedullaClr.MediaClr.Service.MediaTranscodeProfile mProfile = null;
    private string mSourceFileName;
    private string mTargetFileName;
    private Guid mSplitscreenMode;
    private TimeCode mCutIn;
    private TimeCode mCutOut;
  }
}
