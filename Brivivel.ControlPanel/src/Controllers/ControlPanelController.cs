/*
 * Serves an admin control panel: a dashboard page, four chart child actions, admin login and
 * logout, and two navigation widgets. Home normalises two date ranges and passes them to its view
 * through ViewBag. The trend and build charts turn such a range into daily or monthly UTC sampling
 * points with matching axis labels, query the comment, wiki, attachment and knowledge services,
 * and build Highcharts line charts, while the two pie charts sample today's counts. All four
 * charts render through the _KnowledgeRiseTrendChart partial view and are output-cached for 1200
 * seconds. Login checks input and credentials, signs the user in, and issues a separate admin
 * token cookie only to administrators; Logout expires that cookie.
 */
namespace Brivivel.ControlPanel.Controllers
{
    using Core;
    using Core.Components.Attachments;
    using Core.Components.Comments;
    using Core.Components.KnowledgeManagement;
    using Core.Components.Permissions;
    using Core.Components.Users;
    using Core.Components.Wikies;
    using Core.Security;
    using Core.Security.Authentication;
    using Core.UI;
    using Core.ViewModels;
    using DotNet.Highcharts;
    using DotNet.Highcharts.Enums;
    using DotNet.Highcharts.Helpers;
    using DotNet.Highcharts.Options;
    using Brivivel.ControlPanel.Extensions;
    using Security.Captcha;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;
    using UI;
    using UI.Navigations;
    using UI.Widgets;

    /// <summary>
    /// Every action reads the service properties below directly with no null checks, so each one an
    /// action uses must be set before that action runs.
    /// </summary>
    public class ControlPanelController : Controller
    {
        #region Propertys

        public UserService userService { get; set; }

        public IAuthenticationService authenticationService { get; set; }

        public PermissionService permissionService { get; set; }

        public CommentService commentService { get; set; }

        public WikiService wikiService { get; set; }

        public AttachmentService attachmentService { get; set; }

        public KnowledgeService knowledgeService { get; set; }

        public NavigationManager navigationManager { get; set; }

        #endregion Propertys

        #region ControlPanel
        /// <summary>
        /// Normalises two independent date ranges, one for the rise chart and one for the build
        /// chart, and exposes them through ViewBag.
        /// </summary>
        [AdminAuthorize]
        public ActionResult Home(DateTime? riseBeginDate, DateTime? riseEndDate, DateTime? buildBeginDate, DateTime? buildEndDate)
        {
            #region 参数校正

            // The reset only happens when both ends arrive. A lone begin date is kept as given, so
            // a begin later than today can still end up after the defaulted end.
            if (riseBeginDate.HasValue && riseEndDate.HasValue)
            {
                if (riseBeginDate.Value >= riseEndDate.Value)
                {
                    // Clearing both ends makes the defaults below apply. For example, a begin ten
                    // days after its end is discarded and the range becomes the 30 days ending
                    // today.
                    riseBeginDate = riseEndDate = null;
                }
            }

            // The default end is local midnight of today, dropping the time of day.
            riseEndDate = riseEndDate ?? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            // A missing begin is taken as 30 days before the end, whether the end was supplied or
            // defaulted.
            riseBeginDate = riseBeginDate ?? riseEndDate.Value.AddDays(-30);

            ViewBag.RiseBeginDate = riseBeginDate;
            ViewBag.RiseEndDate = riseEndDate;
            #endregion
            #region 参数校正

            // Same correction as the rise range above, applied separately, so one range can be
            // reset while the other is kept.
            if (buildBeginDate.HasValue && buildEndDate.HasValue)
            {
                if (buildBeginDate.Value >= buildEndDate.Value)
                {
                    buildBeginDate = buildEndDate = null;
                }
            }
            buildEndDate = buildEndDate ?? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            buildBeginDate = buildBeginDate ?? buildEndDate.Value.AddDays(-30);
            ViewBag.BuildBeginDate = buildBeginDate;
            ViewBag.BuildEndDate = buildEndDate;

            #endregion

            return View();
        }

