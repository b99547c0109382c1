using System.Windows.Forms;
using System.Drawing;

namespace WinNcTestApp
{
    /// <summary>
    /// Форма для показа изображений с текстом под ним
    /// </summary>
    public class LabTextImagesForm : LabBaseForm<LabTextImagesTail>
    {
        #region Data

        /// <summary>
        /// Массив с изображениями
        /// </summary>
        private Image[] _imageArray;

        /// <summary>
        /// Массив с текстами
        /// </summary>
        private string[] _textArray;
        #endregion

        #region Construction

        /// <summary>
        /// Конструктор формы с подписями
        /// </summary>
        /// <param name="imageArray">Массив с изображениями</param>
        /// <param name="textArray">Массив с текстами</param>
        public LabTextImagesForm(Image[] imageArray, string[] textArray)
            : base("LabTextImagesTail")
        {
            // The arrays are only stored here and are applied to the keys later, in InitControl.
            _imageArray = imageArray;
            _textArray = textArray;
        }

        /// <summary>
        /// Инициализируем элемент управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        protected override void InternalInitializeControl(LabTextImagesTail control)
        {

            // Инициализация всей формы
            this.Name = "Form";
            this.StartPosition = FormStartPosition.CenterScreen;
            // Размер окна
            Rectangle s = Screen.PrimaryScreen.Bounds;
            // A screen that is small in either dimension drops to the smaller tier. For example,
            // 1280x1024 gets 1024x768 with size 12, and 1920x1080 gets 1720x880 with size 14.
            if ((s.Width <= 1024) || (s.Height <= 768))
            {
                ClientSize = new Size(800, 600);
                _control.TextSize = 10;
            }
            else if ((s.Width <= 1200) || (s.Height <= 1024))
            {
                ClientSize = new Size(1024, 768);
                _control.TextSize = 12;
            }
            else
            {
                // On large screens the window leaves a 200-pixel margin in each dimension.
                ClientSize = new Size(s.Width  - 200, s.Height - 200);
                _control.TextSize = 14;
            }

        }

        #endregion

        #region Initialize

        /// <summary>
        /// Инициализация элемента управления
        /// </summary>
        protected override void InitControl()
        {
            _control.SetTextImages(_imageArray, _textArray);
            // The caption depends only on whether each array is null. An empty array still counts
            // as given.
            if (_imageArray!=null && _textArray!=null)
            {
                Text = "Картинки и тексты";
            }
            else if(_imageArray!=null)
            {
                Text = "Картинки";
            }
            else if (_textArray != null)
            {
                Text = "Тексты";
            }
            else
            {
                Text = "Нет ни текстов ни картинок";
            }
        }
        #endregion

    }
}
