namespace PcNc.CodeEditor.Properties
{
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Ресурсы редактора (Resources.resx): значки пунктов контекстного меню.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The manager is created on first use. The resource base name must match the embedded
        /// .resources name, or every GetObject call below returns null.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PcNc.CodeEditor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        private static Bitmap GetBitmap(string name)
        {
            // Each access builds a new Bitmap from the stored bytes, so callers get a separate
            // image every time. If the name is missing, GetObject gives null and MemoryStream
            // throws ArgumentNullException.
            return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject(name)));
        }

        internal static Bitmap EditCopy { get { return GetBitmap("EditCopy"); } }
        internal static Bitmap EditPaste { get { return GetBitmap("EditPaste"); } }
        internal static Bitmap EditCut { get { return GetBitmap("EditCut"); } }
        internal static Bitmap EditUndo { get { return GetBitmap("EditUndo"); } }
        internal static Bitmap EditRedo { get { return GetBitmap("EditRedo"); } }
    }
}
