/*
 * The code writes a VoxelModel as a binary STL file: an 80-byte zero header, a 4-byte triangle
 * count, then 50-byte triangle records. ConvertVoxel walks the model recursively through
 * GetVolumeMask queries, starting from the unit cube centred at (0.5, 0.5, 0.5), and writes a
 * square facet for each side that faces a same-size neighbour cell whose mask is 0. SaveFacet
 * splits each facet into triangles, and SaveTriangle appends them and counts them in
 * _triangleCount. SaveToFile writes that count back into the header after conversion. _file and
 * _model are set only while SaveToFile runs, so the other methods depend on being called from
 * inside it.
 */
using System;
using System.IO;

namespace VoxelModeling
{
    /**
     * Конвертация воксельной модели в формат STL.
     */

    public class STLConverter
    {
        /** Выходной файл. */
        private FileStream _file;
        /** Воксельная модель. */
        private VoxelModel _model;

        /** Количество построенных треугольников. */
        uint _triangleCount = 0;

        /** Конфигурации осей для построения граней кубика. */
        private int[][] _axConfigs = new int[3][] { new int[] { 0, 1, 2 }, new int[] { 1, 0, 2 }, new int[] { 2, 0, 1 } };

        /** Нормали для заполнения стороны кубика. */
        private Point3DF[] _normals = new Point3DF[] {
            new Point3DF(-1.0f, 0, 0),
            new Point3DF(1.0f, 0, 0),
            new Point3DF(0, -1.0f, 0),
            new Point3DF(0, 1.0f, 0),
            new Point3DF(0, 0, -1.0f),
            new Point3DF(0, 0, 1.0f)
        };

        /**
         * Сохранить воксельную модель в формат STL. Возвращает false, если не удалось сохранить модель под таким именем файла.
         */
        public bool SaveToFile(string filename, VoxelModel model) {
            _triangleCount = 0;
            _model = model;
            if (_model == null) {
                return false;
            }
            // FileMode.Create truncates an existing file. The header and count placeholder come
            // first, so triangle records start at byte 84.
            using (_file = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite)) {
                _file.Write(new byte[80], 0, 80);
                // количество треугольников.
                _file.Write(new byte[4], 0, 4);
                // конвертация.
                ConvertModel();
                // The count is known only after conversion, so it is patched in place at offset
                // 80.
                _file.Seek(80, SeekOrigin.Begin);
                _file.Write(BitConverter.GetBytes(_triangleCount), 0, 4);
            }
            _file = null;
            _model = null;
            return true;
        }

        /**
         * Записать в файл треугольник с указанной нормалью и вершинами.
         */
        private void SaveTriangle(ref Point3DF norm, ref Point3DF p1, ref Point3DF p2, ref Point3DF p3) {
            // Each record holds the normal and three vertices as twelve 4-byte floats, then two
            // zero attribute bytes, 50 bytes in all.
            _file.Write(BitConverter.GetBytes(norm.X), 0, 4);
            _file.Write(BitConverter.GetBytes(norm.Y), 0, 4);
            _file.Write(BitConverter.GetBytes(norm.Z), 0, 4);
            _file.Write(BitConverter.GetBytes(p1.X), 0, 4);
            _file.Write(BitConverter.GetBytes(p1.Y), 0, 4);
            _file.Write(BitConverter.GetBytes(p1.Z), 0, 4);
            _file.Write(BitConverter.GetBytes(p2.X), 0, 4);
            _file.Write(BitConverter.GetBytes(p2.Y), 0, 4);
            _file.Write(BitConverter.GetBytes(p2.Z), 0, 4);
            _file.Write(BitConverter.GetBytes(p3.X), 0, 4);
            _file.Write(BitConverter.GetBytes(p3.Y), 0, 4);
            _file.Write(BitConverter.GetBytes(p3.Z), 0, 4);
            _file.WriteByte(0);
            _file.WriteByte(0);
            _triangleCount++;
        }

