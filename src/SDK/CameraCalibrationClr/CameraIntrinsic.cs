using System.Runtime.InteropServices;

namespace melveLia.SDK.CameraCalibrationClr
{
	/// <summary>
	/// A camera's intrinsics from a calibration: image size, focal lengths and principal point in pixels,
	/// radial (K1, K2, K3) and tangential (P1, P2) distortion. Laid out as the native core writes it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CameraIntrinsic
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
