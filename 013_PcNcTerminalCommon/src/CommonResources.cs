namespace PcNcTerminalCommon
{
    using System.Drawing;

    /// <summary>
    /// Ресурсы терминала (CommonResources.resx): изображения стандартных кнопок, фон стартового
    /// экрана, настройки и стартовые кнопки по умолчанию.
    /// </summary>
    internal class CommonResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use without a lock. Concurrent first calls may each build a
                // manager, and the last one assigned is kept.
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PcNcTerminalCommon.CommonResources", typeof(CommonResources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Each getter asks the manager again, so every call may return a new Bitmap. A missing
        /// name gives null, and a non-Bitmap resource makes the cast throw.
        /// </summary>
        internal static Bitmap PageUp { get { return (Bitmap)ResourceManager.GetObject("PageUp"); } }
        internal static Bitmap Up { get { return (Bitmap)ResourceManager.GetObject("Up"); } }
        internal static Bitmap Left { get { return (Bitmap)ResourceManager.GetObject("Left"); } }
        internal static Bitmap Right { get { return (Bitmap)ResourceManager.GetObject("Right"); } }
        internal static Bitmap Down { get { return (Bitmap)ResourceManager.GetObject("Down"); } }
        internal static Bitmap PageDown { get { return (Bitmap)ResourceManager.GetObject("PageDown"); } }
        internal static Bitmap Enter { get { return (Bitmap)ResourceManager.GetObject("Enter"); } }
        internal static Bitmap Tab { get { return (Bitmap)ResourceManager.GetObject("Tab"); } }
        internal static Bitmap Checked { get { return (Bitmap)ResourceManager.GetObject("Checked"); } }
    }
}
