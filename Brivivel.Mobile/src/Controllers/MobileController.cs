/*
 * Serves the mobile area's entry page and three JSON lookups: the emotion library, colleague
 * search results and the organization list. Each lookup calls one service or the searcher. It then
 * reshapes the results into anonymous objects that carry only the fields the client reads, and
 * returns them with GET allowed.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Emotions;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.Security.Authorize;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Brivivel.Mobile.Controllers
{
    [UserAuthorize]
    public class MobileController : Controller
    {
        #region 服务和访问器
        public UserService userService { get; set; }

        public UserSearcher userSearcher { get; set; }

        public CommentService commentService { get; set; }

        public EmotionService emotionService { get; set; }

        public OrganizationService organizationService { get; set; }
        #endregion

        #region 视图
        /// <summary>
        /// This is the area's entry page, and Mobile/ with no action reaches it through the
        /// defaults of the Default1 route.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// It is declared as ActionResult but returns JSON: a list of categories, each with a name
        /// and its emotions. Null categories give an empty array, and a category with null Emotions
        /// gets an empty emotions list. An emotion described as smile goes out with the text
        /// [smile].
        /// </summary>
        public ActionResult EmotionLibrary()
        {
            var categories = emotionService.GetEmotionCategories(true);

            var result = new List<object>();
            if (categories != null)
            {
                foreach (var c in categories)
                {
                    var emots = c.Emotions;
                    var categoryEmotions = new List<object>();
                    if (emots != null)
                    {
                        foreach (var em in emots)
                        {
                            var data = new
                            {
                                text = string.Format("[{0}]", em.Description),
                                src = em.ImageUrl
                            };
                            categoryEmotions.Add(data);
                        }
                    }

                    var categoryData = new
                    {
                        name = c.CategoryName,
                        emotions = categoryEmotions
                    };
                    result.Add(categoryData);
                }
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// When the search finds no users, result stays null and the response body is JSON null,
        /// not an empty array.
        /// </summary>
        public JsonResult ColleagueListData(string keyword, int pageIndex)
        {
            var users = userSearcher.Search(keyword, pageIndex: pageIndex);
            IEnumerable<object> result = null;
            if (users != null && users.Any())
            {
                result = MobileViewModelAdapter.GetUserViewModel(users.Select(u => u.UserId));
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public JsonResult OrganizationListData()
        {
            var result = organizationService.GetAllOrganization()
                .Select(o => new { o.Id, o.Name });
                
            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
