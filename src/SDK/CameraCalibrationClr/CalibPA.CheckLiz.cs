namespace melveLia.SDK.CameraCalibrationClr
{
  public partial class CalibPA
  {
    /// <summary>
    /// The licence state that the licence tool left, as the framework's product activation answers it.
    /// Blocked or forced trial is never licensed; AlwaysLicensed does not pass this check.
    /// </summary>
    static public bool CheckLiz()
    {
      if (LizBlocked || AlwaysTryout)
        return false;
      return melveLia.Medulla.pProductActivation.CProductActivation.IsActivated("defishr");
    }
  }
}
