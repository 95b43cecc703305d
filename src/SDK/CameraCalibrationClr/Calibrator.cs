/*
 * Forwards each call to one native calibration app held in mApp. Config sets the board, Analysis
 * feeds frames, PerformIntrinsic solves from the kept good frames, and GetIntrinsic and
 * GetGoodFrame read the results back. Close releases the app and nulls the pointer, so a second
 * Close does nothing; the other methods pass mApp as it stands.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using melveLia.MedullaClr.MediaClr;

namespace melveLia.SDK.CameraCalibrationClr
{
	public partial class Calibrator
	{
		public override unsafe void Close()
		{
			if (mApp != null)
			{
				NativeMethods.closeCalApp(mApp);
				mApp = null;
			}
		}

		public override unsafe void Clear()
		{
			NativeMethods.clearApp(mApp);
		}

		/// <summary>
		/// Refuses, keeping the previous configuration, a cell size or frame rate not above 0 and fewer
		/// than 3 corners either way; otherwise drops what was collected under the old configuration.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool Config(int cellSize, int hrzCorners, int vrtCorners, [MarshalAs(UnmanagedType.U1)] bool animSequence, float frameRate)
		{
			return NativeMethods.configApp(mApp, cellSize, hrzCorners, vrtCorners, animSequence, frameRate);
		}

		public override unsafe CalibratorFrame GetGoodFrame(int idx, [MarshalAs(UnmanagedType.U1)] bool makeBitmap)
		{
			double timeCode, error;
			int frameNumber, width, height;
			byte* pixels = NativeMethods.getGoodFrame(mApp, idx, out timeCode, out frameNumber, out error, out width, out height);
			// The core gives no pixels for an index outside the good frames (with one good frame,
			// both -1 and 1), and the caller then gets null instead of a frame.
			if (pixels == null)
				return null;

			CalibratorFrame frame = new CalibratorFrame();
			frame.TimeCode = timeCode;
			frame.FrameNumber = frameNumber;
			// The core's double error is narrowed to float.
			frame.ReprojectionErrors = (float)error;
			if (makeBitmap)
			{
				frame.Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
				BitmapData data = frame.Bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				// A 32-bit bitmap row is exactly width * 4 bytes, so the native pixels are copied
				// in one block. For 640 by 480 that is 1,228,800 bytes. The size is computed as
				// long so large images cannot overflow int.
				Buffer.MemoryCopy(pixels, (void*)data.Scan0, 4L * width * height, 4L * width * height);
				frame.Bitmap.UnlockBits(data);
			}
			return frame;
		}

		public override unsafe void Analysis(ISuperVidFrame frame)
		{
			// The pixel array is pinned so the core can read it in place. keep true adds a frame
			// with a found grid to the good frames.
			fixed (byte* pixels = frame.Pixels)
				NativeMethods.analyseFrame(mApp, pixels, frame.Width, frame.Height, frame.TimeCode.Seconds, true);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool PerformIntrinsic([MarshalAs(UnmanagedType.U1)] bool fineMode)
		{
			return NativeMethods.calibrate(mApp, fineMode);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool GetIntrinsic(out CameraIntrinsic param, out double totalAvgError)
		{
			return NativeMethods.getIntrinsic(mApp, out param, out totalAvgError);
		}

		public override unsafe CalibratorFrameCharacteristics GetFrameCharacteristics(ISuperVidFrame frame)
		{
			CalibratorFrameCharacteristics characteristics = new CalibratorFrameCharacteristics();
			fixed (byte* pixels = frame.Pixels)
			{
				// keep false only analyses the frame; the count of good frames stays as it was.
				melveLia.SDK.CameraCalibration.CalibCvApp.CFrameCharacteristics* cFChars =
					NativeMethods.analyseFrame(mApp, pixels, frame.Width, frame.Height, frame.TimeCode.Seconds, false);
				// When the core returns nothing, the fresh default characteristics object is
				// returned unchanged.
				if (cFChars != null)
					characteristics.Assign(cFChars);
			}
			return characteristics;
		}
	}
}
