/*
 * Empty class whose only member is a parameterless constructor that does nothing.
 */
namespace melveLia.SDK.CameraCalibrationClr
{
    public class ComputerVision
    {
        public ComputerVision()
        {
        }
    }
}
