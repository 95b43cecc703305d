/*
 * Plain data holder for one calibration frame: its timecode, reprojection error, frame number and
 * optional bitmap.
 */
using System.Drawing;

namespace melveLia.SDK.CameraCalibrationClr
{
    public class CalibratorFrame
    {
        #region Constructor
        public CalibratorFrame()
        {
            // The numeric fields start at zero; Bitmap stays null until it is set.
            TimeCode = 0;
            ReprojectionErrors = 0;
            FrameNumber = 0;
        }
        #endregion // Constructor

        #region Member
        private double mTimeCode;
        private float mReprojectionErrors;
        private int mFrameNumber;
        /// <summary>
        /// This class never disposes the bitmap; whoever assigns it decides its lifetime.
        /// </summary>
        private Bitmap mBitmap;
        #endregion // Member

        #region Properties
        public double TimeCode
        {
            get { return mTimeCode; }
            set { mTimeCode = value; }
        }

        public float ReprojectionErrors
        {
            get { return mReprojectionErrors; }
            set { mReprojectionErrors = value; }
        }

        public int FrameNumber
        {
            get { return mFrameNumber; }
            set { mFrameNumber = value; }
        }

        public Bitmap Bitmap
        {
            get { return mBitmap; }
            set { mBitmap = value; }
        }	
        #endregion // Properties
    }
}
