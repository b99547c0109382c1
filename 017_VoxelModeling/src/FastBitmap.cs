/*
 * 25.09.2024г.
 * В бибилиотеке Drawing для фрейма GDI+ существует класс Bitmap. В нем функция GetPixel (SetPixel) делает преобразование формата от внутреннего представления
 * в ARGB и преобразование из ARGB во внутреннее представление. При этом альфа-компонента выставляется в 0, в результате чего, например, при подготовке к
 * рисованию делается

 * или

 * вклинивается ошибка времени выполнения: Parameter is not valid. The GDI+ методы, вызывают либо переключение вычислений из графического процессора в 
 * центральный и обратно, либо другие неэффективные вычисления. По любой причине, преобразования RGB в BGR, BGR в RGB и А=0 слишком трудоемки при пиксельных
 * операциях, так, что нежелательно их допускать. Как устранить неэффективности, предлагается в следующем подходе: 
 * - растровое изображение формируется посредством Bitmap объекта с определенным форматом данных. В этом случае, читать данные в массив байт. 
 * - у ассоциированного с Bitmap объектом Graphics графического окна для рисования доступен метод DrawImage, который позволяет отобразить содержимое массива 
 * байт;
 * - увы, но нет способа обойти копирование из массива байт в графическое окно, но стоимость это операции сравнима с однократным копированием памяти.
 */

using System;
using System.Drawing;
using System.Drawing.Imaging;

/**
 * Библиотека содержит компоненты для реализации эффективного построения растровых изображений.
 * Скорость выполнения пиксельных операций повышена за счет непосредственного доступа к памяти, как
 * к массиву байтовых элементов. При этом необходимо и достаточно держать в памяти только пиксельные
 * карты, используемые для формирвания итоговоного изображения.
 */
namespace VoxelModeling
{
    /**
     * Обеспечение пиксельных операций с растровым изображением. FastBitmap обеспечивает копирование
     * в ассоциированный с Graphics графическое окно, предоставляет непосредственный доступ к памяти, где храниться
     * растровое изображение, как к массиву байтов. 
     * Один объект FastBitmap должен инициализироваться, создаваться один раз и в течение всего времени функционирования
     * приложения. Конструктор, по сути, только создает Bitmap необходимого размера. Метод типа Windows Handler обеспечивает доступ к 
     * памяти посредством LockImage(), UnlockImage(), SetPixelData(), GetPixelData(). 
     * После создания объекта FastBitmap, например, FastBitmap work_bmp = new FastBitmap(width, height) размер изображения
     * более не может меняться.
    */
    public class FastBitmap
    {
        /**
         * PixelData содержит описание формата пикселя растрового изображения.
         */
        public struct PixelData {
            /// <summary>
            /// Field order blue, green, red, alpha matches the byte order of a 32bpp pixel in
            /// memory on little-endian platforms, so a PixelData* cast over the locked buffer reads
            /// components without conversion.
            /// </summary>
            public byte blue;
            public byte green;
            public byte red;
            public byte alpha;
        }
        /** Для доступа к растровому изображению используется объект Bitmap. */
        private Bitmap workingBitmap;
        /** С объектом Bitmap жестко ассоциирован объект Graphics. Графический объект используется для 
         * доступа к графическому окну */
        private Graphics workingGraphics;

        /** Ширина растра в пикселях. */
        private int width;
        /** Ширина растра в байтах. */
        private int width_in_bytes;
        /** Высота растра в пкселях. */
        private int height;

        /** Для доступа к содержимому Bitmap используется BitmapData. */
        private BitmapData bitmapData;

        /// <summary>
        /// Valid only between LockImage and UnlockImage; every pixel accessor dereferences it
        /// unchecked, so calling them outside that window dereferences null.
        /// </summary>
        private unsafe byte* pBase = null;
        private unsafe PixelData* pixelData = null;

        /** Создать растровое изображение определенного размера.
         */
        public unsafe FastBitmap(int width, int height)
        {
            // Format32bppPArgb stores premultiplied alpha, so colors written with alpha below 255
            // are taken as already premultiplied when drawn.
            workingBitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            this.height = height;
            this.width = width;
            // Four bytes per pixel; row stride is assumed to equal width * 4, which holds for
            // 32bpp formats because GDI+ pads rows to 4 bytes.
            width_in_bytes = width * 4;
            workingGraphics = Graphics.FromImage(workingBitmap);
            workingGraphics.PageUnit = GraphicsUnit.Pixel;
        }

        /** Освобождение ресурсов, выделенных связанными с графическим изображением Bitmap и Graphics объекта. */
        public void Dispose() {
            // Graphics is disposed before the Bitmap it was created from. A second call does
            // nothing because both fields are nulled.
            if (workingBitmap != null)
            {
                if (workingGraphics != null)
                {
                    workingGraphics.Dispose();
                    workingGraphics = null;
                }
                workingBitmap.Dispose();
                workingBitmap = null;
            }
        }

