/*
 * Abstract base for diagram elements. It holds the unscaled position, hover and selection flags, a
 * description, and the two pointer hit-test contracts. A new element starts at (50, 50), not
 * hovered and not selected.
 */
using System;

namespace FBComponents
{
    // Базовый класс графических объектов
    [Serializable]
    public abstract class SoftPLCBaseObjectGraph
    {
        #region Protected members

        // Расположение на графике блока в базовых
        // координатах графика без изменения масштаба
        protected int left;
        /// <summary>
        /// Together with left, this is the default storage for Left and Top. Derived classes may
        /// redirect those properties elsewhere.
        /// </summary>
        protected int top;

        // Меняется в зависимости от того, куда указывает курсор мыши
        // true -- курсор мыши над элементом
        // false -- курсор мыши нигде
        protected bool mouseEnter;

        // Элемент выделен
        protected bool selected;

        #endregion

        /// <summary>
        /// Hit test in unscaled coordinates.
        /// </summary>
        public abstract bool CheckMouse(int x, int y);

        /// <summary>
        /// Hit test that takes the zoom and scroll offsets into account; derived classes decide how
        /// to combine them.
        /// </summary>
        public abstract bool CheckMouse(int x, int y, double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue);

        #region Public members

        /// <summary>
        /// Empty by default and exposed through SystemDescription.
        /// </summary>
        protected string systemDescription = "";

        #endregion

        #region Constructor
        public SoftPLCBaseObjectGraph()
        {
            left = 50;
            top = 50;
            mouseEnter = false;
            selected = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Virtual so derived graphics can keep their position in their model instead of these
        /// fields.
        /// </summary>
        public virtual int Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public virtual int Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public virtual bool MouseEnter
        {
            get
            {
                return mouseEnter;
            }
            set
            {
                mouseEnter = value;
            }
        }

        /// <summary>
        /// Not virtual; derived classes read it, for example to tint or allow resizing.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        public string SystemDescription
        {
            get
            {
                return systemDescription;
            }
            set
            {
                systemDescription = value;
            }
        }

        #endregion
    }
}
