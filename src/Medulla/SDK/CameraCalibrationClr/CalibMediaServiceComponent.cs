/*
 * Wraps a COM unit object and a link to a media export-bin service in a designer-hostable
 * component, and raises change events for its Unit and OperationEnabled properties. Both
 * constructors run InitializeComponent and Init, and dispose the base component if either throws.
 * Outside design mode, EndInit passes the result of NewUnit to SetUnit and then calls
 * UpdateExportClipIdentity. The Initialized and Disposing flags decide whether property changes
 * raise events. Blocked reads and writes a static CalibPA flag that every instance shares.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime;

using melveLia.MedullaClr;
using melveLia.MedullaClr.MediaClr;

namespace melveLia.Medulla.SDK.CameraCalibrationClr
{
  using melveLia.Medulla.pProductActivation;

    public partial class CalibMediaServiceComponent : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize, melveLia.MedullaClr.IPAUtil
    {
        private unsafe CProductActivation* mPA;

        public unsafe CalibMediaServiceComponent(System.ComponentModel.IContainer container) : base()
        {
            // The flag stays false if any later step throws, so the finally block disposes the
            // base component, which also removes it from a container it was already added to.
            bool success = false;
            try
            {
                mPA = null;

                container.Add(this);
                InitializeComponent();
                Init();
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Same sequence as the container constructor, without registering with a container.
        /// </summary>
        public unsafe CalibMediaServiceComponent() : base()
        {
            bool success = false;
            try
            {
                mPA = null;
                InitializeComponent();
                Init();
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

#region ISupportInitialize implementation
        public virtual void BeginInit()
        {
            // Cleared so that property changes made while the designer applies settings raise no
            // change events until EndInit.
            this.Initialized = false;
        }

        public virtual void EndInit()
        {

            // In design mode no unit is created, but the component is still marked initialized
            // below.
            if (!DesignMode)
            {
                SetUnit(NewUnit());
                // Set after SetUnit but before UpdateExportClipIdentity, so a Unit change made
                // through its setter during SetUnit raises no UnitChanged, while later changes do.
                this.Initialized = true;
                UpdateExportClipIdentity();
            }
            this.Initialized = true;
        }
#endregion

        private bool Initialized = false;
        private bool Disposing = false;

        /// <summary>
        /// Clearing Unit goes through its setter, so UnitChanged fires unless Disposing is set,
        /// initialization has not finished, or the component is in design mode.
        /// </summary>
        protected void Cleanup()
        {
            this.ExportBinService = null;
            this.Unit = null;
        }

        private void DisposeUnmanaged()
        {
            // Set before Cleanup so that clearing Unit raises no UnitChanged on this path.
            Disposing = true;
            this.Cleanup();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the base component even if DisposeManaged throws.
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        // Unit
        [System.ComponentModel.Browsable(false)]
        public melveLia.MedullaClr.ComObject Unit
        {
            get
            {
                return mUnit;
            }
            private set
            {
                // Assigning the current value again stores nothing and raises no event.
                if (mUnit != value)
                {
                    mUnit = value;
                    if (Initialized && !DesignMode && !Disposing)
                        OnUnitChanged(EventArgs.Empty);
                }
            }
        }
        private melveLia.MedullaClr.ComObject mUnit = null;
        /// <summary>
        /// Starts with an empty handler, so the event is never null and OnUnitChanged can invoke it
        /// without a check.
        /// </summary>
        public event System.EventHandler UnitChanged = delegate { };
        public void OnUnitChanged(System.EventArgs e) { UnitChanged(this, e); }

        // ExportBinService
        [System.ComponentModel.Category("Linking")]
        [System.ComponentModel.DefaultValue(typeof(melveLia.MedullaClr.MediaClr.Service.MediaExportBinServiceComponent), "null")]
        public melveLia.MedullaClr.MediaClr.Service.MediaExportBinServiceComponent ExportBinService
        {
            get
            {
                return mExportBinService;
            }
            set
            {
                // Unlike Unit and OperationEnabled, this property raises no change event.
                if (mExportBinService != value)
                {
                    mExportBinService = value;
                }
            }
        }
        private melveLia.MedullaClr.MediaClr.Service.MediaExportBinServiceComponent mExportBinService = null;

        // OperationEnabled
        [System.ComponentModel.Browsable(false)]
        public bool OperationEnabled
        {
            get
            {
                return mOperationEnabled;
            }
            private set
            {
                if (mOperationEnabled != value)
                {
                    mOperationEnabled = value;
                    if (Initialized && !DesignMode && !Disposing)
                        OnOperationEnabledChanged(EventArgs.Empty);
                }
            }
        }
        private bool mOperationEnabled = false;
        public event System.EventHandler OperationEnabledChanged = delegate { };
        public void OnOperationEnabledChanged(System.EventArgs e) { OperationEnabledChanged(this, e); }

        /// <summary>
        /// Reads and writes the static CalibPA.LizBlocked, so a value set through one instance is
        /// seen by all instances and by CalibPA itself.
        /// </summary>
        public virtual bool Blocked
        {
            set
            {
              melveLia.SDK.CameraCalibrationClr.CalibPA.LizBlocked = value;
            }
            get
            {
              return melveLia.SDK.CameraCalibrationClr.CalibPA.LizBlocked;
            }
        }
	
        #region Component Designer generated code

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
