using System;

namespace GraphPlotter {
	/// <summary>
	/// Arguments of events given of application`s layer. 
	/// </summary>
	public class DataStorageEventArgs : EventArgs {
		/// <summary>
		/// Stays -1 only if never assigned; the constructor always overwrites it.
		/// </summary>
		private int indexGraphic = -1;
		private GraphicAction actionGraphic;

        #region "Getter/Setter"
        /// <summary>
        /// Gets or sets index of the graphic.
        /// </summary>
        public int IndexGraphic {
			get { return indexGraphic; }
			set { indexGraphic = value; }
		}

        /// <summary>
        /// Gets or sets action for the graphic.
        /// </summary>
        public GraphicAction ActionGraphic {
			get { return actionGraphic; }
			set { actionGraphic = value; }
		}
		#endregion
		
		#region "Constructors"
		/// <summary>
		/// Carries which graphic changed and what happened to it.
		/// </summary>
		public DataStorageEventArgs(int indexGraphic, GraphicAction actionGraphic) {
			this.indexGraphic = indexGraphic;
			this.actionGraphic = actionGraphic;
		}
		#endregion
	}
}
