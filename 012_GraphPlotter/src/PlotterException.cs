using System;
using System.Runtime.Serialization;

namespace GraphPlotter {
	/// ----------------------------------------------------------------------------------------
	/// <summary>
	/// Using custom exceptions.
	/// </summary>
	/// ----------------------------------------------------------------------------------------
	public class PlotterException : SystemException {
		#region "SystemException methods"
		/// ------------------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the PlotterException.
		/// </summary>
		/// ------------------------------------------------------------------------------------
		public PlotterException() : base() {

		}

		/// ------------------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the PlotterException with message.
		/// </summary>
		/// ------------------------------------------------------------------------------------
		public PlotterException(string message) : base(message) {

		}
		/// <summary>
		/// Keeps the original exception as InnerException so its stack trace survives the wrap.
		/// </summary>
		public PlotterException(string message, Exception inner) : base(message, inner) {

		}
		/// <summary>
		/// Passes nothing to the base serialization constructor, so the deserialized message and
		/// inner exception are not restored.
		/// </summary>
		protected PlotterException(SerializationInfo info, StreamingContext context) {

		}
		#endregion
	}
}
