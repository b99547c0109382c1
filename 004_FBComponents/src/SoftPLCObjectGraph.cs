/*
 * Abstract base that pairs a model object with the bitmap it is drawn into. Draw, implemented by
 * derived classes, renders into bmpObject, and Width and Height report that bitmap's pixel size.
 * The XmlInclude list names the derived types that XmlSerializer may meet through this base.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using FBComponents.Properties;

namespace FBComponents
{
    // Общий базовый клааса для объектов
    // отрисовывающих и логический и графический объект
    [Serializable]
    [XmlInclude(typeof(BlockGraph))]
    [XmlInclude(typeof(InOutBlockGraph))]
    [XmlInclude(typeof(ConnectionGraph))]
    public abstract class SoftPLCObjectGraph : SoftPLCBaseObjectGraph
    {
        #region Protected members
        // Целевой объект, связанный с этим графическим
        protected SoftPLCObject objectPLC;

        // Отрисовываемые битмапы
        protected Bitmap bmpObject;

        #endregion
        #region Constructor
        public SoftPLCObjectGraph()
        {
            // No model or bitmap exists until a derived constructor or Draw supplies one.
            bmpObject = null;
            objectPLC = null;
        }
        #endregion
        #region Abstract methods
        // Отрисовка изображения по размерам
        public abstract void Draw(double scaleFactor, FBComponentsSettings settings);
        #endregion
        #region Public members

        #region Properties
        public SoftPLCObject ModelPlcObject
        {
            get
            {
                return objectPLC;
            }
            set
            {
                objectPLC = value;
            }
        }
        /// <summary>
        /// Excluded from XML serialization, so the bitmap has to be rebuilt by Draw after loading.
        /// </summary>
        [XmlIgnore]
        public Bitmap BmpObject
        {
            get
            {
                return bmpObject;
            }
            set
            {
                bmpObject = value;
            }
        }
        /// <summary>
        /// Pixel size of the last drawn bitmap, not the model size. This is only valid once a
        /// bitmap exists; with bmpObject null, the access throws.
        /// </summary>
        public int Width
        {
            get
            {
                return bmpObject.Width;
            }
        }
        public int Height
        {
            get
            {
                return bmpObject.Height;
            }
        }
        #endregion
        #endregion
    }
}
