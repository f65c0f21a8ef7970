/*
 * Serves the control panel's settings pages for site settings, sending outboxes and email sending
 * settings. Each GET loads a setting or outbox from a settings manager or EmailService and turns
 * it into a view model. Each POST turns the posted model back into the stored object, or
 * overwrites fields of the loaded one, saves it and returns a SystemMessageData as JSON. Outboxes
 * are created or updated by the Id-above-zero test, and their daily send count can also be
 * toggled, tested or deleted here.
 */
using Brivivel.Core;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Components.Email;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Database.Paging;
using Brivivel.Web;
using System;
using System.Web;
using System.Web.Mvc;
using Brivivel.Mvc.Page;

namespace Brivivel.ControlPanel.Controllers
{
    /// <summary>
    /// All actions share the class-level AdminAuthorize.
    /// </summary>
    [AdminAuthorize]
    public class SettingsController : Controller
    {
        /// <summary>
        /// The settings managers and the email service are public settable properties; nothing in
        /// this controller assigns them.
        /// </summary>
        public ISettingsManager<SiteSettings> siteSettingManager { get; set; }
        public ISettingsManager<EmailSendSetting> emailSettingsManager { get; set; }
        public EmailService emailService { get; set; }
        /// <summary>
        /// 站点设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult SiteSettings()
        {
            var setting = siteSettingManager.Get();
            var vm = new SiteSettingsVM
            {
                BeiAnScript=setting.BeiAnScript,
                EnableComment=setting.EnableComment,
                Links=setting.Links,
                MetaKeywords=setting.MetaKeywords,
                SiteDescription=setting.SiteDescription,
                SiteName=setting.SiteName,
                StatScript=setting.StatScript,
            };
            
            return View(vm);
        }

        [HttpPost]
        public ActionResult SiteSettings(SiteSettingsVM siteSettingVM)
        {
            // Loads the stored settings first, so fields not handled below keep their saved
            // values.
            var setting = siteSettingManager.Get();
        
            setting.EnableComment = siteSettingVM.EnableComment;
            setting.MetaKeywords = siteSettingVM.MetaKeywords;
            setting.SiteDescription = siteSettingVM.SiteDescription;
            setting.SiteName = siteSettingVM.SiteName;
            
            // These three fields are read through Request.Unvalidated, which skips ASP.NET request
            // validation so values containing HTML or script markup are not rejected. The view
            // model's copies of these fields are not used.
            setting.BeiAnScript = Request.Unvalidated.Form.Get("BeiAnScript");
            setting.StatScript = Request.Unvalidated.Form.Get("StatScript");
            setting.Links = Request.Unvalidated.Form.Get("Links");
            siteSettingManager.Save(setting);
            // Copies the saved name into PageManager.SiteName so it matches the stored setting.
            PageManager.SiteName = setting.SiteName;

            // Although the method is declared as ActionResult, it answers with JSON like the other
            // save actions.
            return Json(new SystemMessageData(SystemMessageType.Success, "保存成功"));;
        }

   
        /// <summary>
        /// 管理邮箱发生池
        /// </summary>
        public ActionResult ManageOutboxes()
        {
            return View(emailService.GetOutboxes());
        }
        /// <summary>
        /// 编辑发件箱(包括对发件箱基本信息的编辑以及发件箱的禁用、启用)
        /// </summary>
        /// <param name="outboxId"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _EditOutbox(long outboxId = 0)
        {
            // An id above zero loads the outbox and sets showAll true for the view; id 0 starts an
            // empty model with showAll false.
            EmailOutboxVM vm = null;
            if (outboxId > 0)
            {
                vm = emailService.GetOutbox(outboxId).AsEmailOutboxVM();
                ViewData["showAll"] = true;
            }
            else
            {
                vm = new EmailOutboxVM();
                ViewData["showAll"] = false;
            }
            return View(vm);
        }

