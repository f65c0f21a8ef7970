// Plain stand-in written for this project for DotNet.Highcharts, which no registry here serves. It
// draws no chart (the Highcharts script is not shipped): the chart's options are kept, and its
// title, axes and data are rendered as a plain HTML table.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using DotNet.Highcharts.Options;

namespace DotNet.Highcharts
{
    /// <summary>
    /// A chart, built from its options one Set call at a time; a view writes it as HTML: a block
    /// named after the chart with its title, subtitle and a table of its data.
    /// </summary>
    public class Highcharts : IHtmlString
    {
        private readonly string name;
        private Chart chart;
        private Title title;
        private Subtitle subtitle;
        private XAxis xAxis;
        private YAxis yAxis;
        private Navigation navigation;
        private Tooltip tooltip;
        private Legend legend;
        private PlotOptions plotOptions;
        private Series[] series = new Series[0];

        public Highcharts(string name)
        {
            this.name = name;
        }

        public Highcharts InitChart(Chart chart)
        {
            this.chart = chart;
            return this;
        }

        public Highcharts SetTitle(Title title)
        {
            this.title = title;
            return this;
        }

        public Highcharts SetSubtitle(Subtitle subtitle)
        {
            this.subtitle = subtitle;
            return this;
        }

        public Highcharts SetXAxis(XAxis xAxis)
        {
            this.xAxis = xAxis;
            return this;
        }

        public Highcharts SetYAxis(YAxis yAxis)
        {
            this.yAxis = yAxis;
            return this;
        }

        public Highcharts SetNavigation(Navigation navigation)
        {
            this.navigation = navigation;
            return this;
        }

        public Highcharts SetTooltip(Tooltip tooltip)
        {
            this.tooltip = tooltip;
            return this;
        }

        public Highcharts SetLegend(Legend legend)
        {
            this.legend = legend;
            return this;
        }

        public Highcharts SetPlotOptions(PlotOptions plotOptions)
        {
            this.plotOptions = plotOptions;
            return this;
        }

        public Highcharts SetSeries(Series series)
        {
            return SetSeries(new[] { series });
        }

        public Highcharts SetSeries(Series[] series)
        {
            this.series = series ?? new Series[0];
            return this;
        }

        /// <summary>
        /// The chart as HTML. A chart with x-axis categories becomes a table with a column for each
        /// category and a row for each series; one without (a pie) a row for each point.
        /// </summary>
        public string ToHtmlString()
        {
            var html = new StringBuilder();
            html.AppendFormat("<div id=\"{0}\" class=\"{1}\">", Encode(name), Encode(chart != null && chart.ClassName != null ? chart.ClassName : "chart"));
            if (title != null && !string.IsNullOrEmpty(title.Text))
            {
                html.AppendFormat("<h4>{0}</h4>", Encode(title.Text));
            }
            if (subtitle != null && !string.IsNullOrEmpty(subtitle.Text))
            {
                html.AppendFormat("<p>{0}</p>", Encode(subtitle.Text));
            }
            html.Append("<table>");
            if (xAxis != null && xAxis.Categories != null)
            {
                string yTitle = yAxis != null && yAxis.Title != null ? yAxis.Title.Text : null;
                string xTitle = xAxis.Title != null ? xAxis.Title.Text : null;
                html.AppendFormat("<caption>{0}</caption>", Encode(string.Join(", ", new[] { yTitle, xTitle }.Where(t => !string.IsNullOrEmpty(t)))));
                html.Append("<tr><th></th>");
                foreach (string category in xAxis.Categories)
                {
                    html.AppendFormat("<th>{0}</th>", Encode(category));
                }
                html.Append("</tr>");
                foreach (Series s in series)
                {
                    html.AppendFormat("<tr><th>{0}</th>", Encode(s.Name));
                    foreach (object item in Items(s))
                    {
                        html.AppendFormat("<td>{0}</td>", Encode(Value(item)));
                    }
                    html.Append("</tr>");
                }
            }
            else
            {
                foreach (Series s in series)
                {
                    foreach (object item in Items(s))
                    {
                        html.AppendFormat("<tr><th>{0}</th><td>{1}</td></tr>", Encode(PointName(item)), Encode(Value(item)));
                    }
                }
            }
            html.Append("</table></div>");
            return html.ToString();
        }

        public override string ToString()
        {
            return ToHtmlString();
        }

        private static object[] Items(Series s)
        {
            return s.Data != null && s.Data.Items != null ? s.Data.Items : new object[0];
        }

        /// <summary>
        /// The name of a point given as a Point or a [name, value] pair.
        /// </summary>
        private static string PointName(object item)
        {
            var point = item as Point;
            if (point != null)
            {
                return point.Name;
            }
            var pair = item as object[];
            return pair != null && pair.Length > 0 ? Convert.ToString(pair[0], CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// The value of a point given as a value, a Point or a [name, value] pair.
        /// </summary>
        private static string Value(object item)
        {
            var point = item as Point;
            if (point != null)
            {
                return point.Y.HasValue ? point.Y.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }
            var pair = item as object[];
            if (pair != null)
            {
                return pair.Length > 1 ? Convert.ToString(pair[1], CultureInfo.InvariantCulture) : string.Empty;
            }
            return Convert.ToString(item, CultureInfo.InvariantCulture);
        }

        private static string Encode(string text)
        {
            return HttpUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}
