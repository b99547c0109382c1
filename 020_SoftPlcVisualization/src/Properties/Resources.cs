namespace SoftPlcVisualization.Properties
{
    /// <summary>
    /// Ресурсы сборки: изображения лежат в сборке как встроенные PNG-файлы (src/Properties).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Изображение колеса для PlcWheel.
        /// </summary>
        internal static System.Drawing.Bitmap Wheel
        {
            get
            {
                return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("SoftPlcVisualization.Properties.Wheel.png"));
            }
        }
    }
}
