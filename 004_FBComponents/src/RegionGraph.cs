/*
 * Draws a named rectangular region over the diagram into its own bitmap, hit-tests the pointer
 * against it, moves it on a grid and resizes it from a side or corner. Position and size live in
 * the Region model in unscaled units, and Left and Top map straight onto Model.XBlock and YBlock.
 * Draw computes the scaled contourRect, the measured name size and indentTop, and the hit tests
 * and Resize read these values, so Draw must run first and again after each zoom change.
 * CheckMouseOnResizeRegion stores the chosen side in _direction, and Resize acts on it. For this
 * reason, call the hit test before Resize during a drag.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using FBComponents.Properties;

namespace FBComponents
{
    [Serializable]
    public class RegionGraph : SoftPLCObjectGraph
    {

        #region Private members

        // Локальные координаты блоков (в масштабе)
        private System.Drawing.Rectangle contourRect = new Rectangle();

        /// <summary>
        /// Set and read only through Blocks; nothing in this class assigns it.
        /// </summary>
        private List<BlockGraph> regionBlocks;

        // Размеры имени блока (в масштабе)
        private SizeF _sizeName;

        // Минимальные отступы между именем блока и контуром контактов при ресайзинге
        private const int NameMargin = 0;

        // Выбранная сторона ресайзинга
        private RegionResizeSide _direction;
                
        // Высота зоны с именем типа блока
        private int typeNameHeight = 0;

        // Координаты отрисовки блока в bitmap
        private int indentLeft,
                    indentRight,
                    indentTop,
                    indentBottom,
                    sizeWidth,
                    sizeHeight,
                    blockLeftScale,
                    blockTopScale;

        /// <summary>
        /// Region rectangle inside the bitmap, offset by the pen width so the border is not clipped
        /// at the bitmap edge.
        /// </summary>
        private Rectangle localContourRect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Bitmap size is the scaled region size plus one pen width on each side.
        /// </summary>
        private int bmpWidth;
        private int bmpHeight;

        /// <summary>
        /// Only stored here; the property grid shows it read-only.
        /// </summary>
        private int zOrder;

        /// <summary>
        /// The setter lets callers replace the contour, but the next Draw overwrites it.
        /// </summary>
        public Rectangle ContourRect
        {
            get { return contourRect; }
            set { contourRect = value; }
        }

        /// <summary>
        /// Attaches a Region model built with its parameterless constructor.
        /// </summary>
        public RegionGraph()
        {
            ModelPlcObject = new Region();
        }

        /// <summary>
        /// x, y, width and height are unscaled model values, because Draw applies the scale factor
        /// to them.
        /// </summary>
        public RegionGraph(string regionName, int x, int y, int width, int height)
        {
            ModelPlcObject = new Region(regionName, x, y, width, height);
        }

        #endregion

        #region Props

        /// <summary>
        /// Returns null when there is no model or the model is not a Region.
        /// </summary>
        public Region Model
        {
            get
            {
                if (ModelPlcObject == null || !(ModelPlcObject is Region))
                    return null;
                return ModelPlcObject as Region;
            }
        }

        /// <summary>
        /// Position is kept in the Region model, so the base class left and top fields go unused
        /// for regions.
        /// </summary>
        public override int Left
        {
            get { return Model.XBlock; }
            set { Model.XBlock = value; }
        }

        public override int Top
        {
            get { return Model.YBlock; }
            set { Model.YBlock = value; }
        }

        [System.ComponentModel.Category("2. Графические параметры")]
        [System.ComponentModel.DisplayName("Z приоритет")]
        [System.ComponentModel.ReadOnly(true)]
        public int ZOrder
        {
            get { return zOrder; }
            set { zOrder = value; }
        }

        public Rectangle Contour
        {
            get { return contourRect; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Works in two passes. First, a Graphics on the current bitmap (or a 1x1 placeholder)
        /// measures the name. Second, the bitmap is resized and the region is rendered. Example
        /// with pen width 2: a scaled width of 40 and a name 55.7 wide give sizeWidth 55, a bitmap
        /// 59 wide, and localContourRect starting at x 2.
        /// </summary>
        public override void Draw(double scaleFactor, FBComponentsSettings settings)
        {
            if (ModelPlcObject == null || Model == null || settings == null)
                return;

            System.Drawing.Graphics gr = null;

            Pen contourRegionPen = new Pen(settings.ColorRegionLine, settings.WidthPenBlock);

            typeNameHeight = FBComponentsCommon.GetTypeNameHeightScale(scaleFactor);

            indentLeft = FBComponentsCommon.GetIndentLeftScale(scaleFactor);
            indentRight = FBComponentsCommon.GetBlockIndentRightScale(scaleFactor);
            indentTop = FBComponentsCommon.GetBlockIndentTopScale(scaleFactor);
            indentBottom = FBComponentsCommon.GetBlockIndentBottomScale(scaleFactor);
                        
            // Text can only be measured through a Graphics, which needs some image to exist.
            if (bmpObject == null)
                bmpObject = new System.Drawing.Bitmap(1, 1);

            gr = Graphics.FromImage(BmpObject);
            gr.Clear(Color.White);

            // The name font keeps the settings font's family and style, with its size scaled.
            float floatSize = FBComponentsCommon.GetFloatValueScale(settings.FontBlockSystemName.Size, scaleFactor);
            Font fontRegionSystemName = new Font(settings.FontBlockSystemName.Name, floatSize, settings.FontBlockSystemName.Style);

            _sizeName = gr.MeasureString(Model.Name, fontRegionSystemName);
            float widthName = _sizeName.Width;
            float heightName = _sizeName.Height;

            sizeWidth = FBComponentsCommon.GetIntValueScale(Model.Width, scaleFactor);
            sizeHeight = FBComponentsCommon.GetIntValueScale(Model.Height, scaleFactor);

            // Корректировка размера выделения
            if (sizeWidth < widthName) sizeWidth = (int)widthName;
            // Clamps the region so it is never smaller than its own name. Each value is truncated
            // to int after the comparison.
            if (sizeHeight < heightName) sizeHeight = (int)heightName;

            // Scaled canvas position of the region, used for the contour below.
            blockLeftScale = FBComponentsCommon.GetIntValueScale(Left, scaleFactor);
            blockTopScale = FBComponentsCommon.GetIntValueScale(Top, scaleFactor);

            // Canvas-space hit rectangle with a 3-pixel margin on each side. For example, a region
            // at scaled (100, 50), 120 by 60, gives (97, 47, 126, 66).
            contourRect = new Rectangle(blockLeftScale - 3, blockTopScale - 3, sizeWidth + 6, sizeHeight + 6);

            localContourRect = new Rectangle((int)contourRegionPen.Width, (int)contourRegionPen.Width, sizeWidth, sizeHeight);

            bmpWidth = sizeWidth + (int)contourRegionPen.Width * 2;
            bmpHeight = sizeHeight + (int)contourRegionPen.Width * 2;
            // The measuring Graphics is released before its bitmap may be disposed and replaced
            // below.
            gr.Dispose();

            try
            {
                // The bitmap is reused when its size already matches, so redrawing at the same
                // scale allocates nothing.
                if (bmpObject == null || bmpObject.Width != bmpWidth || bmpObject.Height != bmpHeight)
                {
                    if (bmpObject != null)
                        bmpObject.Dispose();

                    bmpObject = new System.Drawing.Bitmap(bmpWidth, bmpHeight);

                }

                gr = Graphics.FromImage(BmpObject);
                gr.TextRenderingHint = TextRenderingHint.AntiAlias;
                // The whole bitmap is first cleared to the background colour at alpha 33 of 255.
                gr.Clear(Color.FromArgb(33, settings.ColorRegionBackground));
            }
            catch (Exception e)
            {
                // On failure the method only logs and returns, and nothing is drawn for this
                // frame.
                Logger.LogException(e);
                return;
            }
            // Если блок помечен, область рисуется полупрозрачной
            System.Drawing.Brush regionOpacityBrush = new SolidBrush(Color.Transparent);

            
            
            // The fill gets stronger with state: alpha 75 when selected, 40 under the pointer,
            // otherwise transparent over the alpha-33 background.
            if (Selected)
                regionOpacityBrush = new SolidBrush(Color.FromArgb(75, settings.ColorRegionBackground));
            else if (MouseEnter)
                regionOpacityBrush = new SolidBrush(Color.FromArgb(40, settings.ColorRegionBackground));

            // The fill comes before the border so the border stays on top.
            gr.FillRectangle(regionOpacityBrush, localContourRect);

            // Граница области
            gr.DrawRectangle(contourRegionPen, localContourRect);

            // Centres the name across sizeWidth, using integer division for the first half. For
            // example, width 120 and a name 50 wide give x 35. This coordinate does not include
            // the pen offset.
            int nameLeftCoord = Convert.ToInt32(sizeWidth / 2 - _sizeName.Width / 2f);
            // The name is centred vertically in the type-name band that starts at indentTop.
            int nameTopCoord = indentTop + Convert.ToInt32(typeNameHeight / 2) - Convert.ToInt32(_sizeName.Height / 2f);
            gr.DrawString(Model.Name, fontRegionSystemName, Brushes.Black, nameLeftCoord, nameTopCoord);
            
            gr.Dispose();
        }

        /// <summary>
        /// The unscaled overload never reports a hit; regions are hit-tested only through the
        /// scaled overload.
        /// </summary>
        public override bool CheckMouse(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Scroll offsets turn the viewport point into canvas coordinates before it is compared
        /// with the contour from the last Draw. scaleFactor is not used, because contourRect is
        /// already scaled.
        /// </summary>
        public override bool CheckMouse(int x, int y, double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            return contourRect.Contains(x + horizontalScrollBarValue, y + verticalScrollBarValue);
        }

        /// <summary>
        /// Snaps the screen drag to whole grid steps of 10 times the scale and converts the result
        /// back to model units. For example, at scale 1.5 the step is 15, so a 37-pixel drag
        /// becomes 30 and moves the model by 20. Integer division truncates toward zero, so -37
        /// becomes -30. scaleFactor must be at least 0.1, or gridStep is 0 and the division throws.
        /// Returns true only when the region actually moved.
        /// </summary>
        public bool Move(int x, int y, int startX, int startY, double scaleFactor)
        {
            bool result = false;
            
            int xDelta = (x - startX);
            int yDelta = (y - startY);

            // Округление смещения до целого в масштабе округленного шага сетки
            int gridStep = (int)(10d * scaleFactor);
            int roundXDelta = (xDelta / gridStep) * gridStep;
            int roundYDelta = (yDelta / gridStep) * gridStep;
                        
            if (roundXDelta != 0 || roundYDelta != 0)
            {
                Model.XBlock += (int)(roundXDelta / scaleFactor);
                Model.YBlock += (int)(roundYDelta / scaleFactor);

                Left = Model.XBlock;
                Top = Model.YBlock;

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Exposes regionBlocks.
        /// </summary>
        public List<BlockGraph> Blocks
        {
            get { return regionBlocks; }
            set { regionBlocks = value; }
        }

        // Проверка попадания указателя мыши на сторону ресайзинга
        public RegionResizeSide CheckMouseOnResizeRegion(int x, int y)
        {
            // Resets first, so a point outside every strip reports None.
            _direction = RegionResizeSide.None;

            // Uses canvas coordinates compared directly with contourRect, with no scroll offset
            // added, unlike CheckMouse.
            int rectLeftGraphLocal = contourRect.Left;
            int rectTopGraphLocal = contourRect.Top;
            // Right and bottom strips start 5 pixels inside the edge and reach 5 outside it. For a
            // contour (100, 100, 200, 80), the right strip covers x 295 to 304.
            int rectRightGraphLocal = contourRect.Right - 5;
            int rectBottomGraphLocal = contourRect.Bottom - 5;

             
            Rectangle contourLeft = new Rectangle(rectLeftGraphLocal, rectTopGraphLocal, 10, contourRect.Height);
            // The left and top strips are 10 pixels wide and lie entirely inside the contour, from
            // its edge inward.
            if (contourLeft.Contains(x, y))
                _direction = RegionResizeSide.Left;

            Rectangle contourRight = new Rectangle(rectRightGraphLocal, rectTopGraphLocal, 10, contourRect.Height);
            if (contourRight.Contains(x, y))
                _direction = RegionResizeSide.Right;

            Rectangle contourTop = new Rectangle(rectLeftGraphLocal, rectTopGraphLocal, contourRect.Width, 10);
            if (contourTop.Contains(x, y))
                _direction = RegionResizeSide.Top;

            Rectangle contourBottom = new Rectangle(rectLeftGraphLocal, rectBottomGraphLocal, contourRect.Width, 10);
            if (contourBottom.Contains(x, y))
                _direction = RegionResizeSide.Bottom;

            /***** УГЛЫ РАСТЯГИВАНИЯ ПО ДИАГОНАЛИ *****/

            // Верхний левый угол
            Rectangle topLeft = new Rectangle(rectLeftGraphLocal, rectTopGraphLocal, 10, 10);
            // Each later test overwrites earlier ones, so corners take priority over sides, and
            // bottom over top where the strips overlap on a small region.
            if (topLeft.Contains(x, y))
                _direction = RegionResizeSide.TopLeft;

            // Верхний правый угол
            Rectangle topRight = new Rectangle(rectLeftGraphLocal + contourRect.Width - 5, rectTopGraphLocal, 10, 10);
            if (topRight.Contains(x, y))
                _direction = RegionResizeSide.TopRight;

            // Нижний левый угол
            Rectangle bottomLeft = new Rectangle(rectLeftGraphLocal, rectTopGraphLocal + contourRect.Height - 5, 10, 10);
            if (bottomLeft.Contains(x, y))
                _direction = RegionResizeSide.BottomLeft;

            // Нижний правый угол
            Rectangle bottomRight = new Rectangle(rectLeftGraphLocal + contourRect.Width - 5, rectTopGraphLocal + contourRect.Height - 5, 10, 10);
            if (bottomRight.Contains(x, y))
                _direction = RegionResizeSide.BottomRight;

            return _direction;
        }

        // Методы изменения размера области
        // Ресайзинг выделенной мышкой стороны
        public void Resize(int newX, int newY)
        {
            // Unselected regions ignore resize requests.
            if (!Selected)
                return;

            // newX and newY are compared directly with Model.XBlock and YBlock, so they must be in
            // unscaled model units. _direction comes from the last CheckMouseOnResizeRegion call,
            // and corners run both one horizontal and one vertical branch.
            if (_direction == RegionResizeSide.Left || _direction == RegionResizeSide.TopLeft || _direction == RegionResizeSide.BottomLeft)
            {
                // Dragging the left edge keeps the right edge fixed. For example, with X 100 and
                // width 200, newX 80 gives difference 20, so X becomes 80 and width 220, and the
                // right edge stays at 300.
                int difference = Model.XBlock - newX;
                // The minimum width is the name width measured at the last Draw's scale.
                if (Model.Width + difference > _sizeName.Width)
                {
                    Model.XBlock = newX;
                    Model.Width += difference;
                }
            }

            if (_direction == RegionResizeSide.Right || _direction == RegionResizeSide.TopRight || _direction == RegionResizeSide.BottomRight)
            {
                // For example, with X 100 and width 200, newX 250 gives difference 50, so the
                // width becomes 150.
                int difference = (Model.XBlock + Model.Width) - newX;
                if (Model.Width - (difference) > _sizeName.Width)
                    Model.Width -= difference;
            }

            if (_direction == RegionResizeSide.Top || _direction == RegionResizeSide.TopLeft || _direction == RegionResizeSide.TopRight)
            {
                int difference = Model.YBlock - newY;
                // The minimum height is the name height plus the top indent from the last Draw.
                if (Model.Height + difference > _sizeName.Height + indentTop)
                {
                    Model.YBlock = newY;
                    Model.Height += difference;
                }
            }

            if (_direction == RegionResizeSide.Bottom || _direction == RegionResizeSide.BottomLeft || _direction == RegionResizeSide.BottomRight)
            {
                // Like the right edge, the top stays put and only the height changes.
                int difference = (Model.YBlock + Model.Height) - newY;
                int newHeigth = Model.Height - difference;
                double minHeigth = _sizeName.Height + indentTop;
                if (newHeigth > minHeigth)
                    Model.Height -= difference;
            }
        }
        #endregion
    }
}