        /**
         * Записать в файл построение стороны кубика, представленное 
         * двумя треугольниками, с указанием совокупного количества
         * вершин цветного куоика в воксельной структуре.
         */
        private void SaveFacet(
            float cx, float cy, float cz, float half_size, 
            int scale, int[] ax, int sign, ref Point3DF norm) {
            // coord holds offsets from the facet centre. The normal axis ax[0] stays 0, and ax[1]
            // and ax[2] span the square.
            float[] coord = new float[] { 0, 0, 0 };
            coord[ax[0]] = 0;
            // At the finest level, the facet is two triangles split along the diagonal from
            // (−h·sign, −h) to (h·sign, h) in (ax[1], ax[2]); sign reverses the order of the
            // corners and with it the winding.
            if (scale == _model.Scale) {
                coord[ax[1]] = -half_size * sign;
                coord[ax[2]] = -half_size;
                Point3DF p1 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                coord[ax[2]] = half_size;
                Point3DF p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                coord[ax[1]] = half_size * sign;
                Point3DF p3 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                SaveTriangle(ref norm, ref p1, ref p2, ref p3);
                p1 = p3;
                coord[ax[2]] = -half_size;
                p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                coord[ax[1]] = -half_size * sign;
                p3 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                SaveTriangle(ref norm, ref p1, ref p2, ref p3);
            } else {
                // On a coarser cell, the facet is a fan from its centre to the perimeter, with
                // each side cut into ve segments of length hsz, so the edges carry a vertex at
                // every finest-level cell step. Example: if Model.Scale − scale is 2, the loop
                // runs once, ve is 4 and hsz is half_size/2, giving four segments per side of
                // length 2·half_size and 16 triangles.
                Point3DF center = new Point3DF(cx, cy, cz);
                float hsz = half_size;
                int ve = 2; // number of voxel edge
                for (int i = _model.Scale - scale - 1; i > 0; i--) {
                    hsz *= 0.5f;
                    ve *= 2;
                }
                coord[ax[1]] = -half_size * sign;
                coord[ax[2]] = -half_size;
                Point3DF p1 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                Point3DF p2;
                // These loops walk the perimeter: ax[2] up, ax[1] forward by sign, ax[2] down,
                // ax[1] back, ending where the walk started.
                for (int i = 0; i < ve; i++) {
                    coord[ax[2]] += hsz;
                    p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                    SaveTriangle(ref norm, ref center, ref p1, ref p2);
                    p1 = p2;
                }
                for (int i = 0; i < ve; i++) {
                    coord[ax[1]] += hsz * sign;
                    p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                    SaveTriangle(ref norm, ref center, ref p1, ref p2);
                    p1 = p2;
                }
                for (int i = 0; i < ve; i++) {
                    coord[ax[2]] -= hsz;
                    p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                    SaveTriangle(ref norm, ref center, ref p1, ref p2);
                    p1 = p2;
                }
                for (int i = 0; i < ve; i++) {
                    coord[ax[1]] -= hsz * sign;
                    p2 = new Point3DF(cx + coord[0], cy + coord[1], cz + coord[2]);
                    SaveTriangle(ref norm, ref center, ref p1, ref p2);
                    p1 = p2;
                }
            }
        }

        /**
         * Конвертировать воксельную модель в набор треугольников.
         */
        private unsafe void ConvertModel() {
            // An empty root writes no triangles, and the file keeps the header with a count of 0.
            if (null == _model.Root) {
                return;
            }
            _triangleCount = 0;
            // The root cell at level 0 has size 1 and covers 0 to 1 on each axis.
            ConvertVoxel(0.5f, 0.5f, 0.5f, 1.0f, 0);
        }

