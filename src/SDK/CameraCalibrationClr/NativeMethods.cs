/*
 * Declares the entry points of the native calibration core and empty structs for native types that
 * managed code only points to. Every call except getCalApp and the Delete functions takes the CApp
 * pointer, and each bool crosses as one byte through the U1 marshalling. CFrameCharacteristics
 * mirrors only the leading native fields, so it is read through pointers the core returns and is
 * never allocated here.
 */
using System.Runtime.InteropServices;

using melveLia.SDK.CameraCalibration.CalibCvApp;

namespace cv
{
	/// <summary>
	/// Native OpenCV matrix; only pointed to.
	/// </summary>
	internal struct Mat
	{
	}
}

namespace melveLia.SDK.CameraCalibration.CalibFrustumMath
{
	internal struct CViewFrustum
	{
	}
}

namespace melveLia.SDK.CameraCalibration.CalibCvApp
{
	/// <summary>
	/// The app's layout is never read on this side; only its address is passed back to the core.
	/// </summary>
	internal struct CApp
	{
	}

	/// <summary>
	/// The leading fields of the native CFrameCharacteristics (src/SDK/CameraCalibration/CalibCvApp.cpp).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct CFrameCharacteristics
	{
		public double Timestamp;
		/// <summary>
		/// A fixed buffer keeps the six floats inline, matching the layout of a native array.
		/// </summary>
		public fixed float Pose[6];
		public int Columns;
		public int CornerCount;
		/// <summary>
		/// Points into memory the core owns, holding CornerCount corners.
		/// </summary>
		public float* Corners;
	}
}

/// <summary>
/// Entry points of the native calibration core, libCalibCvApp.so beside this assembly.
/// </summary>
internal static unsafe class NativeMethods
{
	/// <summary>
	/// DllImport adds the platform prefix and suffix, so on Linux this name resolves to
	/// libCalibCvApp.so.
	/// </summary>
	private const string Core = "CalibCvApp";

	[DllImport(Core)]
	public static extern CApp* getCalApp();

	[DllImport(Core)]
	public static extern void closeCalApp(CApp* app);

	[DllImport(Core)]
	public static extern void Delete(void* p);

	[DllImport(Core)]
	public static extern void DeleteMat(cv.Mat* m, uint flags);

	[DllImport(Core)]
	public static extern void* GetBuffer(std.NativeHandle* s);

	[DllImport(Core)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool configApp(CApp* app, int cellSize, int hrzCorners, int vrtCorners, [MarshalAs(UnmanagedType.U1)] bool animSequence, float frameRate);

	[DllImport(Core)]
	public static extern void clearApp(CApp* app);

	[DllImport(Core)]
	public static extern int getGoodFrameCount(CApp* app);

	[DllImport(Core)]
	public static extern int getFrameCharacteristicsCount(CApp* app);

	[DllImport(Core)]
	public static extern CFrameCharacteristics* getFrameCharacteristicsAt(CApp* app, int i);

	/// <summary>
	/// keep decides whether a frame with a found grid is stored; the returned pointer may be null.
	/// </summary>
	[DllImport(Core)]
	public static extern CFrameCharacteristics* analyseFrame(CApp* app, byte* bgra, int width, int height, double timeCode, [MarshalAs(UnmanagedType.U1)] bool keep);

	/// <summary>
	/// The returned block is width * height * 4 bytes of core-owned memory, or null for an invalid
	/// index.
	/// </summary>
	[DllImport(Core)]
	public static extern byte* getGoodFrame(CApp* app, int idx, out double timeCode, out int frameNumber, out double error, out int width, out int height);

	[DllImport(Core)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool calibrate(CApp* app, [MarshalAs(UnmanagedType.U1)] bool fineMode);

	/// <summary>
	/// CameraIntrinsic is sequential and blittable, so the core writes straight into the out
	/// argument.
	/// </summary>
	[DllImport(Core)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool getIntrinsic(CApp* app, out melveLia.SDK.CameraCalibrationClr.CameraIntrinsic intrinsic, out double totalAvgError);

	[DllImport(Core)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool optimizeFrames(CApp* app, [MarshalAs(UnmanagedType.U1)] bool fineMode);
}
