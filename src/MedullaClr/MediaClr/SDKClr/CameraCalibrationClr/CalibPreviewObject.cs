/*
 * Pairs a media object with a COM operator object for a calibration preview and releases both on
 * disposal. The write-only Intrinsic property passes non-null values on to SetIntrinsic.
 */
using System;

using melveLia.MedullaClr.MediaClr;

namespace melveLia.MedullaClr.MediaClr.SDKClr.CameraCalibrationClr
{
    public partial class CalibPreviewObject : IDisposable
    {
        public ISuperMedia Media
        {
            get { return mMedia; }
            set { mMedia = value; }
        }

        public object Operator
        {
            get { return mOperator; }
            set { mOperator = value; }
        }

        public ValueType Intrinsic
        {
            set
            {
                // A null value is ignored.
                if (value != null)
                    SetIntrinsic(value);
            }
        }

        #region IDisposable implementation

        private void CleanUp()
        {
            // Operator must hold a COM object, because Marshal.ReleaseComObject throws
            // ArgumentException for any other non-null object.
            if (Operator != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(Operator);
                // Both fields are set to null after release, so a second Dispose finds nothing to
                // release or close.
                Operator = null;
            }
            if (Media != null)
            {
                Media.Close();
                Media = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
				CleanUp();
            }
            else
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private ISuperMedia mMedia;
        private object mOperator;
    }
}
