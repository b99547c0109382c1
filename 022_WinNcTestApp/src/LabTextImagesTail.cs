using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace WinNcTestApp
{
    /// <summary>
    /// Задний фон панели для хранения изображений с подписями
    /// </summary>
    public class LabTextImagesTail : LabTailControl<LabImageTextControl>
    {
        #region Count

        /// <summary>
        /// Размер текста на изображении
        /// </summary>
        protected int _textSize;

        #endregion

        #region Construction

        /// <summary>
        /// Конструктор
        /// </summary>
        public LabTextImagesTail()
        {
            // The field is set before the controls exist, and the TextSize setter below pushes it
            // to every key once they do.
            _textSize = 20;
            SetControlsCount(16, 16);
            // Общие опции
            for (int i = 0; i < _controls.Count; i++)
            {
                _controls[i].BorderStyle = BorderStyle.FixedSingle;
            }
            // Устанавливаем размер текста
            TextSize = _textSize;
            // With no arrays, every key is cleared and shows only its number.
            SetTextImages(null, null);
        }
        #endregion

        #region Controls
        /// <summary>
        /// Размер текста на изображении
        /// </summary>
        public int TextSize
        {
            get { return _textSize; }

            set 
            { 
                _textSize = value;
                // A negative size is clamped to 0 before it reaches the keys.
                if (_textSize < 0)
                {
                    _textSize = 0;
                }
                for (int i = 0; i < _controls.Count; i++)
                {
                    _controls[i].TextSize = _textSize;
                }
            }
        }
        #endregion

        #region Control Images

        /// <summary>
        /// Задать только изображения
        /// </summary>
        /// <param name="imageArray">Массив изображений</param>
        public void SetImages(Image[] imageArray)
        {
            SetTextImages(imageArray, null);
        }

        /// <summary>
        /// Задать только тексты
        /// </summary>
        /// <param name="textArray">Массив текстов</param>
        public void SetTextes(string[] textArray)
        {
            SetTextImages(null, textArray);
        }

        /// <summary>
        /// Задать массив изображений
        /// </summary>
        /// <param name="imageArray">Массив изображений</param>
        /// <param name="textArray">Массив текстов</param>
        public void SetTextImages(Image[] imageArray, string[] textArray)
        {
            // Очищаем всё
            for (int i = 0; i < _controls.Count; i++)
            {
                _controls[i].ClearData();
            }
            // Всем ставим изображения
            for (int i = 0; i < _controls.Count; i++)
            {
                // The index becomes three stacked digits. For example, 7 gives "007", then
                // "00\r\n7", then "0\r\n0\r\n7".
                string ts = i.ToString("D3");
                // The insert at 2 comes before the insert at 1, so position 2 still points between
                // the original second and third digits.
                ts = ts.Insert(2, "\r\n");
                ts = ts.Insert(1, "\r\n");
                _controls[i].StatusText = ts;
                // Null arrays, null entries and indexes past the array end leave that key cleared.
                // Entries beyond the key count are ignored.
                if (imageArray != null && i < imageArray.Count() && imageArray[i] != null)
                {
                    _controls[i].KeyEnabled = true;
                    _controls[i].KeyImage = imageArray[i];
                }
                // The text is applied independently of the image, so a key can have both, either
                // or neither.
                if (textArray != null && i < textArray.Count() && textArray[i] != null)
                {
                    _controls[i].KeyEnabled = true;
                    _controls[i].KeyText= textArray[i];
                }
            }
        }

        #endregion

    }
}
