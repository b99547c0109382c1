/*
 * Holds the display settings for one graph: whether it is shown, the pen that draws it, its
 * graphic type and its contour mode. Color and line width are not stored separately but read and
 * written through the pen, so they change together with whatever pen is current. Each setter first
 * stores the value and then, when an owning PlotterSettings was given, notifies it. Active reports
 * through OnChangeActiveGraphic and every other setting through OnChangeSettingsGraphic, so the
 * owner can tell showing or hiding a graph apart from a change in its look. With a null owner the
 * values are kept but nobody is told.
 */
using System;
using System.Drawing;

namespace GraphPlotter
{
    // настройки графика
    public class GraphSettings
    {
        // включен ли график
        private bool active;

        // общие настройки плоттера
        private PlotterSettings baseSettings;

        /// <summary>
        /// включен ли график
        /// </summary>
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
                // The notification runs after the field is written, so the owner already reads the
                // new state when it reacts.
                if (this.baseSettings != null)
                    baseSettings.OnChangeActiveGraphic();
            }
        }

        // ручка для отрисовки графика
        private Pen penGraphic;

        /// <summary>
        /// ручка для отрисовки графика
        /// </summary>
        public Pen PenGraphic
        {
            get
            {
                return penGraphic;
            }
            set
            {
                // Replacing the pen also changes what ColorGraphic and WidthGraphic read and write
                // from then on.
                penGraphic = value;
                if (baseSettings != null)
                    baseSettings.OnChangeSettingsGraphic();
            }
        }

        /// <summary>
        /// цвет графика
        /// </summary>
        public Color ColorGraphic
        {
            get
            {
                return penGraphic.Color;
            }
            set
            {
                try
                {
                    // If setting the color throws, the notification below is skipped and the
                    // exception is only logged.
                    penGraphic.Color = value;
                    if (baseSettings != null)
                        baseSettings.OnChangeSettingsGraphic();
                }
                catch (Exception e)
                {
                    EvvaVo.Logger.LogException(e); 
                }
            }
        }

        /// <summary>
        /// ширина линии графика
        /// </summary>
        public float WidthGraphic
        {
            get
            {
                try
                {
                    return penGraphic.Width;
                }
                catch (Exception e)
                {
                    EvvaVo.Logger.LogException(e);
                    // Falls back to 1, the width the constructor gives the pen.
                    return 1;
                }
            }
            set
            {
                try
                {
                    penGraphic.Width = value;
                    if(baseSettings != null)
                        baseSettings.OnChangeSettingsGraphic();
                }
                catch (Exception e)
                {
                    EvvaVo.Logger.LogException(e); 
                }
            }
        }

         // тип графика
        private GraphicType graphicType;

        /// <summary>
        /// тип графика
        /// </summary>
        public GraphicType GraphicType
        {
            get
            {
                return graphicType;
            }
            set
            {
                graphicType = value;
                if (baseSettings != null)
                    baseSettings.OnChangeSettingsGraphic();
            }
        }

         // способ отображения
         private Contoured contoured = Contoured.Contour;

        /// <summary>
        /// способ отображения
        /// </summary>
        public Contoured Contoured
        {
            get
            {
                return contoured;
            }
            set
            {
                contoured = value;
                if (baseSettings != null)
                    baseSettings.OnChangeSettingsGraphic();
            }
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public GraphSettings(PlotterSettings baseSettings, bool active, Color color)
        {
            // The constructor writes the fields directly rather than through the properties, so no
            // change notification fires while the object is being built.
            penGraphic = new Pen(color, 1);
            this.active = active;
            this.contoured = Contoured.Contour;
            this.graphicType = GraphicType.Line;
            this.baseSettings = baseSettings;
        }
    }
}
