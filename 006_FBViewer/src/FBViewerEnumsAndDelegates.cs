/*
 * Shared enums and handler delegates for the viewer: the current manipulation, the document kind,
 * the grid nudge direction, the z-order step and the variable origin.
 */
using FBComponents;

namespace FBViewer
{
    /// <summary>
    /// Kinds of interactive manipulation, from moving and connecting blocks to creating, moving and
    /// resizing regions.
    /// </summary>
    public enum ManipulationType { None, Move, Connect, SelectManyBlocks, ResizeConnection, AddingNewPlcObject, ChangingConnectionContact, CreateRegion, MoveRegion, ResizeRegion }
    
    /// <summary>
    /// Выбор типа документа
    /// </summary>
    public enum TypeFBDocument { UnknownProject, FBV_Project, FBL_Library_Edit, FBL_Library_View }

    public enum MoveSelectedBlocksOnGridDirection { Down, Up, Left, Right}

    /// <summary>
    /// Each handler delegate uses the standard sender-plus-arguments shape with one of the argument
    /// types above.
    /// </summary>
    public delegate void OnChangeValueEventHandler(object sender, OnChangeValueEventArgs e);

    public delegate void OnRenameBlockEventHandler(object sender, OnRenameBlockEventArgs e);

    public delegate void PlcObjectClickEventHandler(object sender, PlcObjectClickEventArgs e);

    public enum ZOrderDirection { StepToForward, StepToBack, ToForward, ToBack}

    /// <summary>
    /// Происхождение переменной
    /// </summary>
    public enum VarKind { Hardware, User, CNC_Var }
}
