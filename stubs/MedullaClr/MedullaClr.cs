// Stand-in for the outside media framework (no registry serves it): only the types and members that
// the calibration library and its host call, written from those callers.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using melveLia.MedullaClr.Media;

namespace melveLia.MedullaClr
{
  public interface IPAUtil
  {
    bool Blocked { get; set; }
  }

  /// <summary>A unit of the framework; only created and passed on.</summary>
  public class ComObject
  {
  }
}

namespace melveLia.MedullaClr.MediaClr
{
  /// <summary>A time in a clip, in seconds.</summary>
  public struct TimeCode
  {
    public TimeCode(double seconds)
    {
      Seconds = seconds;
    }

    public double Seconds { get; }
  }

  public interface ISuperVidFrame
  {
    int Width { get; }
    int Height { get; }
    /// <summary>32-bit BGRA rows, top to bottom, Width * 4 bytes each.</summary>
    byte[] Pixels { get; }
    TimeCode TimeCode { get; }
  }

  /// <summary>The host's frame, taken from a bitmap.</summary>
  public class SuperVidFrame : ISuperVidFrame
  {
    public SuperVidFrame(Bitmap bitmap, TimeCode timeCode)
    {
      Width = bitmap.Width;
      Height = bitmap.Height;
      TimeCode = timeCode;
      Pixels = new byte[Width * Height * 4];
      BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
      Marshal.Copy(data.Scan0, Pixels, 0, Pixels.Length);
      bitmap.UnlockBits(data);
    }

    public int Width { get; }
    public int Height { get; }
    public byte[] Pixels { get; }
    public TimeCode TimeCode { get; }
  }

  public interface ISuperMedia
  {
    void Close();
    void SetLensIntrinsic(melveLiaCameraCalibrationUIntrinsic intrinsic);
  }

  /// <summary>A media that keeps the lens intrinsic it was given and knows whether it was closed.</summary>
  public class SuperMedia : ISuperMedia
  {
    public melveLiaCameraCalibrationUIntrinsic LensIntrinsic { get; private set; }
    public bool Closed { get; private set; }

    public void Close()
    {
      Closed = true;
    }

    public void SetLensIntrinsic(melveLiaCameraCalibrationUIntrinsic intrinsic)
    {
      LensIntrinsic = intrinsic;
    }
  }
}

namespace melveLia.MedullaClr.MediaClr.Service
{
  public class MediaExportBinServiceComponent : System.ComponentModel.Component
  {
    /// <summary>The identity of the clips this bin exports.</summary>
    public ComObject ClipIdentity { get; set; }
  }

  public class MediaTranscodeProfile
  {
  }
}

namespace melveLia.MedullaClr.Media
{
  /// <summary>The framework's native lens intrinsic.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct melveLiaCameraCalibrationUIntrinsic
  {
    public int ImageWidth;
    public int ImageHeight;
    public double Fx;
    public double Fy;
    public double Cx;
    public double Cy;
    public double K1;
    public double K2;
    public double P1;
    public double P2;
    public double K3;
  }
}

namespace melveLia.Medulla.Media
{
  public struct IMediaTranscoderProcess
  {
  }
}

namespace melveLia.Medulla.pProductActivation
{
  public struct CProductActivation
  {
    /// <summary>The framework's product-activation query; this stand-in never activates a product.</summary>
    public static bool IsActivated(string product)
    {
      return false;
    }
  }
}

namespace std
{
  /// <summary>A native string handle: a pointer to a null-terminated UTF-16 buffer.</summary>
  public unsafe struct NativeHandle
  {
    public char* Buffer;
  }
}
