/*
 * Holds shared plotter limits and helpers that convert between data values and screen pixels along
 * one axis, plus small WinForms helpers for error boxes, radio-button groups and numeric rounding.
 * GetCoordinateFromValue goes from value to drawing plane (axis offset, plane minimum), then to
 * pixels through PlotterScale, then to screen (draw-rectangle margins, vertical flip).
 * GetValueFromCoordinate walks that chain backward. Both index PlotterDrawingPlane offset arrays
 * with the axis indices from PlotterSettings, so those indices must be valid for the arrays.
 */
using System;
using System.Windows.Forms;

using Timer = System.Timers.Timer;

namespace GraphPlotter {
	public static class GraphPlotterCommon {
		#region "Extern variables"
		/// <summary>
		/// Static fields rather than const, so they can be changed at run time and every reader
		/// sees the same value.
		/// </summary>
		public static float GUP_IN_PERCENT = 3;
		public static int MAX_COUNT_GRAPHICS = 40;
		public static int MAX_COUNT_AXES = 16;
		public static int MAX_COUNT_POINTS_IN_GRAPH = 80000;
		public static float MIN_SCALE = 5;
		public static float MAX_SCALE = 20000;
		public static float DELTA_SCALE = 10;
		public static int PERIOD_THREAD_INIT = 100;
		public static int PERIOD_THREAD_REFRESH = 40;

		public static string CRLF = "\r\n";
		#endregion

