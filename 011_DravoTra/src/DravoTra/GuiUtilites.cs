using System.Drawing;

namespace DravoTra
{
    public sealed class GuiUtilites
    {
        /// <summary>
        /// Утилита для объекта Pen
        /// </summary>
        public static void DisposeGuiObject(ref Pen pen)
        {
            // Passed by ref and nulled after disposal, so a repeated call on the same variable
            // returns here; the overloads below behave alike.
            if(pen == null)
            {
                return;
            }
            pen.Dispose();
            pen = null;
        }

        public static void DisposeGuiObject(ref Font font)
        {
            if (null == font)
            {
                return;
            }

            font.Dispose();
            font = null;
        }

        public static void DisposeGuiObject(ref SolidBrush brush)
        {
            if (null == brush)
            {
                return;
            }

            brush.Dispose();
            brush = null;
        }
    }
}   // namespace
