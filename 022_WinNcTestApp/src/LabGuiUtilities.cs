using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp {
    /// <summary>
    /// Static helpers for gauge colours and on-screen text width.
    /// </summary>
    public sealed class LabGuiUtilities {
        #region Color
        /// <summary>
        /// 0 - 100 범위이내의 퍼센트값을 입력받아 색상을 반환한다.
        /// </summary>
        /// <param name="percent">퍼센트 값(0 - 100)</param>
        /// <returns></returns>
        public static Color GetPercentColor(int percent) {
            // The sign is dropped so a negative reading gives the same colour as its positive
            // value.
            if (percent < 0) percent = -percent;

            int os;
            Color retCol;
            GetPbProp(percent, out os, out retCol);

            return retCol;
        }

        public static Color GetPercentColor(double val) {
            if (val < 0) val = -val;

            int int_val;
            Color retCol;
            GetPbProp(val, out int_val, out retCol);

            return retCol;
        }

        /// <summary>
        /// Turns a percentage into a value for the progress bar and its colour. A value below 0 is
        /// made positive and a value above 100 is set to 100, so int_val always ends in 0 - 100.
        /// </summary>
        public static void GetPbProp(int val, out int int_val, out Color color) {
            try {
                int_val = val; //파워미터 출력이 int로 받아짐..

                if (int_val < 0)
                    int_val = -val;
                if (int_val > 100)  //progress bar는 100이하로 맞출 수 있도록 함..
                    int_val = 100;

                // Red rises and green falls as the value grows. For example, 0 gives (0,255,20),
                // 50 gives (100,155,20) and 100 gives (200,55,20).
                int col_val = int_val * 2;
                color = Color.FromArgb(col_val, (255 - col_val), 20);
            } catch {
                int_val = 0;
                color = Color.FromArgb(255, 0, 0);
            }
        }

        /// <summary>
        /// Limits the value to 0 - 100 before the cast. The cast drops the fraction, so 99.9 is
        /// shown as 99.
        /// </summary>
        public static void GetPbProp(double val, out int int_val, out Color color) {
            int_val = 0;
            color = Color.Black;

            if (val < 0)
                val = -val;
            if (val > 100) //progress bar는 100이하로 맞출 수 있도록 함..
                val = 100;

            GetPbProp((int)val, out int_val, out color);
        }
        #endregion

        #region Text Width
        /// <summary>
        /// 디스플레이 장치에서 텍스트가 차지하는 폭을 픽셀단위로 반환한다.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static int GetTextWidth(Control control, string text) {
            try {
                //폭을 알고자하는 컨트롤의 핸들을 얻는다.
                Graphics graKem = control.CreateGraphics();
                //입력된 문자열이 차지하는 픽셀단위를 알아본다.
                SizeF size = graKem.MeasureString(text, control.Font);
                //리소스 해제!!
                graKem.Dispose();
                // The width is cut to whole pixels, so 12.8 becomes 12. Any exception is logged
                // and gives 0.
                return (int)size.Width;
            } catch (Exception exp) {
                EvvaVo.Logger.LogException(exp);
                return 0;
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        public static int GetTextWidth(Graphics gr, Font font, string text) {
            try {
                //입력된 문자열이 차지하는 픽셀단위를 알아본다.
                SizeF size = gr.MeasureString(text, font);
                return (int)size.Width;
            } catch (Exception exp) {
                EvvaVo.Logger.LogException(exp);
                return 0;
            }
        }
        #endregion
    }
}
