namespace EvvaVo
{
    /// <summary>
    /// 
    /// </summary>
    public class Tc2DriveParameters : DriveParameters
    {
        /// <summary>
        /// 
        /// </summary>
        public Tc2DriveParameters()
        {
            // Marks the collection as TC2 so consumers can tell it from the BR form.
            _format = DriveParametersFormat.TC2;
        }
    } // class Tc2DriveParameters
} // namespace EvvaVo
