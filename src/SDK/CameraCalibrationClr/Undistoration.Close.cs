/*
 * Calls CloseMap, then releases the native app only if it is still held, and nulls it.
 */
namespace melveLia.SDK.CameraCalibrationClr
{
	public partial class Undistoration
	{
		private unsafe void Close()
		{
			CloseMap();
			if (mApp != null)
			{
				NativeMethods.closeCalApp(mApp);
				mApp = null;
			}
		}
	}
}
