// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using DotNet.Highcharts.Enums;

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// Where and how the legend is laid out.
    /// </summary>
    public class Legend
    {
        public Layouts? Layout { get; set; }

        public HorizontalAligns? Align { get; set; }

        public VerticalAligns? VerticalAlign { get; set; }

        public double? X { get; set; }

        public double? Y { get; set; }

        public double? BorderWidth { get; set; }
    }
}
