/*
 * Checks the graph plotter's mapping from values to pixels and back, the visible value range that
 * follows the scale, and that edits in the settings panel reach the axis picked in its combo box.
 * Each test builds its own settings, scale and drawing plane, so no state passes between tests.
 */
using System.Windows.Forms;
using GraphPlotter;
using Xunit;

namespace Tests
{
    public class GraphPlotterTests
    {
        [Fact]
        public void ValuesMapToPixelsThroughScaleAndOffsetAndBack()
        {
            var settings = new PlotterSettings();
            var scale = new PlotterScale();
            var plane = new PlotterDrawingPlane(settings, scale);
            // The sums below use the plot-area height 440 and the 40 and 10 pixel margins that
            // this call sets, so it has to succeed before any mapping.
            Assert.True(plane.CalculateCenter(640, 480));   // a 590x440 plot area behind 40/10/10/30 margins
            // A horizontal scale of 200 is the factor 2 in the X sum below. The vertical scale
            // keeps its default, which the Y sum treats as one pixel per unit.
            scale.SetScaleAxis(DirectionAxis.Horizontal, 200f);
            // The minimum values are subtracted before scaling: 10 on X, and -5 on Y, which gives
            // the + 5 in the Y sum.
            plane.MinValueX = 10f;
            plane.MinValueY = -5f;

            // (25 - 10) * 2 + 40
            Assert.Equal(70, GraphPlotterCommon.GetCoordinateFromValue(25f, DirectionAxis.Horizontal, true, true, settings, plane, scale));
            // Screen Y grows downward: -((0 + 5) - 440 - 10)
            Assert.Equal(445, GraphPlotterCommon.GetCoordinateFromValue(0f, DirectionAxis.Vertical, true, true, settings, plane, scale));
            // The reverse mapping gives back the exact start values at these pixels: 70 maps to 25
            // and 445 maps to 0.
            Assert.Equal(25f, GraphPlotterCommon.GetValueFromCoordinate(70, DirectionAxis.Horizontal, true, true, settings, plane, scale));
            Assert.Equal(0f, GraphPlotterCommon.GetValueFromCoordinate(445, DirectionAxis.Vertical, true, true, settings, plane, scale));
        }

        [Fact]
        public void VisibleRangeFollowsScale()
        {
            var settings = new PlotterSettings();
            var scale = new PlotterScale();
            var plane = new PlotterDrawingPlane(settings, scale);
            // A 50-pixel width leaves 50 - 40 - 10 = 0 pixels once the horizontal margins are
            // taken, so the call reports failure.
            Assert.False(plane.CalculateCenter(50, 480));
            Assert.True(plane.CalculateCenter(640, 480));
            // At scale 50 each pixel spans 2 value units, so once UpdateMinMaxScreenValuesOfAxis
            // recomputes the range, the 590-pixel width covers 0 to 1180.
            scale.SetScaleAxis(DirectionAxis.Horizontal, 50f);
            plane.UpdateMinMaxScreenValuesOfAxis();
            Assert.Equal(0f, plane.MinValueX);
            Assert.Equal(1180f, plane.MaxValueX);   // 590 pixels at half scale
            // A point inside the range counts as contained, but the maximum 1180 itself does not.
            Assert.True(plane.RectValuesContainPoint(600f, 100f));
            Assert.False(plane.RectValuesContainPoint(1180f, 100f));
        }

        [Fact]
        public void AxisEditsInTheSettingsPanelReachTheSelectedAxis()
        {
            // Setting GraphPlotter binds the panel to this plotter. The controls are then found by
            // name anywhere in the panel's control tree.
            using (var plotter = new GraphPlotterControl())
            using (var panel = new GraphPlotterSettingsControl { GraphPlotter = plotter })
            {
                var axes = (ComboBox)panel.Controls.Find("comboBoxAxis", true)[0];
                var name = (TextBox)panel.Controls.Find("textBoxNameAxis", true)[0];
                var show = (CheckBox)panel.Controls.Find("checkBoxShowAxis", true)[0];
                // The combo box index is the DirectionAxis value. Picking Vertical first makes the
                // edits that follow go to that axis.
                axes.SelectedIndex = (int)DirectionAxis.Vertical;
                name.Text = "Y";
                panel.Controls.Find("textBoxDimension", true)[0].Text = "mm";
                show.Checked = false;
                PlotterAxis vertical = plotter.MainPlotter.AxisList[DirectionAxis.Vertical];
                Assert.Equal("Y", vertical.NameAxis);
                Assert.Equal("mm", vertical.Dimension);
                Assert.False(vertical.ShowAxis);

                // Switching the axis shows the other one and leaves both as they were.
                axes.SelectedIndex = (int)DirectionAxis.Horizontal;
                // The horizontal axis still shows its default name "?" and is still shown, so the
                // panel reloads its controls from the newly picked axis and does not carry the
                // typed values over.
                Assert.Equal("?", name.Text);
                Assert.True(show.Checked);
                Assert.Equal("?", plotter.MainPlotter.AxisList[DirectionAxis.Horizontal].NameAxis);
                Assert.Equal("Y", vertical.NameAxis);
                Assert.False(vertical.ShowAxis);
            }
        }
    }
}
