/*
 * Holds a list of GraphData series created at construction and routes added points and clear
 * requests to them by index. Clearing raises GraphicDataChange, once for a single series or once
 * with index -1 for all of them; adding points raises no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphPlotter
{
    public class PlotterDataStorage
	{
        public delegate void DataStorageEventHandler(object sender, DataStorageEventArgs e);

        public event DataStorageEventHandler GraphicDataChange;
        protected void OnGraphicChange(int indexGraphic, GraphicAction actionGraphic)
        {
            if (GraphicDataChange != null)
                GraphicDataChange(this, new DataStorageEventArgs(indexGraphic, actionGraphic));
        }

        private List<GraphData> listGraphics = new List<GraphData>();
		/// <summary>
		/// The count is fixed after construction, since nothing here adds or removes series.
		/// </summary>
		public int CountGraphics { get { return listGraphics.Count; } }
        /// <summary>
        /// The default constructor creates MAX_COUNT_GRAPHICS series, indexed from 0 upward.
        /// </summary>
        public PlotterDataStorage()
        {
            for (int i = 0; i < GraphPlotterCommon.MAX_COUNT_GRAPHICS; i++)
            {
                GraphData data = new GraphData(i);
                listGraphics.Add(data);
            }
        }
        /// <summary>
        /// Counts above MAX_COUNT_GRAPHICS are capped, and a count of zero or below creates no
        /// series.
        /// </summary>
        public PlotterDataStorage(int countGraphics)
        {
            if (countGraphics > GraphPlotterCommon.MAX_COUNT_GRAPHICS)
                countGraphics = GraphPlotterCommon.MAX_COUNT_GRAPHICS;
            for (int i = 0; i < countGraphics; i++)
            {
                GraphData data = new GraphData(i);
                listGraphics.Add(data);
            }
        }

        /// <summary>
        /// The point is built from the series' current AllCountPoints and the value, so successive
        /// calls number the points 0, 1, 2 and so on.
        /// </summary>
        public void AddPoint(int idGraphic, float value)
			{
                GraphData graph = GetGraphic(idGraphic);
                AddPoint(graph, new PointData(graph.AllCountPoints, value));
			}

        public void AddPoint(int idGraphic, PointData pointData)
			{
                AddPoint(GetGraphic(idGraphic), pointData);
			}
        /// <summary>
        /// A null series is ignored, so the index overload does nothing for an out-of-range index.
        /// </summary>
        public void AddPoint(GraphData graphData, PointData pointData)
        {
            if (graphData != null)
            {
                graphData.AddPoint(pointData);
            }
        }
        
        /// <summary>
        /// Out-of-range indexes, negative ones included, return null.
        /// </summary>
        public GraphData GetGraphic(int indexGraphic)
        {
            if (indexGraphic >= 0 && indexGraphic < listGraphics.Count)
            {
                return listGraphics[indexGraphic];
            }
            return null;
        }

        public void ClearGraphic(int indexGraphic)
        {
            GraphData graph = GetGraphic(indexGraphic);
            if (graph != null)
            {
                graph.Clear();
                OnGraphicChange(indexGraphic, GraphicAction.Clear);
            }
        }

        public void ClearAllGraphics()
        {
            for (int i = 0; i < CountGraphics; i++)
            {
                GraphData graph = GetGraphic(i);
                if (graph != null)
                    graph.Clear();
            }
            // One event with index -1 stands for all series and is raised even when the list is
            // empty.
            OnGraphicChange(-1, GraphicAction.Clear);
        }
    }
}
