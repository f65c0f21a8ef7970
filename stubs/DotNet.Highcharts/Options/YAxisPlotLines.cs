// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using System.Drawing;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// A line drawn across the plot at a value of the y axis.
    /// </summary>
    public class YAxisPlotLines
    {
        public double? Value { get; set; }

        public double? Width { get; set; }

        public Color? Color { get; set; }
    }
}
