/**
 * Класс хранит данные о видовом окне воксельного моделлера.
 */
using System;

namespace VoxelModeling
{
    /// <summary>
    /// View state for one model: scale, screen offset and rotation, plus ray data derived from them
    /// by UpdateRayCastingData, which must be called again after any of them change.
    /// </summary>
    public class Viewport
    {
        /** Параметры растра, в который ведется визуализация. */
        private int m_Width;
        private int m_Height;

        /** Смещение началом координат вокселной модели. */
        private int m_X0;
        private int m_Y0;

        /** Масштабирующий коэффициент воксельной модели, выраженный количеством растровых пикселов, соотетствующих единицам координат
         * целочисленной воксельной модели. */
        private float m_Scale;

        /** Текущий кватернион описывает ориентацию вокселной модели относительно точки обзора. */
        private Quaternion rotationQuaternion = new Quaternion();
        /** Матрица вращения для текущей ориентации вокселной модели. */
        private TransformMatrix rotationMatrix = new TransformMatrix();

        /** Данные для построения лучей. */
        private RayCastingData raysData;

        /** Коэффициент масштабирования воксельной модели. */
        public float Scale {
            get { return m_Scale;}
            set { m_Scale = value; }
        }
        
        /** Смещение по оси X. */
        public int X0 {
            get {return m_X0; }
            set { m_X0 = value; }
        }

        /** Смещение по оси Y. */
        public int Y0 {
            get { return m_Y0; }
            set { m_Y0 = value; }
        }