        [HttpPost]
        public JsonResult _EditOutbox(EmailOutboxVM vm)
        {
            // AsEmailOutbox builds the entity from the form; an Id above zero then selects update,
            // otherwise create.
            var outbox = vm.AsEmailOutbox();
            if (vm.Id > 0)
            {
                emailService.UpdateOutbox(outbox);
            }
            else
            {
                emailService.CreateOutbox(outbox);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "success"));
        }
        /// <summary>
        /// 输入邮箱名自动补全SMTP服务器配置
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public ActionResult _AutoCompleteOutboxSetting(EmailOutboxVM vm)
        {
            // Splits the address at the first '@'. With '@' at index 5, the domain is everything
            // after index 5 and UserName is the first five characters. With no '@', IndexOf
            // returns -1, so both the domain and UserName become the whole address.
            int signIndex = vm.EmailAddress.IndexOf('@');
            string domain = vm.EmailAddress.Substring(signIndex + 1);
            // The domain selects a default SMTP configuration. If one exists, its host, port, SSL,
            // daily limit and credential flags overwrite the model; if none exists, only Host is
            // cleared.
            var outbox = emailService.GetOutboxDefaultConfig(domain);
            vm.UserName = signIndex >= 0 ? vm.EmailAddress.Substring(0, signIndex) : vm.EmailAddress;
            if (outbox != null)
            {             
                vm.Host = outbox.Host;
                vm.Port = outbox.Port;
                vm.EnableSsl = outbox.EnableSsl;
                vm.DailyLimit = outbox.DailyLimit;
                vm.RequireCredential = outbox.RequireCredential;
                vm.ForceAsMailFrom = outbox.ForceAsMailFrom;
            }
            else
            {
                vm.Host = string.Empty;
            }
            ViewData["showAll"] = true;
            // Renders the _EditOutbox view with showAll true, the same as editing an existing
            // outbox.
            return View("_EditOutbox", vm);
        }

        /// <summary>
        /// 重置发件箱今日限额
        /// </summary>
        /// <param name="outboxId"></param>
        [HttpPost]
        public JsonResult _ResetOutboxDailyLimit(long outboxId)
        {
            var outbox = emailService.GetOutbox(outboxId);
            if (outbox == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "未找到要操作的发件箱"));
            }
            string message = string.Empty;
            // This toggles the outbox on and off through its send count. Setting the count to the
            // limit marks it as used up (disabled). Setting it to zero re-enables it with the
            // whole limit for the day.
            if (outbox.TodaySendCount < outbox.DailyLimit)
            {
                message = "禁用成功";
                // Example: with DailyLimit 50 and TodaySendCount 12, the count becomes 50 and the
                // disable message is returned. A second call finds 50 >= 50 and sets the count
                // back to 0.
                outbox.TodaySendCount = outbox.DailyLimit;
            }
            else if (outbox.TodaySendCount >= outbox.DailyLimit)
            {
                message = "启用成功";
                outbox.TodaySendCount = 0;
            }
            // Whichever branch ran, the changed count is saved through UpdateOutbox.
            emailService.UpdateOutbox(outbox);
            return Json(new SystemMessageData(SystemMessageType.Success, message));
        }

        [HttpPost]
        public JsonResult _TestOutbox(long outboxId)
        {
            // TestOutbox's boolean result only chooses between the success and error messages.
            if(emailService.TestOutbox(outboxId))
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "测试邮件发送成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "测试邮件发送失败，请检查您的邮箱配置"));
        }

        [HttpPost]
        public JsonResult _DeleteOutbox(long outboxId)
        {
            // Reports success without checking whether the id existed.
            emailService.DeleteOutbox(outboxId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        /// <summary>
        /// 编辑邮箱发送设置
        /// </summary>
        [HttpGet]
        public ActionResult _EmailSendSetting()
        {
            var setting = emailSettingsManager.Get();
            EmailSendSettingVM vm = null;
            // When no email setting is stored yet, the form starts from an empty view model.
            if (setting==null)
            {
                vm = new EmailSendSettingVM();
            }
            else
            {
                vm = setting.AsEmailSettingVM();
            }
            return View(vm);
        }
        /// <summary>
        /// 编辑邮箱发送设置
        /// </summary>
        [HttpPost]
        public JsonResult _EmailSendSetting(EmailSendSettingVM vm)
        {
            // The posted model is converted with AsEmailSetting and saved as the whole setting.
            emailSettingsManager.Save(vm.AsEmailSetting());
            return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
        }
    }
}
