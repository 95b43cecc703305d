namespace melveLia.Medulla.SDK.CameraCalibrationClr
{
    public partial class CalibMediaServiceComponent
    {
        private void Init()
        {
            // Nothing to prepare: the unit is made in EndInit, once the export bin is linked.
        }

        private melveLia.MedullaClr.ComObject NewUnit()
        {
            return new melveLia.MedullaClr.ComObject();
        }

        private void SetUnit(melveLia.MedullaClr.ComObject unit)
        {
            this.Unit = unit;
        }

        /// <summary>
        /// Hands the unit to the export bin as the identity of its clips; the operation is enabled
        /// when both are there.
        /// </summary>
        private void UpdateExportClipIdentity()
        {
            if (this.ExportBinService != null)
                this.ExportBinService.ClipIdentity = this.Unit;
            this.OperationEnabled = this.Unit != null && this.ExportBinService != null;
        }

        private void DisposeManaged()
        {
            if (components != null)
                components.Dispose();
            DisposeUnmanaged();
        }
    }
}
