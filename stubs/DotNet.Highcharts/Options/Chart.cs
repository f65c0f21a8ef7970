// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using DotNet.Highcharts.Enums;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The chart as a whole: the default kind of its series, its CSS class and height.
    /// </summary>
    public class Chart
    {
        public ChartTypes? DefaultSeriesType { get; set; }

        public string ClassName { get; set; }

        public double? Height { get; set; }

        public bool? PlotShadow { get; set; }
    }
}
