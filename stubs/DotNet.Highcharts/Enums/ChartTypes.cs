// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Enums
{
    /// <summary>
    /// The kinds of chart a series is drawn as.
    /// </summary>
    public enum ChartTypes
    {
        Line,
        Pie
    }
}
