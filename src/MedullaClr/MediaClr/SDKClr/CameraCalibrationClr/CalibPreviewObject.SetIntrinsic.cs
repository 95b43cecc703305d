using System;

using melveLia.MedullaClr.Media;

namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
    public partial class CalibPreviewObject
    {
        /// <summary>
        /// Hands a boxed CameraIntrinsic to the media as the framework's lens intrinsic.
        /// </summary>
        private unsafe void SetIntrinsic(ValueType intrinsic)
        {
            melveLiaCameraCalibrationUIntrinsic lens;
            CalibMedullaMedia.CopyIntrinsic(intrinsic, new IntPtr(&lens));
            Media.SetLensIntrinsic(lens);
        }
    }
}
