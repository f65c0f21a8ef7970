// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.

namespace DotNet.Highcharts.Helpers
{
    /// <summary>
    /// The data of a series: values, [name, value] pairs or Points.
    /// </summary>
    public class Data
    {
        public Data(object[] data)
        {
            Items = data;
        }

        internal object[] Items { get; private set; }
    }
}
