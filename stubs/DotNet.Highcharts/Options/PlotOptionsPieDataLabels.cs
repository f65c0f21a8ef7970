// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using System.Drawing;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The labels of a pie's slices.
    /// </summary>
    public class PlotOptionsPieDataLabels
    {
        public Color? Color { get; set; }

        public Color? ConnectorColor { get; set; }

        public string Formatter { get; set; }
    }
}
