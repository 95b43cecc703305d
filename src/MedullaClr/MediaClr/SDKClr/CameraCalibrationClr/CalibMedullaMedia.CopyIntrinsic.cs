/*
 * Unboxes a CameraIntrinsic and copies its eleven fields one by one into the framework's lens
 * intrinsic, which has the same fields in the same order. Unboxing a different value type throws
 * at the cast.
 */
using melveLia.MedullaClr.Media;
using melveLia.SDK.CameraCalibrationClr;

namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
    public partial class CalibMedullaMedia
    {
        private unsafe static void CopyIntrinsic(System.ValueType cam, melveLiaCameraCalibrationUIntrinsic* dst)
        {
            CameraIntrinsic intrinsic = (CameraIntrinsic)cam;
            dst->ImageWidth = intrinsic.ImageWidth;
            dst->ImageHeight = intrinsic.ImageHeight;
            dst->Fx = intrinsic.Fx;
            dst->Fy = intrinsic.Fy;
            dst->Cx = intrinsic.Cx;
            dst->Cy = intrinsic.Cy;
            dst->K1 = intrinsic.K1;
            dst->K2 = intrinsic.K2;
            dst->P1 = intrinsic.P1;
            dst->P2 = intrinsic.P2;
            dst->K3 = intrinsic.K3;
        }
    }
}