        /** Ширина растра. */
        public int Width {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /** Высота растра. */
        public int Height {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /** Данные для лучей RayCasting'а. */
        public RayCastingData RaysData {
            get { return raysData; }
        }

        /** Матрица вращения. */
        public TransformMatrix RotationMatrix {
            get { return rotationMatrix; }
        } 

        /** Кватернион вращения. */
        public Quaternion RotationQuaternion {
            get { return rotationQuaternion; }
            set { 
                // The quaternion is normalized before the matrix is built from it, so callers may
                // assign a non-unit quaternion. The matrix stays in step only when the whole
                // property is set.
                rotationQuaternion = value; 
                rotationQuaternion.Normalize();
                rotationMatrix = TransformMatrix.GetQMatrix(
                    rotationQuaternion.W, 
                    rotationQuaternion.X, 
                    rotationQuaternion.Y, 
                    rotationQuaternion.Z);
            }
        }

        /** Конструктор. */
        public Viewport() {
           
        }



        /** Получить границы воксельного параллелепипеда после его ввращения. Возвращает целочисленные значения в пикселах 
         * растра, как бы ограничивающего видимую часть грани кубика с минимальными эталона. 
         * @param modelSize реальный размер воксельной модели.
         * @param x0 пиксели верхнего левого угла граней (x - горизонтальная ось).
         * @param y0 пиксели верхнего левого угла граней (y - вертикальная ось координат)
         * @param x1 пиксели нижнего правого угла граней (x - горизонтальная ось)
         * @param y1 пиксели нижнего правого угла граней (y - вертикальная ось координат)
         */
       public void GetModelVisualBounds(Point3DF modelSize, out int x0, out int y0, out int x1, out int y1) {
            // The longest side is mapped to Scale pixels and the others in proportion. For a size
            // of (200, 100, 50) and Scale 300, the box is 300 by 150 by 75 pixels.
            float d = Math.Max(Math.Max(modelSize.X, modelSize.Y), modelSize.Z);
            float reg_x_size = modelSize.X * m_Scale / d;
            float reg_y_size = modelSize.Y * m_Scale / d;
            float reg_z_size = modelSize.Z * m_Scale / d;

            float min_x = float.MaxValue;
            float min_y = float.MaxValue;
            float max_x = float.MinValue;
            float max_y = float.MinValue;

            // All eight corners of the rotated box are transformed; the screen bounds are the min
            // and max of their X and Y.
            OriVectorF[] v = new OriVectorF[8];
            v[0] = rotationMatrix.Transform(new OriVectorF(0, 0, reg_z_size));
            v[1] = rotationMatrix.Transform(new OriVectorF(0, reg_y_size, reg_z_size));
            v[2] = rotationMatrix.Transform(new OriVectorF(reg_x_size, 0, reg_z_size));
            v[3] = rotationMatrix.Transform(new OriVectorF(reg_x_size, reg_y_size, reg_z_size));
            v[4] = rotationMatrix.Transform(new OriVectorF(0, reg_y_size, 0));
            v[5] = rotationMatrix.Transform(new OriVectorF(reg_x_size, reg_y_size, 0));
            v[6] = rotationMatrix.Transform(new OriVectorF(reg_x_size, 0, 0));
            v[7] = rotationMatrix.Transform(new OriVectorF(0,0,0));

            for (int i = 0; i < 8; i++) {
                if (v[i].X < min_x) {
                    min_x = v[i].X;
                }
                if (v[i].X > max_x) {
                    max_x = v[i].X;
                }

                if (v[i].Y < min_y) {
                    min_y = v[i].Y;
                }
                if (v[i].Y > max_y) {
                    max_y = v[i].Y;
                }
            }
            // +0.5 then cast rounds to nearest only for non-negative values; negative values are
            // truncated toward zero.
            x0 = X0 + (int)(min_x + 0.5f);
            x1 = X0 + (int)(max_x + 0.5f);
            y0 = Y0 + (int)(min_y + 0.5f);
            y1 = Y0 + (int)(max_y + 0.5f);
       }

        /** Получить границы воксельного параллелепипеда после его ввращения. Возвращает целочисленные значения в пикселах 
        * растра, как бы ограничивающего видимую часть грани кубика с минимальными эталона. 
        * @param x0 пиксели верхнего левого угла граней (x - горизонтальная ось).
        * @param y0 пиксели верхнего левого угла граней (y - вертикальная ось координат)
        * @param x1 пиксели нижнего правого угла граней (x - горизонтальная ось)
        * @param y1 пиксели нижнего правого угла граней (y - вертикальная ось координат)
        */
        public void GetModelDrawingBounds(out int x0, out int y0, out int x1, out int y1) {
            // Starting at 0 keeps the origin corner, which maps to (0,0) under any rotation,
            // inside the bounds, so only seven corners are transformed.
            float min_x = 0;
            float min_y = 0;
            float max_x = 0;
            float max_y = 0;

            OriVectorF[] v = new OriVectorF[7];
            // Uses a cube of side Scale, which is the unit space the ray caster walks, not the
            // proportional box of GetModelVisualBounds.
            v[0] = rotationMatrix.Transform(new OriVectorF(0, 0, m_Scale));
            v[1] = rotationMatrix.Transform(new OriVectorF(0, m_Scale, m_Scale));
            v[2] = rotationMatrix.Transform(new OriVectorF(m_Scale, 0, m_Scale));
            v[3] = rotationMatrix.Transform(new OriVectorF(m_Scale, m_Scale, m_Scale));
            v[4] = rotationMatrix.Transform(new OriVectorF(0, m_Scale, 0));
            v[5] = rotationMatrix.Transform(new OriVectorF(m_Scale, m_Scale, 0));
            v[6] = rotationMatrix.Transform(new OriVectorF(m_Scale,0,0));

            for (int i = 0; i < 7; i++) {
                if (v[i].X  < min_x) {
                    min_x = v[i].X;
                } else if ( v[i].X > max_x) {
                    max_x = v[i].X;
                }

                if ( v[i].Y < min_y) {
                    min_y = v[i].Y;
                } else if ( v[i].Y > max_y) {
                    max_y = v[i].Y;
                }
            }

            x0 = X0 + (int)(min_x + 0.5f);
            x1 = X0 + (int)(max_x + 0.5f);
            y0 = Y0 + (int)(min_y + 0.5f);
            y1 = Y0 + (int)(max_y + 0.5f);

            // обрезка полученных координат по ширине и высоте растра.
            if (x0 < 0) {
                x0 = 0;
            } else if (x0 >= m_Width) {
                x0 = m_Width - 1;
            }
            if (x1 < 0) {
                x1 = 0;
            } else if (x1 >= m_Width) {
                x1 = m_Width - 1;
            }
            if (y0 < 0) {
                y0 = 0;
            } else if (y0 >= m_Height) {
                y0 = m_Height - 1;
            }
            if (y1 < 0) {
                y1 = 0;
            } else if (y1 >= m_Height) {
                y1 = m_Height - 1;
            }
        }

        /** Обновить данные для корректной отрисовки лучей, то есть вычислить конкретные данные, необходимые в
         * функции RayCasting(). */
        public void UpdateRayCastingData() {
            int x1, y1;
            // XStart and YStart are written straight into the struct field; the counts are
            // inclusive, so 0..99 gives 100.
            GetModelDrawingBounds(out raysData.XStart, out raysData.YStart, out x1, out y1);
            raysData.XCount = x1 - raysData.XStart + 1;
            raysData.YCount = y1 - raysData.YStart + 1;

            // Pixels to model units: one screen pixel moves a ray by 1/Scale along the rotated
            // axes.
            float voxels_per_scale = 1.0f / m_Scale;

            // оввет на вопрос относительно источников освещения.
            OriVectorF light_source1 = new OriVectorF(0, 1, 0.7f);
            light_source1.Normalize();
            light_source1 = rotationMatrix.ReverseTransform(light_source1);
            raysData.LX1 = light_source1.X;
            raysData.LY1 = light_source1.Y;
            raysData.LZ1 = light_source1.Z;

            OriVectorF light_source2 = new OriVectorF(0, -1, 0.7f);
            light_source2.Normalize();
            light_source2 = rotationMatrix.ReverseTransform(light_source2);
            raysData.LX2 = light_source2.X;
            raysData.LY2 = light_source2.Y;
            raysData.LZ2 = light_source2.Z;

            OriVectorF light_source3 = new OriVectorF(-1, 0, 0.7f);
            light_source3.Normalize();
            light_source3 = rotationMatrix.ReverseTransform(light_source3);
            raysData.LX3 = light_source3.X;
            raysData.LY3 = light_source3.Y;
            raysData.LZ3 = light_source3.Z;

            OriVectorF light_source4 = new OriVectorF(1, 0, 0.7f);
            light_source4.Normalize();
            light_source4 = rotationMatrix.ReverseTransform(light_source4);
            raysData.LX4 = light_source4.X;
            raysData.LY4 = light_source4.Y;
            raysData.LZ4 = light_source4.Z;

            // обратные преобразования - коэффициенты наблюдения.
            OriVectorF ox = new OriVectorF(voxels_per_scale, 0, 0);
            OriVectorF oy = new OriVectorF(0, voxels_per_scale, 0);
            OriVectorF cx = rotationMatrix.ReverseTransform(ox);
            OriVectorF cy = rotationMatrix.ReverseTransform(oy);
            raysData.DXx = cx.X;
            raysData.DYx = cx.Y;
            raysData.DZx = cx.Z;
            raysData.DXy = cy.X;
            raysData.DYy = cy.Y;
            raysData.DZy = cy.Z;

            float temp_x = raysData.XStart - m_X0;
            float temp_y = raysData.YStart - m_Y0;

            // Ray origins are offset into the [1, 2) range that the ray caster walks; the extra
            // 0.000001 keeps starts just inside that range.
            raysData.X0 = 1.000001f + raysData.DXx * temp_x + raysData.DXy * temp_y;
            raysData.Y0 = 1.000001f + raysData.DYx * temp_x + raysData.DYy * temp_y;
            raysData.Z0 = 1.000001f + raysData.DZx * temp_x + raysData.DZy * temp_y;

            // нормаль наблюдения.
            OriVectorF cn = new OriVectorF(0, 0, 1);
            OriVectorF cn2 = rotationMatrix.ReverseTransform(cn);

            // Components of the view direction smaller than 2^-23 are pushed to plus or minus
            // 2^-23, so the reciprocals below stay finite.
            float epsilon = (float)Math.Pow(2.0f, -23.0);
            if (Math.Abs(cn2.X) < epsilon) {
                cn2.X = (cn2.X == 0) ? epsilon : Math.Sign(cn2.X) * epsilon;
            }
            if (Math.Abs(cn2.Y) < epsilon) {
                cn2.Y = (cn2.Y == 0) ? epsilon : Math.Sign(cn2.Y) * epsilon;
            }
            if (Math.Abs(cn2.Z) < epsilon) {
                cn2.Z = (cn2.Z == 0) ? epsilon : Math.Sign(cn2.Z) * epsilon;
            }
            raysData.KXn = cn2.X;
            raysData.KYn = cn2.Y;
            raysData.KZn = cn2.Z;
            raysData.KXna = Math.Abs(cn2.X);
            raysData.KYna = Math.Abs(cn2.Y);
            raysData.KZna = Math.Abs(cn2.Z);
            // Negative reciprocals of the absolute direction, used as per-axis slopes of the ray
            // parameter.
            raysData.KX = -1.0f / raysData.KXna;
            raysData.KY = -1.0f / raysData.KYna;
            raysData.KZ = -1.0f / raysData.KZna;

            // The caster works with a ray of negative direction on every axis. Each axis with a
            // positive component gets its octant bit flipped, and FlipMask maps mirrored child
            // indices back to stored ones.
            raysData.OctantMask = 7;
            raysData.FlipMask = 0;
            raysData.InvertX = false;
            raysData.InvertY = false;
            raysData.InvertZ = false;
            if (cn2.X > 0) {
                raysData.OctantMask ^= 1;
                raysData.FlipMask ^= 1;
                raysData.InvertX = true;
            }
            if (cn2.Y > 0) {
                raysData.OctantMask ^= 1 << 1;
                raysData.FlipMask ^= 1 << 1;
                raysData.InvertY = true;
            }
            if (cn2.Z > 0) {
                raysData.OctantMask ^= 1 << 2;
                raysData.FlipMask ^= 1 << 2;
                raysData.InvertZ = true;
            }
        }
    }
}
