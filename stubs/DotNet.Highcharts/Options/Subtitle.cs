// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The chart's subtitle.
    /// </summary>
    public class Subtitle
    {
        public string Text { get; set; }

        public double? X { get; set; }
    }
}
