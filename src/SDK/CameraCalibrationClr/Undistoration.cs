/*
 * Holds a native calibration app pointer and two native undistortion map matrices. CloseMap
 * deletes each map that exists and sets it to null, and both dispose paths end in Close.
 */
using System;
using System.Runtime.InteropServices;

namespace melveLia.SDK.CameraCalibrationClr
{
	public partial class Undistoration : IDisposable
	{
		public unsafe Undistoration()
		{
			mApp = NativeMethods.getCalApp();

			// The maps start null, so CloseMap skips them until they are created.
			this.mUndistortRectifyMap1 = null;
			this.mUndistortRectifyMap2 = null;
		}

		private unsafe void CloseMap()
		{
			if (mUndistortRectifyMap1 != null)
			{
				NativeMethods.DeleteMat(mUndistortRectifyMap1, 1u);
				// Set to null after deletion so that a repeat CloseMap does not delete the map
				// again.
				mUndistortRectifyMap1 = null;
			}

			if (mUndistortRectifyMap2 != null)
			{
				NativeMethods.DeleteMat(mUndistortRectifyMap2, 1u);
				mUndistortRectifyMap2 = null;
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

		private unsafe cv.Mat* mUndistortRectifyMap1;
		private unsafe cv.Mat* mUndistortRectifyMap2;
		private unsafe melveLia.SDK.CameraCalibration.CalibCvApp.CApp* mApp;
	}
}
