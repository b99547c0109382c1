/*
 * Holds serializable plotter configuration: plot kind, which data indices feed the horizontal and
 * vertical axes, axis names and units, the visible-range mode and point count, the movement mode,
 * visual settings and one GraphSettings per possible graph. Setters that change what is drawn
 * raise one or more events so subscribers can rebuild or redraw. Setters such as the units,
 * AdditionalFactor, StaticAxis or MovingType raise none. Choosing TimeDiagram pins the axis
 * indices to 0 and 1 and makes later HorizontalAxisIndex writes have no effect.
 */
using System;
using System.Drawing;

namespace GraphPlotter
{
    public enum ScopeGraph
    {
        FullGraph,      
        FixCountPoints, 
        ManualChange    
    }

    public enum TypeMoving
    {
        ByValues, 
        ByGrid    
    }

    public enum DirectionAxis
    {
        Horizontal,
        Vertical,
        Z
    }

    [Serializable]
    public class PlotterSettings
    {
        private PlotterType plotterType;
        private int horizontalAxisIndex;
        private string horizontalAxisName = "";
        private string horizontalAxisDimension = "мм";
        /// <summary>
        /// The defaults 0 and 1 equal the pair TimeDiagram forces, and TimeDiagram is the default
        /// PlotterType value, so a new instance is already consistent.
        /// </summary>
        private int verticalAxisIndex = 1;
        private string verticalAxisName = "";
        private string verticalAxisDimension = "мм";
        private float additionalFactor = 1;
        private ScopeGraph scopeGraph = ScopeGraph.ManualChange;
        private int countVisiblePoints = 200;
        private bool staticAxis = true;
        private bool showCoordinatesNearMouse = false;


        /// <summary>
        /// Sized to GraphPlotterCommon.MAX_COUNT_GRAPHICS and fully filled by the constructor, so
        /// no entry is null after construction.
        /// </summary>
        private GraphSettings[] graphicsSettings;


        public event PlotterSettingsEventHandler ChangedPlotterType;
        public event PlotterSettingsEventHandler ChangedScopeGraph;
        public event PlotterSettingsEventHandler ChangedActiveGraphic;
        public event PlotterSettingsEventHandler ChangedSettingsGraphic;
        public event PlotterSettingsEventHandler NeedRefreshGraphic;



        private TypeMoving movingType;
        private int sizePositionPoint = 4;
        private bool showNameAxes = true;
        private VisualSettings visualSettings = new VisualSettings();
        /// <summary>
        /// Used only by the constructor to pick initial graph colours.
        /// </summary>
        private Random randonGen = new Random();


        public delegate void PlotterSettingsEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The null check avoids a NullReferenceException when no handler is subscribed; the other
        /// On* helpers follow the same pattern.
        /// </summary>
        protected void OnChangePlotterType()
        {
            if(ChangedPlotterType != null)
                ChangedPlotterType(this, new EventArgs());
        }

        protected void OnChangeScopeGraph()
        {
            if(ChangedScopeGraph != null)
                ChangedScopeGraph(this, new EventArgs());
        }

        // вызывается при смене номера графика для отображения
        public void OnChangeActiveGraphic()
        {
            if (ChangedActiveGraphic != null)
                ChangedActiveGraphic(this, new EventArgs());
        }

        // вызывается при изменении одного из графиков
        public void OnChangeSettingsGraphic()
        {
            if (ChangedSettingsGraphic != null)
                ChangedSettingsGraphic(this, new EventArgs());
        }

        // вызывается, когда нужно из-за внешних факторов перерисовать график
        public void OnNeedRefreshGraphic()
        {
            if (NeedRefreshGraphic != null)
                NeedRefreshGraphic(this, new EventArgs());
        }



        // Settings
        public PlotterType PlotterType
        {
            get { return plotterType; }
            set
            {
                plotterType = value;

                // The fields are written directly, so no active-graphic or scope event fires here;
                // only ChangedPlotterType is raised.
                if(plotterType == PlotterType.TimeDiagram)
                {
                    horizontalAxisIndex = 0;
                    verticalAxisIndex = 1;
                }

                OnChangePlotterType();
            }
        } 
        
