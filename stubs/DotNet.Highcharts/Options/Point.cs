// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// A named point of a series (a slice of a pie), which may be drawn pulled out or selected.
    /// </summary>
    public class Point
    {
        public string Name { get; set; }

        public double? Y { get; set; }

        public bool? Sliced { get; set; }

        public bool? Selected { get; set; }
    }
}
