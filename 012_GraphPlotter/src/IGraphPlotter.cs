/*
 * Defines the contract a plotter control exposes: its kind, a list of pending commands, a
 * lifecycle state, point input, scaling, panning and a notification event. An implementation
 * carries a Plotter, a GraphicsDevice, a PlotterDataStorage and read-only PlotterSettings, and can
 * be initialised with or without a supplied data storage. Settings can also be edited through
 * ShowSettingsForm.
 */
using System.Collections.Generic;

namespace GraphPlotter
{
    public enum PlotterType
    {
        TimeDiagram,
        Motion2D,
        Motion3D
    }

    

    public enum PlotterCommands
    {
        Initialize,
        Refresh,
        Resize,
        AutoScale
    }

    public enum PlotterState
    {
        None,
        NotInitialized,
        Initialization,
        Ready,
        Run,
        Error
    }

    public interface IGraphPlotter
    {
        Plotter MainPlotter { get; set; }
        GraphicsDevice GraphDevice { get; set; }
        PlotterDataStorage DataManager { get; set; }
        List<PlotterCommands> PlotterCommandsList { get; }
        PlotterSettings SettingsPlotter { get; }
        PlotterState StatePlotter { get; }


        void InitPlotter();
        void InitPlotter(PlotterDataStorage dataStorage);
        void StartDraw();
        void StopDraw();
        void InitPlotterSurface();
        void ResizePlotter();

        void RefreshAll();

        /// <summary>
        /// The three AddPoint overloads address a graphic differently: by numeric id with a full
        /// PointData or only a y value, or by name with explicit x, y and z.
        /// </summary>
        void AddPoint(int idGraphic, PointData point);

        void AddPoint(int idGraphic, float yValue);

        void AddPoint(string nameGraphic, float x, float y, float z);

        void SetScale(DirectionAxis axis, float scale);

        void Increase();

        void Decrease();

        void MovingInValues(int deltaX, int deltaY);
        void MovingInPixels(int deltaX, int deltaY);
        void MoveOneStep(MoveDirection direction);

        /// <summary>
        /// The delegate type is nested in GraphPlotterControl, so implementers depend on that
        /// class.
        /// </summary>
        event GraphPlotterControl.PlotterEventHandler WasProduced;
        void ShowSettingsForm();
    }
}
