// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Options
{
    /// <summary>
    /// The x axis: the names of its categories and its title.
    /// </summary>
    public class XAxis
    {
        public string[] Categories { get; set; }

        public XAxisTitle Title { get; set; }
    }
}
