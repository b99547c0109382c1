using System;
using System.Windows.Forms;

namespace GraphPlotter
{
    // класс для описания графика
    [Serializable]
    public class GraphData
    {
        #region Поля
        /// <summary>
        /// Passed in by the constructor and also used as the default name.
        /// </summary>
        private int indexGraphic;           // индекс графика
        private string nameGraphic = "";    // название графика

        /// <summary>
        /// Ring buffer of fixed length maxCountPoints; slots are reused once it is full.
        /// </summary>
        private PointData[] points;         // массисв точек
        private int maxCountPoints = GraphPlotterCommon.MAX_COUNT_POINTS_IN_GRAPH;
        /// <summary>
        /// Counts every point added since the last Clear, so it can exceed the buffer length;
        /// overwritten points still count.
        /// </summary>
        private int allCountPoints;         // всего точек
        /// <summary>
        /// One slot per DirectionAxis value; the arrays are sized here but never filled in this
        /// class.
        /// </summary>
        private int[] maxValuesIndex;       // индексы максимальных значений в массиве
        private int[] minValuesIndex;       // индексы минимальных знаений в массиве
        /// <summary>
        /// Slot of the newest point; -1 means nothing has been written yet, so the first AddPoint
        /// lands in slot 0.
        /// </summary>
        private int lastPosition = -1;      // последняя позиция в массиве
        #endregion

        #region Свойства
        // индекс графика
        public int IndexGraphic
        {
            get
            {
                return indexGraphic;
            }
            set
            {
                indexGraphic = value;
            }
        }

        // название графика
        public string NameGraphic
        {
            get
            {
                return nameGraphic;
            }
            set
            {
                nameGraphic = value;
            }
        }

        // точки графика
        public PointData[] ListPoints
        {
            get
            {
                // Returns the live array, so a caller's writes go straight into the buffer. Slots
                // past CountVisiblePoints may hold nothing or stale data.
                return points;
            }
            set
            {
                points = value;
            }
        }

        // количество всего точек
        public int AllCountPoints
        {
            get
            {
                return allCountPoints;
            }
        }

        // количество видимых точек
        public int CountVisiblePoints
        {
            get
            {
                // Capped at the buffer length, because older points have been overwritten. With
                // length 100 and 250 points added, this gives 100.
                if (allCountPoints <= maxCountPoints)
                    return allCountPoints;
                else
                    return maxCountPoints;
            }
        }

        // индексы максимальных значений в массиве
        public int[] MaxValuesIndex
        {
            get
            {
                return maxValuesIndex;
            }
            set
            {
                maxValuesIndex = value;
            }
        }

        // индексы минимальных знаений в массиве
        public int[] MinValuesIndex
        {
            get
            {
                return minValuesIndex;
            }
            set
            {
                minValuesIndex = value;
            }
        }
        #endregion

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="indexGraphic">индекс графика</param>
        public GraphData(int indexGraphic)
        {
            this.indexGraphic = indexGraphic;
            
            // используем простое имя
            nameGraphic = indexGraphic.ToString();

            // создаем массив для хранения точек
            init();
        }

        /// <summary>
        /// инициализация графика
        /// </summary>
        private void init()
        {
            // The buffer length comes from maxCountPoints; setting ListPoints to an array of
            // another length breaks the wrap arithmetic, which still uses maxCountPoints.
            points = new PointData[maxCountPoints];
            maxValuesIndex = new int[Enum.GetValues(typeof(DirectionAxis)).Length];
            minValuesIndex = new int[Enum.GetValues(typeof(DirectionAxis)).Length];
        }

        /// <summary>
        /// добавление новой точки
        /// </summary>
        /// <param name="point">точка</param>
        public void AddPoint(PointData point)
        {
            // The position must advance before the write, since lastPosition points at the newest
            // slot and not the next free one.
            getNextPosition();
            points[lastPosition] = point;
            allCountPoints++;
        }

        /// <summary>
        /// Получение видимой точки
        /// </summary>
        /// <param name="numPoint">номер точки</param>
        /// <returns></returns>
        public PointData GetVisiblePointFromStorage(int numPoint)
        {
            int numPointInStorage = numPoint;
            // Once the buffer has wrapped, the oldest point sits just after lastPosition. With
            // length 100, lastPosition 49 and numPoint 0, the start is 50, so the read comes from
            // slot 50.
            if (allCountPoints > maxCountPoints)
                numPointInStorage += lastPosition + 1;
            // numPoint is expected to lie in 0..CountVisiblePoints-1; a negative value gives an
            // IndexOutOfRangeException.
            int position = getPosition(numPointInStorage);
            return points[position];
        }

        /// <summary>
        /// Получение точки из хранилища
        /// </summary>
        /// <param name="numPoint">номер точки</param>
        /// <returns></returns>
        public PointData GetPointFromStorage(int numPoint)
        {
            // Treats numPoint as a raw slot number taken modulo the length, not as visible order,
            // so after a wrap index 0 is not the oldest point.
            int position = getPosition(numPoint);
            return points[position];
        }

        /// <summary>
        /// очистка точек графика
        /// </summary>
        public void Clear()
        {
            // Old PointData stays in the array and is overwritten later; only the counters are
            // reset.
            allCountPoints = 0;
            lastPosition = -1;
        }


        /// <summary>
        /// получение следующей позиции в массиве
        /// </summary>
        /// <returns></returns>
        private int getNextPosition()
        {
            lastPosition++;

            // Wraps back to slot 0 after the last slot, which is what turns the array into a ring.
            if (lastPosition >= maxCountPoints)
                lastPosition = 0;

            return lastPosition;
        }

        /// <summary>
        /// получение позиции в массиве
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private int getPosition(int position)
        {
            // Skips the modulo for values already in range; the result is the same either way.
            if (position < maxCountPoints)
                return position;
            else
                return position % maxCountPoints;
        }
    }
}
