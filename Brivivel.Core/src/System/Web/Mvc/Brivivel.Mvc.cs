/*
 * Extends MVC's HtmlHelper with helpers for advertising slots, AJAX forms, area pickers, attitude
 * (support) widgets, captchas, enum drop-downs, follow buttons and rich-text editors. Most helpers
 * share one pattern: resolve a service from Brivivel.Environment.DIContainer, load data, put it
 * into htmlHelper.ViewData under fixed keys, and render a display template named after the helper
 * through DisplayForModel. These templates read those keys, so a key rename must be made in the
 * template too. The form helpers instead write the opening form tag straight to the view's writer
 * and return an MvcForm. The enum and editor helpers build their markup on the built-in select and
 * textarea helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web.Mvc.Html;

namespace System.Web.Mvc
{
	public static  class HtmlHelperAdvertisingPositionExtensions
	{
		/// <summary>
		/// Renders the "AdvertisingPosition" template with the position (or null) under "position"
		/// and its advertisements under "advertisingsInPosition".
		/// </summary>
		public static MvcHtmlString AdvertisingPosition(this HtmlHelper htmlHelper, string positionId)
		{
			Brivivel.Core.Components.Advertisements.AdvertisingService advertisingService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Advertisements.AdvertisingService>();
			Brivivel.Core.Components.Advertisements.AdvertisingPosition position = advertisingService.GetPosition(positionId);
			// Starts as an empty list so the template always gets a sequence, even when the
			// position is missing or disabled and no lookup is made.
			System.Collections.Generic.IEnumerable<Brivivel.Core.Components.Advertisements.Advertising> advertisingsInPosition = new System.Collections.Generic.List<Brivivel.Core.Components.Advertisements.Advertising>();
			htmlHelper.ViewData["position"] = position;
			if (position != null && position.IsEnable)
			{
				advertisingsInPosition = advertisingService.GetAdvertisingsByPositionId(positionId, new Nullable<bool>(true));
			}
			htmlHelper.ViewData["advertisingsInPosition"] = advertisingsInPosition;
			return htmlHelper.DisplayForModel("AdvertisingPosition");
		}
	}
}

namespace System.Web.Mvc
{
	public static  class HtmlHelperAjaxFormExtensions
	{
		/// <summary>
		/// Passes a null action, so FormHelper writes no action attribute and the browser submits
		/// to the current URL; the method is always POST.
		/// </summary>
		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.FormHelper(htmlHelper, null, FormMethod.Post, options, new System.Web.Routing.RouteValueDictionary());
		}

		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, string actionName, string controllerName, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxForm(htmlHelper, actionName, controllerName, null, method, options, null);
		}

		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, string actionName, string controllerName, object routeValues, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxForm(htmlHelper, actionName, controllerName, routeValues, method, options, null);
		}

		/// <summary>
		/// Converts the anonymous route values and HTML attributes to dictionaries and forwards
		/// them to the dictionary overload, which builds the URL.
		/// </summary>
		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, string actionName, string controllerName, object routeValues, FormMethod method, AjaxFormOptions options, object htmlAttributes)
		{
			System.Web.Routing.RouteValueDictionary routeValueDictionary = new System.Web.Routing.RouteValueDictionary(routeValues);
			System.Web.Routing.RouteValueDictionary htmlAttributeDictionary = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
			return HtmlHelperAjaxFormExtensions.BeginAjaxForm(htmlHelper, actionName, controllerName, routeValueDictionary, method, options,htmlAttributeDictionary);
		}

		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, string actionName, string controllerName, System.Web.Routing.RouteValueDictionary routeValues, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxForm(htmlHelper, actionName, controllerName, routeValues, method, options, null);
		}

		public static Html.MvcForm BeginAjaxForm(this HtmlHelper htmlHelper, string actionName, string controllerName, System.Web.Routing.RouteValueDictionary routeValues, FormMethod method, AjaxFormOptions options, System.Collections.Generic.IDictionary<string, object> htmlAttributes)
		{
			// Builds the URL from action and controller and passes true for including implicit MVC
			// values, so current request values such as the controller can fill in missing ones;
			// null route values become an empty dictionary.
			string formAction = System.Web.Mvc.UrlHelper.GenerateUrl(null, actionName, controllerName, routeValues ?? new System.Web.Routing.RouteValueDictionary(), htmlHelper.RouteCollection, htmlHelper.ViewContext.RequestContext, true);
			return HtmlHelperAjaxFormExtensions.FormHelper(htmlHelper, formAction, method, options, htmlAttributes);
		}

		public static Html.MvcForm BeginAjaxRouteForm(this HtmlHelper htmlHelper, string routeName, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxRouteForm(htmlHelper, routeName, null, method, options,null);
		}

		public static Html.MvcForm BeginAjaxRouteForm(this HtmlHelper htmlHelper, string routeName, object routeValues, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxRouteForm(htmlHelper, routeName, routeValues, method, options, null);
		}

		public static Html.MvcForm BeginAjaxRouteForm(this HtmlHelper htmlHelper, string routeName, object routeValues, FormMethod method, AjaxFormOptions options, object htmlAttributes)
		{
			// Converts the anonymous htmlAttributes object into a dictionary, and this dictionary
			// is what reaches FormHelper's htmlAttributes parameter.
			System.Web.Routing.RouteValueDictionary routeValueDictionary = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
			return HtmlHelperAjaxFormExtensions.BeginAjaxRouteForm(htmlHelper, routeName, new System.Web.Routing.RouteValueDictionary(routeValues), method, options, routeValueDictionary);
		}

		public static Html.MvcForm BeginAjaxRouteForm(this HtmlHelper htmlHelper, string routeName, System.Web.Routing.RouteValueDictionary routeValues, FormMethod method, AjaxFormOptions options)
		{
			return HtmlHelperAjaxFormExtensions.BeginAjaxRouteForm(htmlHelper, routeName, routeValues, method, options, null);
		}

		public static Html.MvcForm BeginAjaxRouteForm(this HtmlHelper htmlHelper, string routeName, System.Web.Routing.RouteValueDictionary routeValues, FormMethod method, AjaxFormOptions options, System.Collections.Generic.IDictionary<string, object> htmlAttributes)
		{
			// Resolves the URL by route name only, with action and controller null and implicit
			// MVC values turned off, so only the given route values are used.
			string formAction = System.Web.Mvc.UrlHelper.GenerateUrl(routeName, null, null, routeValues ?? new System.Web.Routing.RouteValueDictionary(), htmlHelper.RouteCollection, htmlHelper.ViewContext.RequestContext, false);
			return HtmlHelperAjaxFormExtensions.FormHelper(htmlHelper, formAction, method, options, htmlAttributes);
		}

		/// <summary>
		/// Writes only the opening form tag; the returned MvcForm writes the closing tag when
		/// disposed, so callers wrap it in a using block.
		/// </summary>
		private static Html.MvcForm FormHelper(this HtmlHelper htmlHelper, string formAction, FormMethod method, AjaxFormOptions options, System.Collections.Generic.IDictionary<string, object> htmlAttributes)
		{
			TagBuilder tagBuilder = new TagBuilder("form");
			// Caller attributes are merged first, so the later merges that do not replace cannot
			// override them.
			tagBuilder.MergeAttributes<string, object>(htmlAttributes);

			if (!string.IsNullOrEmpty(formAction))
			{
				// Merged without replace, so an "action" already given in htmlAttributes wins over
				// the generated URL.
				tagBuilder.MergeAttribute("action", formAction);
			}
			// The method is the only attribute merged with replace set, so it always reflects the
			// method argument even if htmlAttributes holds one.
			tagBuilder.MergeAttribute("method", HtmlHelper.GetFormMethodString(method), true);
			// The AJAX option attributes are added last and never overwrite an attribute already
			// set by the caller, the action or the method.
			tagBuilder.MergeAttributes<string, object>(options.ToHtmlAttributes());
			htmlHelper.ViewContext.Writer.Write(tagBuilder.ToString(TagRenderMode.StartTag));

			Html.MvcForm form = new Html.MvcForm(htmlHelper.ViewContext);
			return form;
		}
	}
}

namespace System.Web.Mvc
{
	public static   class HtmlHelperAreaExtensions
	{
		/// <summary>
		/// With an empty parentCode the list shows root areas, otherwise the direct children of
		/// parentCode. A selected code adds a breadcrumb of its ancestors and itself plus a JSON
		/// list of those ancestors for client-side loading.
		/// </summary>
		public static MvcHtmlString AreaSelector(this HtmlHelper htmlHelper, string name, string parentCode, string selectedAreaCode = null)
		{
			Brivivel.Core.Components.Areas.AreaService areaService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Areas.AreaService>();
			System.Collections.Generic.IEnumerable<Brivivel.Core.Components.Areas.Area> areas = null;
			if (string.IsNullOrEmpty(parentCode))
			{
				areas = areaService.GetRootAreas();
			}
			else
			{
				areas = areaService.GetChildAreas(parentCode, false);
			}

			// Looked up even when parentCode is empty, and stored before the selected-area check,
			// so "area" is set even when the helper returns empty.
			Brivivel.Core.Components.Areas.Area area = areaService.Get(parentCode);
			htmlHelper.ViewData["area"] = area;

			string areas2 = string.Empty;
			if (!string.IsNullOrEmpty(selectedAreaCode))
			{
				Brivivel.Core.Components.Areas.Area selectedArea = areaService.Get(selectedAreaCode);
				if (selectedArea == null)
				{
					// An unknown selected code gives no output at all, not a selector without a
					// selection.
					return MvcHtmlString.Empty;
				}

				System.Collections.Generic.IEnumerable<Brivivel.Core.Components.Areas.Area> selectedAreas = areaService.GetAncestorAreas(selectedAreaCode);
				htmlHelper.ViewData["ancestorAreas"] = selectedAreas;
				if (selectedAreas != null && selectedAreas.Count() > 0)
				{
					foreach (Brivivel.Core.Components.Areas.Area item in selectedAreas)
					{
						// Each ancestor adds a separator icon before its name, so the text starts
						// with a separator; for ancestors A and B and selected C it reads " <icon>
						// A <icon> B <icon> C".
						areas2 += " <i class='icon-angle-right'></i> " + item.Name;
					}
				}

				htmlHelper.ViewData["selectedAreaName"] = selectedArea.Name;
				areas2 += " <i class='icon-angle-right'></i> " + selectedArea.Name;
				{
					// Matches a leading whitespace character followed by the first "<i ...></i>"
					// pair, removing only the first separator; " <icon> A <icon> C" becomes "  A
					// <icon> C".
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\s<.[^<]*<.i>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					System.Text.RegularExpressions.Match match = regex.Match(areas2);
					if (match.Success)
					{
						areas2 = regex.Replace(areas2, "");
					}
					System.Collections.Generic.List<dynamic> ancestorAreas = new System.Collections.Generic.List<dynamic>();
					foreach (Brivivel.Core.Components.Areas.Area item in selectedAreas)
					{
						// ApiUri gives the client a URL per ancestor from which to load that
						// ancestor's child areas.
						var obj = new
						{
							Code = item.Code,
							ParentCode = item.ParentCode,
							Name = item.Name,
							Title = item.Name,
							ApiUri = Brivivel.Core.SiteUrls.Instance()._GetChildrenArea(item.Code)
						};
						ancestorAreas.Add(obj);
					}
					// Serialized to a JSON string, so the template can embed it in script or data
					// attributes without further encoding.
					htmlHelper.ViewData["selectedAncestorAreas"] = System.Web.Helpers.Json.Encode(ancestorAreas);
				}
			}
			else
			{
				// With nothing selected, the breadcrumb text becomes a "please select an area"
				// prompt.
				areas2 = "请选择地区";
			}

			htmlHelper.ViewData["name"] = name;
			htmlHelper.ViewData["areas"] = areas;
			htmlHelper.ViewData["selectedAreas"] = areas2;
			htmlHelper.ViewData["parentCode"] = parentCode;
			return htmlHelper.DisplayForModel("AreaSelector");
		}
	}
}

namespace System.Web.Mvc
{
	public static  class HtmlHelperAttitudeExtensions
	{
		/// <summary>
		/// Shows the current user's earlier support state for the object beside the object's
		/// attitude totals and the tenant type's attitude settings.
		/// </summary>
		public static MvcHtmlString Attitude(this HtmlHelper htmlHelper, long objectId, string tenantTypeId, long ownerId)
		{
			Brivivel.Core.Components.Users.User user = Brivivel.Core.Components.Users.UserContext.CurrentUser;
			Brivivel.Core.Components.Attitudes.AttitudeService attitudeService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Attitudes.AttitudeService>();
			// Stays null when the user has no attitude record, letting the template tell "not yet
			// voted" apart from a true or false vote.
			bool? isSupport = null;
			Brivivel.Core.Components.Attitudes.AttitudeRecord logOfAttitude = attitudeService.GetAttitudeRecord(user.UserId, objectId, tenantTypeId);
			if (logOfAttitude != null)
			{
				isSupport = logOfAttitude.IsSupport;
			}

			Brivivel.Core.Components.Attitudes.AttitudeSetting attitudeSetting = attitudeService.GetAttitudeSetting(tenantTypeId);

			htmlHelper.ViewData["isSupport"] = isSupport;
			Brivivel.Core.Components.Attitudes.Attitude attitude = attitudeService.GetAttitude(objectId, tenantTypeId);
			htmlHelper.ViewData["attitude"] = attitude;

			htmlHelper.ViewData["tenantTypeId"] = tenantTypeId;
			htmlHelper.ViewData["objectId"] = objectId;
			// Mode and style are also copied out of the settings object into their own keys, which
			// the template may read separately.
			htmlHelper.ViewData["mode"] = attitudeSetting.Mode;
			htmlHelper.ViewData["style"] = attitudeSetting.Style;
			htmlHelper.ViewData["ownerId"] = ownerId;
			htmlHelper.ViewData["attitudeSettings"] = attitudeSetting;
			return htmlHelper.DisplayForModel("Attitude");
		}

		public static MvcHtmlString AttitudeUserBox(this HtmlHelper htmlHelper, long objectId, string tenantTypeId, long ownerId)
		{
			Brivivel.Core.Components.Attitudes.AttitudeService attitudeService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Attitudes.AttitudeService>();
			// Passes int.MaxValue as the count, so the lookup is not capped by that argument.
			System.Collections.Generic.IEnumerable<Brivivel.Core.Components.Attitudes.AttitudeRecord> logs = attitudeService.GetAttitudeMembers(tenantTypeId, objectId, true, int.MaxValue);

			htmlHelper.ViewData["attitudeRecords"] = logs;
			htmlHelper.ViewData["tenantTypeId"] = tenantTypeId;
			htmlHelper.ViewData["objectId"] = objectId;
			htmlHelper.ViewData["ownerId"] = ownerId;

			return htmlHelper.DisplayForModel("AttitudeUserBox");
		}
	}
}

namespace System.Web.Mvc
{
	public static  class HtmlHelperCaptchaExtensions
	{
		/// <summary>
		/// Returns empty output unless both the scenario check and the global EnableCaptcha setting
		/// allow a captcha; otherwise the registered ICaptchaManager produces the markup.
		/// </summary>
		public static MvcHtmlString Captcha<TModel>(this HtmlHelper<TModel> htmlHelper, Brivivel.Security.Captcha.VerificationCode.VerifyScenarios scenarios = Brivivel.Security.Captcha.VerificationCode.VerifyScenarios.User, bool isLimitCount = false, bool showCaptchaImage = false, string templateName = "Captcha")
		{
			// 是否使用验证码
			if (!Brivivel.Security.Captcha.CaptchaUtility.UseCaptcha(scenarios, isLimitCount, false))
			{
				return MvcHtmlString.Empty;
			}

			if (!Brivivel.Security.Captcha.CaptchaSettings.Instance().EnableCaptcha)
			{
				return MvcHtmlString.Empty;
			}

			Brivivel.Security.Captcha.ICaptchaManager captchaManager = Brivivel.Environment.DIContainer.Resolve<Brivivel.Security.Captcha.ICaptchaManager>();
			MvcHtmlString captchaHtml = captchaManager.GenerateCaptcha(htmlHelper, showCaptchaImage);
			return captchaHtml;
		}
	}
}

namespace System.Web.Mvc
{
	public static   class HtmlHelperEnumDropDownListExtensions
	{
		public static MvcHtmlString EnumDropDownListFor<TModel, TEnum>(this HtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TEnum>> expression, string optionLabel = null, object htmlAttributes = null)
		{
			// Takes the current property value from the model metadata so the matching option is
			// marked selected.
			var modelMetadata = ModelMetadata.FromLambdaExpression(expression, htmlHelper.ViewData);
			IEnumerable<SelectListItem> selectListItems = GetSelectListItems<TEnum>(modelMetadata.Model, optionLabel);
			return SelectExtensions.DropDownListFor(htmlHelper, expression, selectListItems, htmlAttributes);
		}

		public static MvcHtmlString EnumDropDownList<TEnum>(this HtmlHelper htmlHelper, string name, TEnum selectValue, string optionLabel = null, object htmlAttributes = null)
		{
			IEnumerable<SelectListItem> selectItems = GetSelectListItems<TEnum>(selectValue, optionLabel);
			return SelectExtensions.DropDownList(htmlHelper, name, selectItems, htmlAttributes);
		}

		internal static IEnumerable<SelectListItem> GetSelectListItems<TEnum>(object selectValue, string optionLabel)
		{
			// For a nullable enum like MyEnum? the values are read from the underlying MyEnum,
			// since Enum.GetValues needs an enum type.
			Type enumType = typeof(TEnum);
			Type underlyingType = Nullable.GetUnderlyingType(enumType);
			if (underlyingType != null)
			{
				enumType = underlyingType;
			}

			var enumValues = Enum.GetValues(enumType).Cast<TEnum>();
			// Evaluated lazily, so the items are rebuilt each time the sequence is enumerated.
			// Each option's value is the enum member name, its text the display name, and it is
			// selected when it equals selectValue.
			IEnumerable<SelectListItem> selectItems = enumValues.Select(value => new SelectListItem
			{
				Text = GetEnumDescription(value),
				Value = value.ToString(),
				Selected = value.Equals(selectValue)
			});

			if (!String.IsNullOrEmpty(optionLabel))
			{
				// A non-empty option label becomes a first item with an empty value, so picking it
				// posts an empty string.
				selectItems = new List<SelectListItem> { new SelectListItem { Text = optionLabel, Value = string.Empty } }.Concat(selectItems);
			}

			return selectItems;
		}

		private static string GetEnumDescription<TEnum>(TEnum value)
		{
			// Looks up the enum field by the member name returned by ToString.
			FieldInfo fi = value.GetType().GetField(value.ToString());

			ComponentModel.DataAnnotations.DisplayAttribute display = fi.GetCustomAttributes(typeof(ComponentModel.DataAnnotations.DisplayAttribute), false).Cast<ComponentModel.DataAnnotations.DisplayAttribute>().FirstOrDefault();
			if (display != null)
			{
				// Uses the Name of a [Display] attribute on the member, otherwise the member name
				// itself.
				return display.Name;
			}

			return value.ToString();
		}
	}
}

namespace System.Web.Mvc
{
	public static   class HtmlHelperFollowExtensions
	{
		/// <summary>
		/// Renders nothing for the user's own profile. Already followed without cancel support
		/// gives a static "followed" label. Otherwise it builds a visible link and a hidden element
		/// for the state after clicking, which client script can swap.
		/// </summary>
		public static MvcHtmlString FollowUser(this HtmlHelper htmlHelper, long followedUserId, FollowButtonStyle buttonStyle, bool enableCancel = false)
		{
			long userId = Brivivel.Core.Components.Users.UserContext.CurrentUser.UserId;
			if (userId == followedUserId)
			{
				return MvcHtmlString.Empty;
			}
			Brivivel.Core.Components.Following.FollowService followService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Following.FollowService>();

			Brivivel.Core.Components.Following.Follow follow = followService.Get(userId, followedUserId);
			if (follow != null && !enableCancel)
			{
				if (buttonStyle == FollowButtonStyle.Hover)
				{
					return MvcHtmlString.Create("<span class='dis-hover text-followed'>已关注</span>");
				}
				return MvcHtmlString.Create("<span class='text-followed'>已关注</span>");
			}

			// Placeholders: @0 class, @1 request URL, @2 inner markup, @3 whether cancelling is
			// allowed, @5 original operation, @6 title. The card and button ids are built straight
			// from followedUserId.
			string htmlString = "<a title='@6' class='@0 follow-btn unfollow' href='javascript:;' data-href='@1' data-card-id='card_" + followedUserId + "' data-enable-cancel='@3' data-original-operation='@5' data-id='followButton_" + followedUserId + "'>@2</a>";
			string afterHtmlString = "<a title='@6' class='@0 follow-btn' style=display:none href='javascript:;' data-href='@1'  data-card-id='card_" + followedUserId + "' data-enable-cancel='@3' data-original-operation='@5' data-id='followButton_" + followedUserId + "'>@2</a>";

			string className = string.Empty;
			string followText = string.Empty;
			string unfollowText = string.Empty;
			// A style outside these three cases leaves class and both texts empty.
			switch (buttonStyle)
			{
				case FollowButtonStyle.Button:
					className = "btn";
					followText = "<span class=icon-eye4></span><span>关注</span>";
					unfollowText = "<span class='icon-eye4 icon-color'></span><span>取消关注</span>";
					break;
				case FollowButtonStyle.Hover:
					className = "dis-hover";
					followText = "<span class=icon-eye4></span><span>关注</span>";
					unfollowText = "<span class='icon-eye4 icon-color'></span><span>取消关注</span>";
					break;
				case FollowButtonStyle.Icon:
					className = "";
					followText = "<span class=icon-eye4></span><span class='unfollow-text'></span>";
					unfollowText = "<span class='icon-eye4 icon-color'></span><span class='follow-text'></span>";
					break;
			}
			if (follow != null)
			{
				// Always true here, since a followed user without enableCancel returned earlier;
				// the visible link cancels the follow and the hidden one follows again.
				if (enableCancel)
				{
					htmlString = htmlString.Replace("@0", className).Replace("@1", Brivivel.Core.SiteUrls.Instance()._CancelFollowUser(followedUserId)).Replace("@2", unfollowText).Replace("@3", "true").Replace("@4", string.Empty).Replace("@5", "UnFollow").Replace("@6", "取消关注");

					afterHtmlString = afterHtmlString.Replace("@0", className).Replace("@1", Brivivel.Core.SiteUrls.Instance()._FollowUser(followedUserId)).Replace("@2", followText).Replace("@3", "true").Replace("@4", string.Empty).Replace("@5", "UnFollow").Replace("@6", "关注");
				}
			}
			else
			{
				htmlString = htmlString.Replace("@0", className).Replace("@1", Brivivel.Core.SiteUrls.Instance()._FollowUser(followedUserId)).Replace("@2", followText).Replace("@4", string.Empty).Replace("@5", "Follow").Replace("@6", "关注");

				if (enableCancel)
				{
					htmlString = htmlString.Replace("@3", "true");
					// After following, the hidden link becomes the cancel link and gets an extra
					// btn-unfollow class.
					afterHtmlString = afterHtmlString.Replace("@0", className + " btn-unfollow").Replace("@1", Brivivel.Core.SiteUrls.Instance()._CancelFollowUser(followedUserId)).Replace("@2", unfollowText).Replace("@3", "true").Replace("@4", string.Empty).Replace("@5", "Follow").Replace("@6", "取消关注");
				}
				else
				{
					htmlString = htmlString.Replace("@3", "false");
					if (buttonStyle == FollowButtonStyle.Hover)
					{
						// Without cancel support the hidden element is just a "followed" label,
						// matching the static labels above.
						afterHtmlString = "<span class='dis-hover text-followed' style=display:none>已关注</span>";
					}
					else
					{
						afterHtmlString = "<span class='text-followed' style=display:none>已关注</span>";
					}
				}
			}
			htmlHelper.ViewData["htmlString"] = htmlString;
			htmlHelper.ViewData["afterHtmlString"] = afterHtmlString;
			return htmlHelper.DisplayForModel("FollowUser");
		}
	}
}

namespace System.Web.Mvc
{
	public static  class HtmlHelperHtmlEditorExtensions
	{
		public static MvcHtmlString HtmlEditor(this HtmlHelper htmlHelper, string name, string value = null, HtmlEditorOptions options = null)
		{
			// The name is needed as both the form field name and the editor id, so an empty one
			// throws ArgumentException.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("参数名称name不能为空", "name");
			}

			// Defaults to standard mode with no extra settings. A caller's options object is
			// changed in place, since its Id is overwritten.
			options = options ?? new HtmlEditorOptions(HtmlEditorMode.Standard, new Dictionary<string, string>());

			// 设置编辑器的ID为输入框的名称属性
			options.Id = name;

			// A null value becomes an empty textarea; the options become the textarea's HTML
			// attributes.
			string htmlString = htmlHelper.TextArea(name, value ?? string.Empty, options.ToHtmlAttributes()).ToString();
			return MvcHtmlString.Create(htmlString);
		}

		public static MvcHtmlString HtmlEditorFor<TModel, TProperty>(this HtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, HtmlEditorOptions options = null)
		{
			options = options ?? new HtmlEditorOptions(HtmlEditorMode.Standard, new Dictionary<string, string>());

			ModelMetadata metadata = ModelMetadata.FromLambdaExpression(expression, htmlHelper.ViewData);
			// 设置编辑器的ID为输入框的名称属性
			options.Id = metadata.PropertyName;
			string htmlString = htmlHelper.TextAreaFor(expression, options.ToHtmlAttributes()).ToString();
			return MvcHtmlString.Create(htmlString);
		}
	}
}
