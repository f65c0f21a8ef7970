/*
 * Declares the site's CSS and JavaScript bundles so a page can request one combined, minified URL
 * per group instead of many separate files. Register adds every bundle to the collection it is
 * given and never reads back or removes any. Style bundles pass each file through
 * CssRewriteUrlTransform so relative image and font references keep working when the file is
 * served from a bundle path. Script bundles list files in load order, with libraries ahead of the
 * plugins and bindings that extend them.
 */
using System.Web;
using System.Web.Optimization;
using Brivivel.UI;

namespace Brivivel.Web
{
    /// <summary>
    /// Implements IBundleRegister, so any code working through that interface can have these
    /// bundles added by calling Register.
    /// </summary>
    public class BundleRegister:IBundleRegister
    {
        /// <summary>
        /// Adds every bundle to the given collection in one pass. Callers pass the bundle virtual
        /// paths (for example ~/Bundle/Scripts/zTree) when rendering a bundle, so renaming one here
        /// breaks every reference to the old path.
        /// </summary>
        public void Register(BundleCollection bundles)
        {
            // Each stylesheet is served from /Bundle/Styles/ rather than from its own folder, so a
            // relative url() such as ../fonts/icon.woff in style.css would resolve against the
            // wrong directory. CssRewriteUrlTransform rewrites it to an absolute path based on the
            // file's real location, and dropping the transform from any Include breaks that file's
            // images and fonts.
            bundles.Add(new StyleBundle("~/Bundle/Styles/Framework")
                        .Include("~/Content/bootstrap/bootstrap.css", new CssRewriteUrlTransform())
                        .Include("~/Content/bootstrap/bootstrap-tags.css", new CssRewriteUrlTransform())
                        .Include("~/Content/font-icomoon/style.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/jscrollpane/jquery.mCustomScrollbar.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/iCheck/skins/minimal/blue.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/messenger/messenger.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/messenger/messenger-theme-ice.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/messenger/messenger-theme-tips.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/atwho/jquery.atwho.css", new CssRewriteUrlTransform()));

            // Theme.css is in both this bundle and the ControlPanel bundle, so editing it changes
            // both. A page that rendered both bundles would download it twice.
            bundles.Add(new StyleBundle("~/Bundle/Styles/Site")
                        .Include("~/Content/Theme.css", new CssRewriteUrlTransform())
                        .Include("~/Content/Site.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/ControlPanel")
                        .Include("~/Content/Theme.css", new CssRewriteUrlTransform())
                        .Include("~/Content/ControlPanel.css", new CssRewriteUrlTransform()));

            // The file name carries the jQuery UI version, so an upgrade means changing this path
            // and the matching jqueryUI script bundle path together.
            bundles.Add(new StyleBundle("~/Bundle/Styles/jqueryUI")
                        .Include("~/Scripts/jqueryUI/css/ui-darkness/jquery-ui-1.10.3.custom.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/zTree")
                        .Include("~/Scripts/zTree/css/zTreeStyle.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/zTree/css/zTreeStyle-customized.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/SyntaxHighlighter")
                        .Include("~/Scripts/SyntaxHighlighter/styles/shCore.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/SyntaxHighlighter/styles/shThemeDefault.css", new CssRewriteUrlTransform()));

            // The three sliderkit stylesheets are combined in listed order, so rules in later
            // files override equally specific rules in earlier ones.
            bundles.Add(new StyleBundle("~/Bundle/Styles/sliderkit")
                        .Include("~/Scripts/sliderkit/css/sliderkit-core.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/sliderkit/css/sliderkit-demos.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/sliderkit/css/sliderkit-demos-ie8.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/mediaelement")
                        .Include("~/Scripts/mediaelement/css/mediaelementplayer.css", new CssRewriteUrlTransform())
                        .Include("~/Scripts/mediaelement/css/mejs-skins.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/starRating")
                       .Include("~/Scripts/rating/jquery.rating.css", new CssRewriteUrlTransform()));

            bundles.Add(new StyleBundle("~/Bundle/Styles/timepicker")
                        .Include("~/Scripts/timepicker/timepicker.css", new CssRewriteUrlTransform()));
            bundles.Add(new StyleBundle("~/Bundle/Styles/datetimepicker")
                        .Include("~/Scripts/datetimepicker/datetimepicker.css", new CssRewriteUrlTransform()));

            // The main script bundle relies on the listed order, which is also the order the code
            // runs in. jQuery comes first because most later files are jQuery plugins.
            // jquery.validate precedes the unobtrusive, additional-methods, password and zh-CN
            // message files that extend it, and each *.binding.js follows its plugin. Site.js and
            // Form.js come last. Moving a plugin ahead of what it extends makes it fail when the
            // page loads.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Site")
                        .Include("~/Scripts/jquery/jquery-1.9.1.js",
                                 "~/Scripts/jquery/jquery.livequery.js",
                                 "~/Scripts/jquery/jquery.form.js",
                                 "~/Scripts/jquery/jquery.cookie.js",
                                 "~/Scripts/jquery/jquery.mousewheel.js",
                                 "~/Scripts/jquery/jquery.scrollUp.js",
                                 "~/Scripts/validate/jquery.validate.js",
                                 "~/Scripts/validate/jquery.validate.unobtrusive.js",
                                 "~/Scripts/validate/jquery.validate.additional-methods.js",
                                 "~/Scripts/validate/jquery.validate.password.js",
                                 "~/Scripts/validate/jquery.validate.messages-zh-CN.js",
                                 "~/Scripts/utility/respond.js",
                                 "~/Scripts/bootstrap/bootstrap.js",
                                 "~/Scripts/bootstrap/bootstrap-dialogx.js",
                                 "~/Scripts/SignalR/jquery.signalR-2.0.3.js",
                                 "~/Scripts/jscrollpane/jquery.mCustomScrollbar.js",
                                 "~/Scripts/watermark/jquery.watermark.js",
                                 "~/Scripts/watermark/jquery.watermark.binding.js",
                                 "~/Scripts/pageslide/jquery.pageslide.js",
                                 "~/Scripts/iCheck/jquery.icheck.js",
                                 "~/Scripts/iCheck/jquery.icheck.binding.js",
                                 "~/Scripts/messenger/messenger.js",
                                 "~/Scripts/messenger/messenger.extensions.js",
                                 "~/Scripts/DesktopNotify/DesktopNotify.js",
                                 "~/Scripts/knockout/knockout-3.1.0.js",
                                 "~/Scripts/Plugins/AttachmentShow.js",
                                 "~/Scripts/Plugins/Textarea.js",
                                 "~/Scripts/Plugins/bubblepop.js",
                                 "~/Scripts/MessageCenter/messagebox.js",
                                 "~/Scripts/atwho/jquery.atwho.js",
                                 "~/Scripts/atwho/jquery.atwho.binding.js",
                                 "~/Scripts/Site.js",
                                 "~/Scripts/Form.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Messager")
                        .Include("~/Scripts/MessageCenter/messager.js"));

