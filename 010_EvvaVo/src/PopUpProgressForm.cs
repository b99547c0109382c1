/*
 * Shows a fixed, always-on-top dialog for a long operation, with a progress bar, a title that
 * carries the percent, and an interrupt button. The caller feeds progress through SetProgress, and
 * ConstTitle sets the title prefix. Both the button and a user close go through OnInterrupt, which
 * sets Canceled and raises Interrupt once; it fires again only after Canceled is set back to
 * false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Окно хода длительной операции: заголовок с процентом выполнения, полоса прогресса и кнопка
    /// "Прервать". Нажатие кнопки или закрытие окна взводит Canceled и вызывает Interrupt.
    /// </summary>
    public class PopUpProgressForm : Form
    {
        private readonly ProgressBar _progressBar;
        private string _constTitle = "Выполнение ...";
        private bool _canceled;

        /// <summary>
        /// Пользователь прервал операцию.
        /// </summary>
        public event EventHandler Interrupt;

        public PopUpProgressForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 80);
            Text = _constTitle;

            _progressBar = new ProgressBar { Location = new Point(12, 12), Size = new Size(336, 23) };
            Button buttonCancel = new Button { Text = "Прервать", Location = new Point(273, 45), Size = new Size(75, 23) };
            buttonCancel.Click += (sender, e) => OnInterrupt();
            Controls.Add(_progressBar);
            Controls.Add(buttonCancel);
        }

        /// <summary>
        /// Неизменная часть заголовка, к ней добавляется процент выполнения.
        /// </summary>
        public string ConstTitle
        {
            get { return _constTitle; }
            set { _constTitle = value; Text = value; }
        }

        public bool Canceled
        {
            get { return _canceled; }
            set { _canceled = value; }
        }

        /// <summary>
        /// Выполнено count из total.
        /// </summary>
        public void SetProgress(int count, int total)
        {
            // A total of zero or less is ignored, which avoids division by zero; the bar and title
            // keep their last values.
            if (total <= 0)
                return;
            // The percent is computed in long so that count * 100 cannot overflow, then clamped to
            // the bar's default 0..100 range. For example, 3 of 8 gives 37 on the bar and "37.50%"
            // in the title, while the title itself is not clamped.
            int percent = (int)Math.Min(100L, Math.Max(0L, (long)count * 100 / total));
            _progressBar.Value = percent;
            Text = _constTitle + " " + ((double)count * 100 / total).ToString("F2") + "%";
        }

        private void OnInterrupt()
        {
            if (_canceled)
                return;
            _canceled = true;
            Interrupt?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user counts as an interrupt; calling Close from code does not
            // raise the event.
            if (e.CloseReason == CloseReason.UserClosing)
                OnInterrupt();
            base.OnFormClosing(e);
        }
    }
}
