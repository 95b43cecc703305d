/*
 * Static helpers that turn native handles and pointers into managed values for the camera
 * calibration code.
 */
using System;

using melveLia.MedullaClr;
using melveLia.MedullaClr.Media;
using melveLia.MedullaClr.MediaClr;
using melveLia.Medulla.SDK.CameraCalibrationClr;

using System.ComponentModel.Design;


namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
    public partial class CalibMedullaMedia
    {
        public unsafe static string ToString(std.NativeHandle* s)
        {
            // Reads the handle's buffer as a null-terminated UTF-16 string.
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(new IntPtr(NativeMethods.GetBuffer(s)));
        }

        public unsafe static void CopyIntrinsic(System.ValueType cam, IntPtr dstPtr)
        {
          // dstPtr must point to memory laid out as a melveLiaCameraCalibrationUIntrinsic; the
          // pointer overload does the copy.
          CopyIntrinsic(cam, (melveLiaCameraCalibrationUIntrinsic*)dstPtr.ToPointer());
        }
    }
}