        /** Подготовить растровое изобрежение к прямому доступу. Правило:сначала LockImage, потом GetPixelData, осле
         * допустимо последовательно вызвать SetPixelData, GetPixelData, и, наконец, после того как будет выполнено
         * все необходимые пиксельные операций, необходимо вызвать UnlockImage. Для случая SetPixelData() выделите время в 
         * приложении на вызов UnlockImage и LockImage, а также последующий вызов SetPixelData().
         */
        public unsafe void LockImage() {
            // Locks the whole image in the same format it was created with, so no conversion copy
            // is made and Scan0 points at the live pixels.
            Rectangle bmp_rect = new Rectangle(new Point(), workingBitmap.Size);
            bitmapData = workingBitmap.LockBits(bmp_rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            pBase = (byte*)bitmapData.Scan0.ToPointer();
        }

        /** Закончить пиксельные операции с растровым изображением. Обязателен после любой последовательности LockImage() 
         * GetPiexelData(), SetPixelData(). 
         */
        public unsafe void UnlockImage() {
            // Must be paired with a prior LockImage; drawing through Graphics or DrawImage while
            // the bits are locked fails.
            workingBitmap.UnlockBits(bitmapData);
            bitmapData = null;
            pBase = null;
        }

        /**
         * Получить доступ к растровому изображению. 
         */
        public unsafe byte * GetPixelData() {
            return pBase;
        }

        /** Размер растра в байтах. */
        public int GetWidthInBytes() {
            return width_in_bytes;
        }

        /** Доступ к объекту растра. */
        public Bitmap Bitmap { get { return workingBitmap; } }
        /** Доступ к графическому окну. */
        public Graphics Graphics { get { return workingGraphics; } }

        /** Считать значение пикселя. */
        public unsafe Color GetPixel(int x, int y) {
            // No bounds check: x must be in [0, width) and y in [0, height). For width 100, pixel
            // (3, 2) is at byte offset 2*400 + 3*4 = 812.
            pixelData = (PixelData *)(pBase + y * width_in_bytes + x * 4);
            return Color.FromArgb(pixelData->alpha, pixelData->red, pixelData->green, pixelData->blue);
        }

        /** Установить значение пикселя. */
        public unsafe void SetPixel(int x, int y, Color color) {
            PixelData* data = (PixelData*)(pBase + y * width_in_bytes + x * 4);
            data->alpha = color.A;
            data->red = color.R;
            data->green = color.G;
            data->blue = color.B;
        }

        /** Установить значение пикселя. */
        public unsafe void SetPixel(int x, int y, byte val) {
            PixelData* data = (PixelData*)(pBase + y * width_in_bytes + x * 4);
            // Grey pixel written fully opaque, so premultiplied and straight values coincide.
            data->alpha = 0xFF;
            data->red = val;
            data->green = val;
            data->blue = val;
        }

        /** Очистить изображение. Установить все пиксели заданным значением. Вызывать только после LockImage() и до UnlockImage(). */
        public unsafe void Clear(Color color)
        {
            // Alpha is forced to 0xFF and color.A ignored. As a little-endian uint, 0xAARRGGBB
            // lands in memory as B, G, R, A, matching PixelData.
            uint rgba = 0xFF000000 | ((uint)color.R << 16) | ((uint)color.G << 8) | ((uint)color.B);
            uint* ptr = (uint*)pBase;
            // Writes width * height uints, which covers the buffer only because the stride is
            // exactly width * 4.
            int len = width * height;
            for (int i = 0; i < len; i++) {
                ptr[i] = rgba;
            }
        }

        /**
         * Чертеж линии у битмапы. (x0,y0) - координаты начала, (x1,y1) - координаты конца в пикселах битмапы, color - цвет.
         */
        public void DrawLine(int x0, int y0, int x1, int y1, Color color) {

            // Trivial rejection: the segment is skipped only when both ends lie beyond the same
            // edge; partly visible lines are clipped per pixel below.
            if (x0 < 0 && x1 < 0) {
                return;
            }
            if (x0 >= width && x1 >= width) {
                return;
            }
            if (y0 < 0 && y1 < 0) {
                return;
            }
            if (y0 >= height && y1 >= height) {
                return;
            }

            float dx = x1 - x0;
            float dy = y1 - y0;

            // Steps along the longer axis so consecutive pixels touch. For (0,0)-(10,4) x runs
            // 0..9 and y = (int)(x * 0.4 + 0.5).
            if (Math.Abs(dx) >= Math.Abs(dy))
            {
                // Бресенхэм по горизонтали.
                if (dx == 0) {
                    // dx equals 0 here only when dy is also 0, so the segment is a single pixel,
                    // drawn without a range check.
                    SetPixel(x0, y0, color);
                    return;
                }

                float yd = dy / dx;
                int xi = (x0 < x1) ? 1 : -1;

                // The end point (x1, y1) is never drawn, because the loop stops when x reaches x1.
                for (int x = x0; x != x1; x += xi) {
                    if (x < 0 || x >= width) {
                        continue;
                    }
                    int y = y0 + (int)((x - x0) * yd + 0.5);
                    // Rows outside the image are skipped.
                    if (y < 0 || y >= height) {
                        continue;
                    }
                    SetPixel(x, y, color);
                }
            }
            else
            {
                // Бресенхэм по вертикали.
                float xd = dx / dy;
                int yi = (y0 < y1) ? 1 : -1;

                for (int y = y0; y != y1; y += yi)
                {
                    if (y < 0 || y >= height) {
                        continue;
                    }
                    int x = x0 + (int)((y - y0) * xd + 0.5);
                    // Columns outside the image are skipped.
                    if (x < 0 || x >= width) {
                        continue;
                    }
                    SetPixel(x, y, color);
                }
            }
        }


    }
}
