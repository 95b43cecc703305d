/*
 * Exercises the media-side classes through their public members: the service component's
 * initialisation and disposal, the preview handing an intrinsic to its media, reading a native
 * string handle, disposing native owners twice, and the licence check. SuperMedia records the lens
 * it receives and whether it was closed, and the preview test reads both back.
 */
using System.ComponentModel;
using System.Linq;

using melveLia.Medulla.SDK.CameraCalibrationClr;
using melveLia.MedullaClr.MediaClr;
using melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr;
using melveLia.MedullaClr.MediaClr.Service;
using melveLia.SDK.CameraCalibrationClr;
using Xunit;

public class MediaTests
{
  [Fact]
  public void EndInitMakesTheUnitAndHandsItToTheExportBin()
  {
    using (Container container = new Container())
    {
      CalibMediaServiceComponent component = new CalibMediaServiceComponent(container);
      // Building the component with a container adds it to that container.
      Assert.Same(component, container.Components.Cast<IComponent>().Single());
      int unitChanged = 0, enabledChanged = 0;
      component.UnitChanged += (s, e) => ++unitChanged;
      component.OperationEnabledChanged += (s, e) => ++enabledChanged;
      MediaExportBinServiceComponent bin = new MediaExportBinServiceComponent();

      component.BeginInit();
      // The bin is set before EndInit, so the hand-over in EndInit finds it and enables the
      // operation.
      component.ExportBinService = bin;
      component.EndInit();
      Assert.NotNull(component.Unit);
      Assert.True(component.OperationEnabled);
      Assert.Same(component.Unit, bin.ClipIdentity);
      // Making the unit in EndInit raises no UnitChanged, and enabling the operation raises
      // OperationEnabledChanged once.
      Assert.Equal(0, unitChanged);
      Assert.Equal(1, enabledChanged);

      // Dispose clears the unit and the bin without raising UnitChanged.
      component.Dispose();
      Assert.Null(component.Unit);
      Assert.Null(component.ExportBinService);
      Assert.Equal(0, unitChanged);
    }
  }

  [Fact]
  public void WithoutExportBinTheOperationStaysDisabled()
  {
    using (CalibMediaServiceComponent component = new CalibMediaServiceComponent())
    {
      component.BeginInit();
      component.EndInit();
      Assert.NotNull(component.Unit);
      // The unit exists, but without a bin the operation stays disabled.
      Assert.False(component.OperationEnabled);
    }
  }

  [Fact]
  public void PreviewHandsTheIntrinsicToItsMediaAndClosesIt()
  {
    SuperMedia media = new SuperMedia();
    CalibPreviewObject preview = new CalibPreviewObject();
    preview.Media = media;
    preview.Intrinsic = new CameraIntrinsic { ImageWidth = 640, ImageHeight = 480, Fx = 600, Fy = 601, Cx = 320, Cy = 240, K1 = 0.1, K2 = 0.2, P1 = 0.3, P2 = 0.4, K3 = 0.5 };
    // Setting null afterwards leaves the lens the media already holds.
    preview.Intrinsic = null;
    var lens = media.LensIntrinsic;
    // Every field has a distinct value, so a swapped field in the copy would show here.
    Assert.Equal(new double[] { 640, 480, 600, 601, 320, 240, 0.1, 0.2, 0.3, 0.4, 0.5 },
                 new double[] { lens.ImageWidth, lens.ImageHeight, lens.Fx, lens.Fy, lens.Cx, lens.Cy, lens.K1, lens.K2, lens.P1, lens.P2, lens.K3 });
    preview.Dispose();
    // Disposing the preview closes its media.
    Assert.True(media.Closed);
  }

  [Fact]
  public unsafe void ToStringReadsTheHandlesBuffer()
  {
    // fixed pins the string's UTF-16 characters, which .NET keeps null-terminated, matching the
    // buffer a handle points to.
    fixed (char* buffer = "lens 1")
    {
      std.NativeHandle handle = new std.NativeHandle { Buffer = buffer };
      Assert.Equal("lens 1", CalibMedullaMedia.ToString(&handle));
    }
  }

  [Fact]
  public void NativeOwnersMayBeDisposedTwice()
  {
    CalibExportTranscoder transcoder = new CalibExportTranscoder();
    Undistoration undistoration = new Undistoration();
    CalibViewFrustum frustum = new CalibViewFrustum();
    // Each object is disposed twice, and neither pass may throw.
    for (int i = 0; i < 2; ++i)
    {
      transcoder.Dispose();
      undistoration.Dispose();
      frustum.Dispose();
    }
  }

  [Fact]
  public void TheLicenceCheckRefusesWhateverTheFlags()
  {
    try
    {
      Assert.False(CalibPA.CheckLiz());
      // Neither AlwaysLicensed nor a Blocked set through a component lets the check pass; Blocked
      // sets the static LizBlocked flag.
      CalibPA.AlwaysLicensed = true;
      Assert.False(CalibPA.CheckLiz());
      new CalibMediaServiceComponent().Blocked = true;
      Assert.True(CalibPA.LizBlocked);
      Assert.False(CalibPA.CheckLiz());
    }
    finally
    {
      // Both flags are static, so they are reset for the other tests.
      CalibPA.AlwaysLicensed = false;
      CalibPA.LizBlocked = false;
    }
  }
}