        public int HorizontalAxisIndex 
        { 
            get { return horizontalAxisIndex; }
            set
            {
                // Under TimeDiagram the value is dropped, yet both events still fire, active
                // graphic first. Example: with Motion2D, setting 3 stores 3; with TimeDiagram the
                // index stays 0.
                if(plotterType != PlotterType.TimeDiagram)
                    horizontalAxisIndex = value;

                OnChangeActiveGraphic();
                OnChangeScopeGraph();
            }
        }

        /// <summary>
        /// Has no setter; the name changes only through SetAxesNames or ClearAxesNames, which raise
        /// NeedRefreshGraphic.
        /// </summary>
        public string HorizontalAxisName
        {
            get { return horizontalAxisName; }
        }

        public string HorizontalAxisDimension
        {
            get { return horizontalAxisDimension; }
            set
            {
                horizontalAxisDimension = value;
            }
        }


        public int VerticalAxisIndex
        { 
            get { return verticalAxisIndex; }
            set
            {
                // Stored regardless of plot type, then active-graphic and refresh events fire in
                // that order.
                verticalAxisIndex = value;
                OnChangeActiveGraphic();
                OnNeedRefreshGraphic();
            }
        }

        public string VerticalAxisName
        {
            get { return verticalAxisName; }
        }

        public string VerticalAxisDimension
        {
            get { return verticalAxisDimension; }
            set
            {
                verticalAxisDimension = value;
            }
        }


        public float AdditionalFactor
        {
            get { return additionalFactor; }
            set
            {
                additionalFactor = value;
            }
        }

        public ScopeGraph ScopeGraph
        {
            get { return scopeGraph; }
            set
            {
                scopeGraph = value;
                OnChangeScopeGraph();
            }
        }

        public int CountVisiblePoints
        {
            get { return countVisiblePoints; }
            set
            {
                // No range check: zero or negative counts are stored as given and read by
                // subscribers after ChangedScopeGraph.
                countVisiblePoints = value;
                OnChangeScopeGraph();
            }
        }

        public bool StaticAxis
        {
            get { return staticAxis; }
            set
            {
                staticAxis = value;
            }
        }


        public bool ShowCoordinatesNearMouse
        {
            get { return showCoordinatesNearMouse; }
            set
            {
                showCoordinatesNearMouse = value;
            }
        }

        public TypeMoving MovingType
        {
            get { return movingType; }
            set
            {
                movingType = value;
            }
        }

        public int SizePositionPoint
        {
            get { return sizePositionPoint; }
            set
            {
                sizePositionPoint = value;
            }
        }

        public bool ShowNameAxes
        {
            get { return showNameAxes; }
            set
            {
                showNameAxes = value;
                OnNeedRefreshGraphic();
            }
        }

        public VisualSettings VisualSettings
        {
            get { return visualSettings; }
            // Replacing the instance raises no event, and null is accepted.
            set { visualSettings = value; }
        }

        public PlotterSettings()
        {
            graphicsSettings = new GraphSettings[GraphPlotterCommon.MAX_COUNT_GRAPHICS];

            // рандомные цвета графиков
            for (int i = 0; i < GraphPlotterCommon.MAX_COUNT_GRAPHICS; i++)
            {
                // Alpha 200 makes each colour partly transparent; Random.Next(255) yields 0 to
                // 254, so no channel reaches 255.
                Color randomColor = Color.FromArgb(200, randonGen.Next(255), randonGen.Next(255), randonGen.Next(255));
                // Each entry receives this object as owner and false as its second argument.
                graphicsSettings[i] = new GraphSettings(this, false, randomColor);
            }
        }

        public GraphSettings GetGraphSettings(int indexGraph)
        {
            // No bounds check: an index outside 0 to MAX_COUNT_GRAPHICS - 1 throws
            // IndexOutOfRangeException.
            return graphicsSettings[indexGraph];
        }

        public void SetAxesNames(string horizontalAxisName, string verticalAxisName)
        {
            this.horizontalAxisName = horizontalAxisName;
            this.verticalAxisName = verticalAxisName;

            // Both names are set before a single refresh event, so subscribers never see only one
            // of them updated.
            OnNeedRefreshGraphic();
        }

        public void ClearAxesNames()
        {
            horizontalAxisName = "";
            verticalAxisName = "";

            // Resets both names to empty strings rather than null, so getters keep returning
            // non-null text.
            OnNeedRefreshGraphic();
        }
    }
}
