// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The y axis: its title, lines and least value.
    /// </summary>
    public class YAxis
    {
        public YAxisTitle Title { get; set; }

        public YAxisPlotLines[] PlotLines { get; set; }

        public double? Min { get; set; }
    }
}