		#region "Common methods"
		public static void ShowErrorMessage(string caption, string text) {
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static int GetCoordinateFromValue(float value, DirectionAxis directionAxis, bool scale, bool offset, PlotterSettings plotterSettings, PlotterDrawingPlane drawingPlane, PlotterScale plotterScale) {
			float coordinate = value;
			float offsetVertical = drawingPlane.AxisOffsetVisualizationFraction[plotterSettings.VerticalAxisIndex];
			float offsetHorizontal = drawingPlane.AxisOffsetVisualizationFraction[plotterSettings.HorizontalAxisIndex];

			//from desired value to drawing plane values
			if (directionAxis == DirectionAxis.Horizontal) {
				coordinate = coordinate - offsetHorizontal;
			} else if (directionAxis == DirectionAxis.Vertical) {
				coordinate = coordinate - offsetVertical;
			}

			if (offset) {
				if (directionAxis == DirectionAxis.Horizontal) {
					coordinate = coordinate - drawingPlane.MinValueX;
				} else if (directionAxis == DirectionAxis.Vertical) {
					coordinate = coordinate - drawingPlane.MinValueY;
				}
			}

			//Scale operations
			if (scale) {
				// Up to here the value is in data units; after scaling it is in pixels relative to
				// the draw rectangle.
				coordinate = plotterScale.GetValueInScale(coordinate, directionAxis);
			}

			//from drawing plane values to screen values
			int xDeltaScreenCooridnate = getDeltaXScreenCooridnate(drawingPlane, plotterSettings.PlotterType);
			int yDeltaScreenCooridnate = getDeltaYScreenCooridnate(drawingPlane, plotterSettings.PlotterType);

			// Screen Y grows downward, so the vertical result works out to TopOffset + Height -
			// pixels; with Height 400, TopOffset 20 and 100 scaled pixels it gives 420 - 100 =
			// 320.
			if (directionAxis == DirectionAxis.Horizontal) {
				coordinate += xDeltaScreenCooridnate;
			} else if (directionAxis == DirectionAxis.Vertical) {
				coordinate += yDeltaScreenCooridnate;
				coordinate = -coordinate;
			}

			drawingPlane = null;
			return (int)coordinate;
		}

		/// <summary>
		/// Undoes the screen shift, the vertical flip, the scale and the plane minimum in reverse
		/// order; it does not add back the visualization offset that GetCoordinateFromValue
		/// subtracts.
		/// </summary>
		public static float GetValueFromCoordinate(int coordinate, DirectionAxis axis, bool scale, bool offset, PlotterSettings plotterSettings, PlotterDrawingPlane drawingPlane, PlotterScale plotterScale) {
			float value = coordinate;

			int deltaXScreenCooridnate = getDeltaXScreenCooridnate(drawingPlane, plotterSettings.PlotterType);
			int deltaYScreenCooridnate = getDeltaYScreenCooridnate(drawingPlane, plotterSettings.PlotterType);

			if (axis == DirectionAxis.Horizontal) {
				value -= deltaXScreenCooridnate;
			} else if (axis == DirectionAxis.Vertical) {
				// Reverses the flip: screen y 320 with Height 400 and TopOffset 20 gives -320 +
				// 420 = 100 pixels above the rectangle bottom.
				value = -value;
				value -= deltaYScreenCooridnate;
			}

			if (scale) {
				value = plotterScale.GetRealValueFromPixels(value, axis);
			}
				
			if (offset) {
				if (axis == DirectionAxis.Horizontal) {
					value += drawingPlane.MinValueX;
				} else if (axis == DirectionAxis.Vertical) {
					value += drawingPlane.MinValueY;
				}
			}

			drawingPlane = null;
			return value;
		}

		/// <summary>
		/// When considerAdditionalOffsets is true and offset is set, the integer visualization
		/// offset of the chosen axis is also subtracted from the converted value.
		/// </summary>
		public static float GetValueFromCoordinate(int coordinate, DirectionAxis axis, bool scale, bool offset, PlotterSettings plotterSettings, PlotterDrawingPlane drawingPlane, PlotterScale plotterScale ,bool considerAdditionalOffsets) {
			float value;

			if (!considerAdditionalOffsets) {
				value = GetValueFromCoordinate(coordinate, axis, scale, offset, plotterSettings, drawingPlane, plotterScale);
			} else {
				value = GetValueFromCoordinate(coordinate, axis, scale, offset, plotterSettings, drawingPlane, plotterScale);

				if (offset) {
					if (axis == DirectionAxis.Horizontal) {
						float offsetHorizontal = drawingPlane.AxisOffsetVisualizationInt[plotterSettings.HorizontalAxisIndex];
						value -= offsetHorizontal;
					} else if (axis == DirectionAxis.Vertical) {
						float offsetVertical = drawingPlane.AxisOffsetVisualizationInt[plotterSettings.VerticalAxisIndex];
						value -= offsetVertical;
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Every plotter type uses the left margin of the draw rectangle as the horizontal screen
		/// shift.
		/// </summary>
		private static int getDeltaXScreenCooridnate(PlotterDrawingPlane drawingPlane, PlotterType plotterType) {			
			switch (plotterType) {
				case PlotterType.Motion2D:
					return drawingPlane.LeftOffsetDrawRect;
				default:
					return drawingPlane.LeftOffsetDrawRect;
			}
		}

		/// <summary>
		/// Negative sum of rectangle height and top margin, so that adding it and then negating
		/// maps pixel 0 to the rectangle's bottom edge.
		/// </summary>
		private static int getDeltaYScreenCooridnate(PlotterDrawingPlane drawingPlane, PlotterType plotterType) {			
			switch (plotterType) {
				case PlotterType.Motion2D:
					return -drawingPlane.DrawRect.Height - drawingPlane.TopOffsetDrawRect;
				default:
					return - drawingPlane.DrawRect.Height - drawingPlane.TopOffsetDrawRect;
			}
		}

		/// <summary>
		/// Scans only the group's direct child controls and returns the Tag text of the first
		/// checked radio button, or an empty string if none is checked.
		/// </summary>
		public static string GetRadioButtonCheckedTag(GroupBox group) {
			foreach (Control c in group.Controls) {
				RadioButton r = c as RadioButton;
				if (r != null) {
					if (r.Checked) {
						return c.Tag.ToString();
					}
				}
			}

			return "";
		}

		/// <summary>
		/// Checks the first radio button whose Tag equals the given string and stops there; nothing
		/// changes if no Tag matches.
		/// </summary>
		public static void SetRadioButtonTagChanged(GroupBox group, string tag) {
			foreach (Control c in group.Controls) {
				RadioButton r = c as RadioButton;
				if (r != null) {
					if (r.Tag.Equals(tag)) {
						r.Checked = true;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns newStep as a float; only when not autoscaling and the step is unchanged is it
		/// moved by delta, in the direction chosen by increase.
		/// </summary>
		public static float RoundNewStep(float oldStep, double newStep, bool increase, bool autoScale) {
			float delta = 0;
			if (!autoScale) {
				if (oldStep == (float)newStep) {
					newStep += increase ? -delta : delta;
				}
			}

			return (float)newStep;
		}

		/// <summary>
		/// Keeps the sign of the input: -2.75 truncates to -2 and returns -0.75.
		/// </summary>
		public static float GetFraction(float value) {
			double integral = Math.Truncate(value);

			/* To get the fractional portion of a real 
			 * number, subtract the integral portion from value.*/
			return (float)(value - integral);
		}
		#endregion
	}
}
