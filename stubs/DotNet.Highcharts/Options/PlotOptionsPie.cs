// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using DotNet.Highcharts.Enums;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The options of pie series.
    /// </summary>
    public class PlotOptionsPie
    {
        public bool? AllowPointSelect { get; set; }

        public Cursors? Cursor { get; set; }

        public PlotOptionsPieDataLabels DataLabels { get; set; }
    }
}