        /// <summary>
        /// 知识增长趋势
        /// </summary>
        /// <param name="beginDate">时间范围开始</param>
        /// <param name="endDate">时间范围终止</param>
        /// <returns>图表控件</returns>
        [AdminAuthorize]
        [OutputCache(Duration = 1200, VaryByParam = "beginDate;endDate")]
        [ChildActionOnly]
        public ActionResult _KnowledgeRiseTrendChart(DateTime beginDate, DateTime endDate)
        {
            // An empty or reversed range yields null, which MVC renders as an empty result, so the
            // chart area stays blank.
            if (beginDate >= endDate)
            {
                return null;
            }

            #region load Data

            // dayTimes holds the UTC sampling points sent to the services, and xAxisHints holds
            // the labels shown under them. Highcharts pairs series values with categories by
            // index, so both lists must line up.
            var dayTimes = new List<DateTime>();
            var xAxisHints = new List<string>();

            var statisticType = StatisticType.Day;

            // Spans of up to 31 whole days are sampled per day; anything longer is sampled per
            // month.
            if ((endDate - beginDate).Days <= 31) //天
            {
                // Each point is local midnight of a day converted to UTC. For example, begin on
                // day 1 and end on day 10 give ten points.
                for (var time = new DateTime(beginDate.Year, beginDate.Month, beginDate.Day).ToUniversalTime();
                    time <= new DateTime(endDate.Year, endDate.Month, endDate.Day).ToUniversalTime();
                    time += TimeSpan.FromDays(1))
                {
                    dayTimes.Add(time);
                }

                for (var time = beginDate; time <= endDate; time += TimeSpan.FromDays(1))
                {
                    // Labels are two-digit day-of-month values ("01" to "10" in the example
                    // above), built from the raw parameters rather than from the UTC points.
                    xAxisHints.Add(time.ToString("dd"));
                }
            }
            else //月
            {
                statisticType = StatisticType.Month;
                // This is a whole-month difference that ignores the day of the month. For example,
                // a begin 20 months before the end gives 20, which exceeds 12, so begin is moved
                // to exactly 12 months before end, leaving 13 monthly points.
                if ((endDate.Year - beginDate.Year) * 12 + endDate.Month - beginDate.Month > 12)
                {
                    // Moving beginDate here also changes the subtitle range shown on the chart.
                    beginDate = endDate.AddMonths(-12);
                }
                for (var time = new DateTime(beginDate.Year, beginDate.Month, 1).ToUniversalTime();
                    time <= new DateTime(endDate.Year, endDate.Month, 1).ToUniversalTime();
                    time = time.AddMonths(1))
                {
                    dayTimes.Add(time);
                }

                // Month labels are "MM" values and wrap around a year boundary, so a 13-month
                // chart shows the end month number twice.
                for (var time = new DateTime(beginDate.Year, beginDate.Month, 1); time <= endDate; time = time.AddMonths(1))
                {
                    xAxisHints.Add(time.ToString("MM"));
                }
            }

            // Each service gets the same sampling points and granularity. The results are cast to
            // object because Highcharts Data takes an object array.
            var commentCounts = commentService.GetCommentCount(dayTimes, statisticType).Cast<object>().ToArray();

            var wikiCounts = wikiService.GetWikiCount(dayTimes, statisticType).Cast<object>().ToArray();

            var attachmentCounts = attachmentService.GetAttachmentCount(dayTimes, statisticType).Cast<object>().ToArray();

            #endregion
            #region 生成图表

            // Line chart with one series per content kind. The category labels and the unit title
            // both follow statisticType.
            var chart = new Highcharts("knowledgeRiseChart")
                .InitChart(new Chart
                {
                    DefaultSeriesType = ChartTypes.Line,
                    ClassName = "chart",
                    Height = 300
                })
                .SetTitle(new Title
                {
                    Text = "",

                    X = -20

                })
                .SetXAxis(new XAxis
                {
                    Categories = xAxisHints.ToArray(),

                    Title = new XAxisTitle
                    {
                        Text = "统计单位：{0}".FormatWith(statisticType == StatisticType.Day ? "日" : "月")
                    }
                })
                .SetYAxis(new YAxis
                {
                    Title = new YAxisTitle
                    {
                        Text = "内容增长数"
                    },
                    PlotLines = new[]{
                        new YAxisPlotLines
                        {
                            // A grey line at zero marks the baseline, and Min = 0 keeps the axis
                            // from going negative.
                            Value = 0,
                            Width = 1,
                            Color = System.Drawing.ColorTranslator.FromHtml("#808080")
                        }
                    },
                    Min = 0
                })
                .SetNavigation(new Navigation
                {
                    ButtonOptions = new NavigationButtonOptions
                    {
                        Enabled = false
                    }
                })
                .SetTooltip(new Tooltip
                {
                    Formatter = @"function() {{
                                        return '<b>'+ this.series.name +'</b><br/>'+
                                    this.x +'{0}的内容增长数是： '+ this.y ;
                                }}".FormatWith(statisticType == StatisticType.Day ? "日" : "月")
                })
                .SetLegend(new Legend
                {
                    Layout = Layouts.Vertical,
                    Align = HorizontalAligns.Right,
                    VerticalAlign = VerticalAligns.Top,
                    X = -10,
                    Y = 100,
                    BorderWidth = 0
                })
                .SetSeries(
                new[] {
                    new Series{ Name="评论数", Data=new Data(commentCounts)},
                    new Series{ Name="文章数", Data=new Data(wikiCounts)},
                    new Series{ Name="文档数", Data=new Data(attachmentCounts)}
                })
                .SetSubtitle(new Subtitle
                {
                    Text = string.Format("{0}--{1}", beginDate.ToString("yyyy/MM/dd"), endDate.ToString("yyyy/MM/dd")),

                    X = -20

                });

