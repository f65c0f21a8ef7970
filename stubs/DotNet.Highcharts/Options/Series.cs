// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using DotNet.Highcharts.Enums;
using DotNet.Highcharts.Helpers;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// A series of the chart: its name, the kind it is drawn as and its data.
    /// </summary>
    public class Series
    {
        public string Name { get; set; }

        public ChartTypes? Type { get; set; }

        public Data Data { get; set; }
    }
}
