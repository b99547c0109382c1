namespace EvvaVo
{
    // Все  элементы в GUI должны быть типа INcControl чтобы обеспечить процесс обмена данными между GUI и NCC в потоках GUI или NCC
    public interface INcControl
    {
        /// <summary>
        /// The mutex guards data exchange between the GUI and NCC threads.
        /// </summary>
        void LoadControl(IMainNcControl iMainNcControl, System.Threading.Mutex gui_mutex);

        void UnloadControl();

        AbstractServer Server { get; set; }

        /// <summary>
        /// GuiUpdate and NcDataUpdate run on different threads, so DataChanged tells one side that
        /// the other has changed the data.
        /// </summary>
        void GuiUpdate();
        void NcDataUpdate();

        bool DataChanged { get; }

        /// <summary>
        /// IsControlVisible is the requested visibility; Visible is the read-only state.
        /// </summary>
        bool IsControlVisible { get; set; }
        bool Visible { get; }
    }
}
