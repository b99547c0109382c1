/*
 * Static helpers for WinForms DataGridView: apply a fixed compact look to a grid, change a cell's
 * back color or text only when it differs, and measure text width in pixels with the grid's
 * graphics. Every helper except the null check catches all exceptions, so a bad index or column
 * leaves the grid unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WinNcTestApp {
    public sealed class LabDataGridViewUtilities {
        #region Font
        public static void InitLabGridViewCompact(DataGridView dgv) {
            // Null grids are ignored; other failures while styling are swallowed below.
            if (dgv == null) return;

            try {
                dgv.ColumnHeadersHeight = 20;
                //row 색상을 고정시킴..
                dgv.RowTemplate.DefaultCellStyle.BackColor = SystemColors.Control;
                // These settings go on RowTemplate, so they shape rows created from the template
                // after this call.
                dgv.RowTemplate.DefaultCellStyle.ForeColor = SystemColors.WindowText;
                dgv.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(204));
                dgv.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
                dgv.RowTemplate.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;

                dgv.RowTemplate.Height = 18;
            } catch {
            }
        }
        #endregion

        #region Update Operations
        ////////////////////////////////////////////////////////////////////////////////
        public static void ChangeCellBackColor(DataGridView dgv, int row_index, DataGridViewColumn col, Color bk_color) {
            try {
                // Assigning only on a change skips redundant style writes; a bad row index or null
                // column throws and is caught.
                if (dgv.Rows[row_index].Cells[col.Index].Style.BackColor != bk_color) {
                    dgv.Rows[row_index].Cells[col.Index].Style.BackColor = bk_color;
                }
            } catch {
            }
        }

        public static void ChangeCellText(DataGridView dgv, int row_index, DataGridViewColumn col, string text) {
            try {
                // If FormattedValue is not a string, the cast throws and the catch leaves the cell
                // unchanged.
                if ((string)dgv.Rows[row_index].Cells[col.Index].FormattedValue != text) {
                    dgv.Rows[row_index].Cells[col.Index].Value = text;
                }
            } catch {
            }
        }

        public static void ChangeCellText(DataGridViewCell cell, string text) {
            try {
                if ((string)cell.FormattedValue != text) {
                    cell.Value = text;
                }
            } catch {
            }
        }

        /// <summary>
        /// Color and text are applied in separate guarded calls, so a failure in one does not stop
        /// the other.
        /// </summary>
        public static void ChangeCell(DataGridView dgv, int row_index, DataGridViewColumn col, Color bk_color, string text) {
            ChangeCellBackColor(dgv, row_index, col, bk_color);
            ChangeCellText(dgv, row_index, col, text);
        }
        #endregion

        #region Utilities
        ///////////////////////////////////////////////////////////////////////////
        //컬럼의 폭이 컨텐츠 버퍼폭의 의존하는 경우에 폭을 알기위해 사용된다.
        public static int GetTextWidth(DataGridView dgv, string text) {
            // Measures with the grid's own font.
            return GetTextWidth(dgv, dgv.Font, text);
        }

        public static int GetTextWidth(DataGridView dgv, System.Drawing.Font ft, string text) {
            try {
                //폭을 알고자하는 컨트롤의 핸들을 얻는다.
                using (Graphics graKem = dgv.CreateGraphics()) {
                    SizeF size = graKem.MeasureString(text, ft); //입력된 문자열이 차지하는 픽셀단위를 알아본다.
                    // The float width is truncated, so 52.8 pixels becomes 52; any failure returns
                    // 0.
                    return (int)(size.Width);
                }
            } catch {
                return 0;
            }
        }
        #endregion
    }
}