            #endregion

            // Renders the default partial view for this action with the chart as its model.
            return PartialView(chart);
        }
        /// <summary>
        /// 知识结构图
        /// </summary>
        /// <returns></returns>
        [ChildActionOnly]
        [AdminAuthorize]
        [OutputCache(Duration = 1200)]
        public ActionResult _KnowledgeStructureChart()
        {
            #region load Data

            // Counts are taken at local midnight of today converted to UTC, the same convention
            // the trend charts use for a daily point.
            var day = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).ToUniversalTime();

            // Wiki and attachment totals come from knowledgeService, but the comment total comes
            // from commentService.
            var wikiCount = knowledgeService.GetWikiCount(day);
            var attachmentCount = knowledgeService.GetAttachmentCount(day);
            var commentCount = commentService.GetTotalCommontCount(day);
            #endregion
            #region 生成图表

            // Pie chart of the three totals. The tooltip and labels show each slice's share as a
            // percentage with one decimal, computed by Highcharts from the raw counts.
            var chart = new Highcharts("knowledgeStructureChart")
                .InitChart(new Chart { PlotShadow = false })
                .SetTitle(new Title
                {
                    Text = ""
                })
                .SetTooltip(new Tooltip
                {
                    Formatter = @"function() { return '<b>'+ this.point.name +'</b>: '+ this.percentage.toFixed(1) +' %'; }"
                })
                .SetPlotOptions(new PlotOptions
                {
                    Pie = new PlotOptionsPie
                    {
                        AllowPointSelect = true,
                        Cursor = Cursors.Pointer,
                        DataLabels = new PlotOptionsPieDataLabels
                        {
                            Color = System.Drawing.ColorTranslator.FromHtml("#000000"),
                            ConnectorColor = System.Drawing.ColorTranslator.FromHtml("#000000"),
                            Formatter = @"function() { return '<b>'+ this.point.name +'</b>: '+ this.percentage.toFixed(1) +' %'; }"
                        }
                    }
                })
                .SetSeries(
                    new Series
                    {
                        Type = ChartTypes.Pie,
                        Name = "Browser share",
                        Data =
                            new Data(new Object[]
                                                 {
                                                     new Object[]{"评论",commentCount},
                                                     new Point{Name="文章",Y=wikiCount,Sliced=true,Selected=true},
                                                     new Object[]{"文档",attachmentCount}
                                                 })
                    })
                .SetNavigation(new Navigation
                {
                    ButtonOptions = new NavigationButtonOptions
                    {
                        Enabled = false
                    }
                });



            #endregion

            // Renders through the trend chart's partial view, passing the pie chart as the model
            // instead of the default view for this action.
            return PartialView("_KnowledgeRiseTrendChart", chart);
        }

        /// <summary>
        /// 知识构建增长趋势
        /// </summary>
        /// <param name="beginDate">时间范围开始</param>
        /// <param name="endDate">时间范围终止</param>
        /// <returns>图表控件</returns>
        [OutputCache(Duration = 1200, VaryByParam = "beginDate;endDate")]
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult _KnowledgeBuildChart(DateTime beginDate, DateTime endDate)
        {
            // Same empty-range guard as the rise chart: the result is null and nothing is
            // rendered.
            if (beginDate >= endDate)
            {
                return null;
            }

            #region load Data

            var xAxisHints = new List<string>();
            // The three lists receive one value per sampling point in the same order, and each
            // becomes one series.
            var companyKnowledgeCounts = new List<int>();
            var personalKnowledgeCounts = new List<int>();
            var groupKnowledgeCounts = new List<int>();


            var statisticType = StatisticType.Day;

            // Uses the same 31-day threshold between daily and monthly sampling as the rise chart.
            // This action has no 12-month cap, so long ranges give one point per month across the
            // whole span.
            if ((endDate - beginDate).Days <= 31) //天
            {
                for (var time = new DateTime(beginDate.Year, beginDate.Month, beginDate.Day).ToUniversalTime();
                    time <= new DateTime(endDate.Year, endDate.Month, endDate.Day).ToUniversalTime();
                    time += TimeSpan.FromDays(1))
                {
                    // Each point costs three service calls. For example, a span of two years
                    // samples 25 months, which makes 75 calls on an uncached request.
                    var companyCount = knowledgeService.GetCompanyKnowledgeCount(time);
                    companyKnowledgeCounts.Add(companyCount);
                    var personalCount = knowledgeService.GetPersonalKnowledgeCount(time);
                    personalKnowledgeCounts.Add(personalCount);
                    // Team knowledge is whatever remains of the total after personal and company.
                    // For example, a total of 50 with company 20 and personal 12 gives 18.
                    var groupCount = knowledgeService.GetKnowledgeCount(time) - personalCount - companyCount;
                    groupKnowledgeCounts.Add(groupCount);
                }

                for (var time = beginDate; time <= endDate; time += TimeSpan.FromDays(1))
                {
                    xAxisHints.Add(time.ToString("dd"));
                }
            }
            else //月
            {
                statisticType = StatisticType.Month;
                // Monthly points here begin at beginDate's month, at its first day
                // in UTC, and run through endDate's month.
                for (var time = new DateTime(beginDate.Year, beginDate.Month, 1).ToUniversalTime();
                    time <= new DateTime(endDate.Year, endDate.Month, 1).ToUniversalTime();
                    time = time.AddMonths(1))
                {
                    // Same per-point derivation as the daily branch, with each sampling point at
                    // the start of a month in UTC.
                    var companyCount = knowledgeService.GetCompanyKnowledgeCount(time);
                    companyKnowledgeCounts.Add(companyCount);
                    var personalCount = knowledgeService.GetPersonalKnowledgeCount(time);
                    personalKnowledgeCounts.Add(personalCount);
                    var groupCount = knowledgeService.GetKnowledgeCount(time) - personalCount - companyCount;
                    groupKnowledgeCounts.Add(groupCount);
                }

                // Month labels step from the first day of beginDate's month.
                for (var time = new DateTime(beginDate.Year, beginDate.Month, 1); time <= endDate; time = time.AddMonths(1))
                {
                    xAxisHints.Add(time.ToString("MM"));
                }
            }

            #endregion
            #region 生成图表

            // Three line series in the order company, team, personal. The category labels and
            // tooltip unit follow statisticType, as in the rise chart.
            var chart = new Highcharts("knowledgeBuildChart")
                .InitChart(new Chart
                {
                    DefaultSeriesType = ChartTypes.Line,
                    ClassName = "chart",
                    Height = 300
                })//该chart代表着:整个图表的显示方式以及背景色或者是线条属性等
                .SetTitle(new Title
                {
                    Text = "",
                    X = -20

                })//设置主标题，Text属性设置标题标签
                .SetSubtitle(new Subtitle
                {
                    Text = string.Format("{0}--{1}", beginDate.ToString("yyyy/MM/dd"), endDate.ToString("yyyy/MM/dd")),

                    X = -20

                })
                .SetXAxis(new XAxis
                {
                    Categories = xAxisHints.ToArray(),
                    Title = new XAxisTitle//给X轴添加名称
                    {
                        Text = "统计单位：{0}".FormatWith(statisticType == StatisticType.Day ? "日" : "月")
                    }
                })
                .SetYAxis(new YAxis
                {
                    Title = new YAxisTitle//给Y轴添加名称
                    {
                        Text = "知识内容数"
                    },
                    PlotLines = new[]{
                        new YAxisPlotLines
                        {
                            // Zero baseline line, with the axis floor held at 0.
                            Value = 0,
                            Width = 1,
                            Color = System.Drawing.ColorTranslator.FromHtml("#808080")
                        }
                    },
                    Min = 0
                })
                .SetTooltip(new Tooltip //鼠标移动到->数据点时->显示的提示
                {
                    Formatter = @"function() {{
                                        return '<b>'+ this.series.name +'</b><br/>'+
                                    this.x +'{0}的知识内容数是： '+ this.y ;
                                }}".FormatWith(statisticType == StatisticType.Day ? "日" : "月")
                })
                .SetLegend(new Legend
                {
                    Layout = Layouts.Vertical,
                    Align = HorizontalAligns.Right,
                    VerticalAlign = VerticalAligns.Top,
                    X = -10,
                    Y = 100,
                    BorderWidth = 0
                })
                .SetSeries(//统计数据如何展示
                new[] {
                    new Series{ Name="公司", Data=new Data(companyKnowledgeCounts.Cast<object>().ToArray())},

                    new Series{ Name="团队（合计）", Data=new Data(groupKnowledgeCounts.Cast<object>().ToArray())},

                    new Series{ Name="个人（合计）", Data=new Data(personalKnowledgeCounts.Cast<object>().ToArray())}
                })
                .SetNavigation(new Navigation
                {
                    ButtonOptions = new NavigationButtonOptions
                    {
                        Enabled = false
                    }
                });

            #endregion

            // Rendered through the shared trend chart partial view.
            return PartialView("_KnowledgeRiseTrendChart", chart);
        }

        /// <summary>
        /// 知识分支图
        /// </summary>
        /// <returns></returns>
        [AdminAuthorize]
        [OutputCache(Duration = 1200)]
        [ChildActionOnly]
        public ActionResult _KnowledgeBranchChart()
        {
            #region load Data

            // Samples the knowledge split at today's UTC-converted local midnight.
            var day = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).ToUniversalTime();

            var companyKnowledgeCount = knowledgeService.GetCompanyKnowledgeCount(day);
            var personalKnowledgeCount = knowledgeService.GetPersonalKnowledgeCount(day);
            // The team share is derived by subtraction, as in the build chart, so it reflects any
            // content counted in the total that is neither company nor personal.
            var groupKnowledgeCount = knowledgeService.GetKnowledgeCount(day)
                - companyKnowledgeCount - personalKnowledgeCount;

            #endregion
            #region 生成图表

            // Pie of the company, team and personal split. The personal slice is pulled out and
            // preselected.
            var chart = new Highcharts("knowledgeBranchChart")
                .InitChart(new Chart { PlotShadow = false })
                .SetTitle(new Title
                {
                    Text = ""
                })
                .SetTooltip(new Tooltip
                {
                    Formatter = @"function() { return '<b>'+ this.point.name +'</b>: '+ this.percentage.toFixed(1) +' %'; }"
                })
                .SetPlotOptions(new PlotOptions
                {
                    Pie = new PlotOptionsPie
                    {
                        AllowPointSelect = true,
                        Cursor = Cursors.Pointer,
                        DataLabels = new PlotOptionsPieDataLabels
                        {
                            Color = System.Drawing.ColorTranslator.FromHtml("#000000"),
                            ConnectorColor = System.Drawing.ColorTranslator.FromHtml("#000000"),
                            Formatter = @"function() { return '<b>'+ this.point.name +'</b>: '+ this.percentage.toFixed(1) +' %'; }"
                        }
                    }
                })
                .SetSeries(
                    new Series
                    {
                        Type = ChartTypes.Pie,
                        Name = "Browser share",
                        Data =
                            new Data(new Object[]
                                                 {
                                                     new Object[]{"公司文库",companyKnowledgeCount},
                                                     new Object[]{"团队文库",groupKnowledgeCount},
                                                     new Point{Name="个人文库",Y=personalKnowledgeCount,Sliced=true,Selected=true},

                                                 })
                    })
                .SetNavigation(new Navigation
                {
                    ButtonOptions = new NavigationButtonOptions
                    {
                        Enabled = false
                    }
                });

            #endregion

            // Rendered through the shared trend chart partial view.
            return PartialView("_KnowledgeRiseTrendChart", chart);
        }

        #endregion

        #region Login

        #region Logins

        /// <summary>
        /// Shows the empty login form.
        /// </summary>
        [HttpGet]
        public ActionResult Login()
        {
            return View();
        }

        /// <summary>
        /// The captcha attribute runs before this action; its outcome is read below from ModelState
        /// under the "Captcha" key.
        /// </summary>
        [HttpPost]
        [CaptchaVerify(VerificationCode.VerifyScenarios.AdminLogin)]
        public ActionResult Login(LoginVM loginVM)
        {
            User user = null;

            // The empty-field checks run before the captcha check, so a missing field is reported
            // even when the captcha is also wrong.
            if (string.IsNullOrEmpty(loginVM.UserName) && string.IsNullOrEmpty(loginVM.Password))
            {
                ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Hint, "请输入用户名和密码");
                return View(loginVM);
            }
            if (string.IsNullOrEmpty(loginVM.UserName))
            {
                ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Hint, "请输入用户名");
                return View(loginVM);
            }

            if (string.IsNullOrEmpty(loginVM.Password))
            {
                ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Hint, "请输入密码");
                return View(loginVM);
            }

            // The action returns early only when a "Captcha" entry exists and actually holds
            // errors; other invalid model entries do not stop the login.
            if (!ModelState.IsValid && ModelState.Keys.Contains("Captcha"))
            {
                // The freshly created instance is replaced or cleared by TryGetValue, which is why
                // the null check follows.
                ModelState captchaState = new ModelState();
                ModelState.TryGetValue("Captcha", out captchaState);
                // A captcha failure returns the form with no system message of its own.
                if (captchaState != null && captchaState.Errors != null && captchaState.Errors.Count > 0)
                    return View(loginVM);
            }

            // Credentials are checked before any sign-in; only Success and PasswordError are
            // handled explicitly.
            UserLoginStatus status = userService.ValidateUser(loginVM.UserName, loginVM.Password);

            if (status == UserLoginStatus.Success)
            {
                user = userService.GetUser(loginVM.UserName);
                // The general sign-in happens before the administrator check, so it applies to
                // every user with valid credentials.
                authenticationService.SignIn(user, loginVM.RememberPassword);

                // Only administrators receive the admin token cookie. That cookie, named by
                // UserContext.COOKIE_ADMINUSER_TOKEN, is separate from the sign-in done above.
                if (permissionService.IsAdministrator(user.UserId))
                {
                    //在这里设置cookie信息
                    var cookie = new HttpCookie(UserContext.COOKIE_ADMINUSER_TOKEN);
                    // The cookie carries an encrypted token built from the user name. With no
                    // Expires set it is a session cookie.
                    cookie.Value = TokenEncryptor.EncryptTokenForAdminLogin(user.UserName);
                    if (!String.IsNullOrEmpty(FormsAuthentication.CookieDomain))
                    {
                        // Using the forms authentication cookie domain lets the admin cookie reach
                        // the same hosts as the sign-in cookie.
                        cookie.Domain = FormsAuthentication.CookieDomain;
                    }
                    // HttpOnly keeps page script from reading the token.
                    cookie.HttpOnly = true;
                    Response.Cookies.Add(cookie);

                    return Redirect(SiteUrls.Instance().ControlPanelHome());
                }

                ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Error, "没有进入后台的权限");

                // The password is cleared so the form does not re-show it.
                loginVM.Password = string.Empty;
                return View(loginVM);
            }

            #region Error

            // A wrong password shows a mismatch message and clears the password field.
            if (status == UserLoginStatus.PasswordError)
            {
                ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Error, "用户名密码不匹配");

                loginVM.Password = string.Empty;
                return View(loginVM);
            }
            #endregion

            // Any other status returns the form without the posted model or a message.
            return View();
        }
        #endregion

        #region LogOut

        /// <summary>
        /// Logout only expires the admin token cookie and then redirects to the admin login page.
        /// </summary>
        public ActionResult Logout()
        {
            // Response.Cookies.Get returns the response cookie of that name, creating an empty one
            // if none is set yet, so the expiry below is always sent.
            var cookie = Response.Cookies.Get(UserContext.COOKIE_ADMINUSER_TOKEN);
            // An expiry of now makes the browser discard the cookie.
            cookie.Expires = DateTime.Now;
            if (!String.IsNullOrEmpty(FormsAuthentication.CookieDomain))
            {
                // The domain must match the one used at login, or the browser keeps the original
                // cookie.
                cookie.Domain = FormsAuthentication.CookieDomain;
            }
            return Redirect(SiteUrls.Instance().AdminLogin());
        }
        #endregion

        #endregion

        #region Navigation

        [Widget("_Menu", "后台导航")]
        public PartialViewResult _Menu()
        {
            // Builds the admin menu, then marks the entries matching the current request as
            // selected before handing the list to the partial view.
            var menuItems = navigationManager.BuildMenu(MenuNames.Instance().AdminMenu(), null);

            menuItems = navigationManager.CheckSelected(menuItems, Request);

            return PartialView(menuItems);
        }

        [Widget("_Crumbs", "后台面包屑")]
        public PartialViewResult _Crumbs()
        {

            // Breadcrumbs are built from the menu named "ControlPanel", the admin menu that _Menu
            // shows.
            var menuItems = navigationManager.BuildMenu("ControlPanel", null);

            // The selection flags set here drive the breadcrumb choice below.
            menuItems = navigationManager.CheckSelected(menuItems, Request);

            // The trail holds at most two items, the selected top-level entry and its selected
            // child. Deeper levels are not followed.
            var crumbs = new List<MenuItem>();

            // When nothing is selected, the trail stays empty and an empty list is rendered.
            var topMenu = menuItems.FirstOrDefault(n => n.Selected);
            if (topMenu != null)
            {
                crumbs.Add(topMenu);

                if (topMenu.ChildMenuItems != null && topMenu.ChildMenuItems.Any())
                {
                    // Only the first selected child is taken, even if several are flagged.
                    var childMenuItem = topMenu.ChildMenuItems.FirstOrDefault(n => n.Selected);
                    if (childMenuItem != null)
                    {
                        crumbs.Add(childMenuItem);
                    }
                }

            }

            return PartialView(crumbs);
        }

        #endregion
    }
}