        /**
         * Конвертирывать воксельную структуру указанного объема заполнения с учетом соседних
         * воксельных структур, задачи их вершин.
         */
        private void ConvertVoxel(float cx, float cy, float cz, float size, int scale) {
            int mx0, mx1;
            int my0, my1;
            int mz0, mz1;
            // These are the masks of the six neighbouring cells of the same size, one cell width
            // away along each axis.
            mx0 = _model.GetVolumeMask(cx - size, cy, cz, scale);
            mx1 = _model.GetVolumeMask(cx + size, cy, cz, scale);
            my0 = _model.GetVolumeMask(cx, cy - size, cz, scale);
            my1 = _model.GetVolumeMask(cx, cy + size, cz, scale);
            mz0 = _model.GetVolumeMask(cx, cy, cz - size, scale);
            mz1 = _model.GetVolumeMask(cx, cy, cz + size, scale);
            // Negative masks count as 0xFF here. If all six neighbours are 0xFF or negative, no
            // side is exposed, and nothing is written or subdivided.
            if ((((mx0 < 0) ? 0xFF : mx0)
                & ((mx1 < 0) ? 0xFF : mx1)
                & ((my0 < 0) ? 0xFF : my0)
                & ((my1 < 0) ? 0xFF : my1)
                & ((mz0 < 0) ? 0xFF : mz0)
                & ((mz1 < 0) ? 0xFF : mz1)) == 0xFF) {
                // воксел окружен заполненными соседями.
                return;
            }
            int mask = 0;
            float hsz = size * 0.5f;
            // && binds tighter than ||. Facets are written at the finest scale, where the mask is
            // never queried and stays 0, or when the cell's own mask is −1 and every neighbour is
            // ≤ 0 or 0xFF; otherwise the cell is subdivided.
            if (scale == _model.Scale 
                || (mask = _model.GetVolumeMask(cx, cy, cz, scale)) == -1
                && (((mx0 <= 0) ? 0xFF : mx0) 
                       & ((mx1 <= 0) ? 0xFF : mx1)
                       & ((my0 <= 0) ? 0xFF : my0)
                       & ((my1 <= 0) ? 0xFF : my1)
                       & ((mz0 <= 0) ? 0xFF : mz0)
                       & ((mz1 <= 0) ? 0xFF : mz1)) == 0xFF) {
                // A side is written only where the neighbour's mask is exactly 0. The facet centre
                // lies half a cell out from the centre, with the normal pointing away from the
                // cell on that axis.
                if (mx0 == 0) {
                    SaveFacet(cx - hsz, cy, cz, hsz, scale, _axConfigs[0], 1, ref _normals[0]);
                }
                if (mx1 == 0) {
                    SaveFacet(cx + hsz, cy, cz, hsz, scale, _axConfigs[0], -1, ref _normals[1]);
                }
                if (my0 == 0) {
                    SaveFacet(cx, cy - hsz, cz, hsz, scale, _axConfigs[1], -1, ref _normals[2]);
                }
                if (my1 == 0) {
                    SaveFacet(cx, cy + hsz, cz, hsz, scale, _axConfigs[1], 1, ref _normals[3]);
                }
                if (mz0 == 0) {
                    SaveFacet(cx, cy, cz - hsz, hsz, scale, _axConfigs[2], 1, ref _normals[4]);
                }
                if (mz1 == 0) {
                    SaveFacet(cx, cy, cz + hsz, hsz, scale, _axConfigs[2], -1, ref _normals[5]);
                }
            } else {
                // Разбивка дочерних вокселей.
                if (mask < 0) {
                    // An own mask of −1 paired with a partially filled neighbour treats all eight
                    // children as present.
                    mask = 0xFF;
                }
                // The child bits are bit 0 for (−, −, −), adding 1 for +x, 2 for +y and 4 for +z.
                // Child centres sit a quarter size off, and the size halves.
                scale++;
                float qsz = hsz * 0.5f;
                if ((mask & 1) != 0) {
                    ConvertVoxel(cx - qsz, cy - qsz, cz - qsz, hsz, scale);
                }
                if ((mask & 2) != 0) {
                    ConvertVoxel(cx + qsz, cy - qsz, cz - qsz, hsz, scale);
                }
                if ((mask & 4) != 0) {
                    ConvertVoxel(cx - qsz, cy + qsz, cz - qsz, hsz, scale);
                }
                if ((mask & 8) != 0) {
                    ConvertVoxel(cx + qsz, cy + qsz, cz - qsz, hsz, scale);
                }
                if ((mask & 16) != 0) {
                    ConvertVoxel(cx - qsz, cy - qsz, cz + qsz, hsz, scale);
                }
                if ((mask & 32) != 0) {
                    ConvertVoxel(cx + qsz, cy - qsz, cz + qsz, hsz, scale);
                }
                if ((mask & 64) != 0) {
                    ConvertVoxel(cx - qsz, cy + qsz, cz + qsz, hsz, scale);
                }
                if ((mask & 128) != 0) {
                    ConvertVoxel(cx + qsz, cy + qsz, cz + qsz, hsz, scale);
                }
            }
        }

    }
}