            // jQuery UI is kept out of the Site bundle and carries no copy of jQuery, so a page
            // must render the Site bundle before this one.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/jqueryUI")
                        .Include("~/Scripts/jqueryUI/js/jquery-ui-1.10.3.custom.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/zTree")
                        .Include("~/Scripts/zTree/jquery.ztree.all-3.5.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/FileUploader")
                        .Include("~/Scripts/plupload/plupload.full.js"));

            // Repeats plupload.full.js from the FileUploader bundle so this bundle stands alone,
            // which means a page rendering both bundles loads plupload twice. ImageUploader.js is
            // listed after plupload so that library is already defined when it runs.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/ImageUploader")
                        .Include("~/Scripts/plupload/plupload.full.js",  
                                 "~/Scripts/Plugins/ImageUploader.js"));

            // Only the TinyMCE jQuery adapter is bundled here. HtmlEditor.js follows it so the
            // adapter is defined first.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/HtmlEditor")
                        .Include("~/Scripts/tinymce/jquery.tinymce.min.js",
                                 "~/Scripts/Plugins/HtmlEditor.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/highlighter")
                        .Include("~/Scripts/jquery/jquery.highlighter-1.0.0.js"));

            // shBrush* is a wildcard matched against the scripts folder. Every brush file there is
            // included without being listed, and a brush file added to the folder later joins the
            // bundle automatically. shCore.js is listed first because the brushes register
            // themselves with it.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/SyntaxHighlighter")
                        .Include("~/Scripts/SyntaxHighlighter/scripts/shCore.js",
                                 "~/Scripts/SyntaxHighlighter/scripts/shAutoloader.js",
                                 "~/Scripts/SyntaxHighlighter/scripts/shBrush*"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/sliderkit")
                        .Include("~/Scripts/sliderkit/js/jquery.easing.1.3.min.js",
                                 "~/Scripts/sliderkit/js/jquery.sliderkit.1.9.2.pack.js",
                                 "~/Scripts/sliderkit/js/sliderkit.delaycaptions.1.1.js",
                                 "~/Scripts/sliderkit/js/sliderkit.counter.1.0.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/mediaelement")
                        .Include("~/Scripts/mediaelement/mediaelement-and-player.js",
                                 "~/Scripts/mediaelement/mediaelement-and-player-addMethod.js",
                                 "~/Scripts/Plugins/MediaPlayer.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/starRating")
                        .Include("~/Scripts/rating/jquery.rating.js",
                                 "~/Scripts/rating/jquery.MetaData.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/timepicker")
                        .Include("~/Scripts/timepicker/timepicker.js"));

            // The zh-CN locale file extends the datetimepicker, so it must stay after
            // datetimepicker.js.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/datetimepicker")
                        .Include("~/Scripts/datetimepicker/datetimepicker.js", "~/Scripts/datetimepicker/datetimepicker.zh-CN.js"));

            // exporting.js is a Highcharts module and must come after highcharts.js.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/highcharts")
                        .Include("~/Scripts/highcharts/js/highcharts.js",
                                 "~/Scripts/highcharts/js/modules/exporting.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/EmotionSelector")
                        .Include("~/Scripts/Plugins/EmotionSelector.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/AreaSelector")
                        .Include("~/Scripts/Plugins/AreaSelector.js"));
            
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/KBSelector")
                        .Include("~/Scripts/Plugins/KBSelector.js"));
            
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Comment")
                        .Include("~/Scripts/Plugins/Comment.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Activity")
                        .Include("~/Scripts/Plugins/Activity.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Attitude")
                        .Include("~/Scripts/Plugins/Attitude.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/UserCard")
                        .Include("~/Scripts/Plugins/UserCard.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/FollowButton")
                        .Include("~/Scripts/Plugins/FollowButton.js"));
            
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/ChangeOrder")
                        .Include("~/Scripts/Plugins/ChangeOrder.js"));


            bundles.Add(new ScriptBundle("~/Bundle/Scripts/TagSelector")
                        .Include("~/Scripts/Plugins/TagSelector.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/UserSelector")
                        .Include("~/Scripts/Plugins/UserSelector.js"));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/UserAndTeamSelector")
                        .Include("~/Scripts/Plugins/UserAndTeamSelector.js"));

            // common.js is listed first, ahead of the notice, request and reminder scripts.
            // messagebox.js from the same folder is in the Site bundle instead, and messager.js
            // has its own bundle, so this folder is spread over three bundles.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/MessageCenter")
                        .Include("~/Scripts/MessageCenter/common.js", 
                                 "~/Scripts/MessageCenter/notice.js",
                                 "~/Scripts/MessageCenter/request.js",
                                 "~/Scripts/MessageCenter/reminder.js"));
        }
    
    }
}
