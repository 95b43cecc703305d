/*
 * ICalibrator declares the calibration API: configuration, frame analysis, good-frame access,
 * intrinsic solving and frame characteristics. Calibrator implements it over a native calibration
 * app pointer obtained in its constructor, then applies a default configuration. Bool parameters
 * and return values use one-byte U1 marshaling for native interop. Both dispose paths end in
 * Close.
 */
using System;
using System.Runtime.InteropServices;

namespace melveLia.SDK.CameraCalibrationClr
{
	public abstract class ICalibrator
	{
		public abstract int GoodFrameCount
		{
			get;
		}

		public abstract void Close();

		public abstract void Clear();

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool Config(int cellSize, int hrzCorners, int vrtCorners, [MarshalAs(UnmanagedType.U1)] bool animSequence, float frameRate);

		public abstract CalibratorFrame GetGoodFrame(int idx, [MarshalAs(UnmanagedType.U1)] bool makeBitmap);

		public abstract void Analysis(melveLia.MedullaClr.MediaClr.ISuperVidFrame frame);

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool PerformIntrinsic([MarshalAs(UnmanagedType.U1)] bool fineMode);

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool GetIntrinsic(out CameraIntrinsic param, out double totalAvgError);

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool OptimizeGoodFrames();

		public abstract CalibratorFrameCharacteristics GetFrameCharacteristics(melveLia.MedullaClr.MediaClr.ISuperVidFrame frame);

		public abstract void GetAnalysisFrameCharacteristics(out CalibratorFrameCharacteristics[] cArray);
	}

	public partial class Calibrator : ICalibrator, IDisposable
	{
		public unsafe Calibrator()
		{
			this.mApp = NativeMethods.getCalApp();

			// Defaults in Config's parameter order: cell size 100, 12 horizontal and 6 vertical
			// corners, animation sequence on, 25 frames per second. The result is ignored.
			Config(100, 12, 6, true, 25);
		}

		public override unsafe int GoodFrameCount
		{
			get
			{
				return NativeMethods.getGoodFrameCount(mApp);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool OptimizeGoodFrames()
		{
			// Passes false as the native call's second argument.
			return NativeMethods.optimizeFrames(mApp, false);
		}

		public override unsafe void GetAnalysisFrameCharacteristics(out CalibratorFrameCharacteristics[] cArray)
		{
			melveLia.SDK.CameraCalibration.CalibCvApp.CFrameCharacteristics* cFChars;

			int arraySize = NativeMethods.getFrameCharacteristicsCount(mApp);
			// Slots for which the native side returns null stay null. For example, a count of 3
			// with entry 1 missing gives the array [object, null, object].
			cArray = new CalibratorFrameCharacteristics[arraySize];

			for (int i = 0; i < arraySize; ++i)
			{
				cFChars = NativeMethods.getFrameCharacteristicsAt(mApp, i);
				if (cFChars != null)
				{
					CalibratorFrameCharacteristics cFC = new CalibratorFrameCharacteristics();
					cFC.Assign(cFChars);
					cArray[i] = cFC;
				}
			}
		}

		private void DisposeManaged()
		{
			DisposeUnmanaged();
		}

		private void DisposeUnmanaged()
		{
			Close();
		}

		/// <summary>
		/// A true or false argument both reach Close, either through DisposeManaged or directly
		/// through DisposeUnmanaged.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		private unsafe melveLia.SDK.CameraCalibration.CalibCvApp.CApp* mApp;
	}
}
