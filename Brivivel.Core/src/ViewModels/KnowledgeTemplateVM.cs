/*
 * Form model for a knowledge template. It has a required name of at most 20 characters, a required
 * body, an optional description of up to 100, a nullable Logo and an enabled flag.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    public class KnowledgeTemplateVM
    {
        public long Id
        {
            get;
            set;
        }
        /// <summary>
        /// 模板名称
        /// </summary>
        [Required(ErrorMessage = "请输入名称")]
        [StringLength(20, ErrorMessage = "最多允许输入20个字符")]
        [Display(Name="名称")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 模板内容
        /// </summary>
        [Display(Name="模板内容")]
        [AllowHtml]
        [Required(ErrorMessage = "请输入模板内容")]
        public string Body
        {
            // AllowHtml lets the template body carry markup through request validation.
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(100, ErrorMessage = "最多允许输入100个字符")]
        [Display(Name="描述")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 封面图
        /// </summary>
        [Display(Name="封面图")]
        public long? Logo
        {
            // Nullable, so no logo is held as null.
            get;
            set;
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        [Required(ErrorMessage = "请选择启用类型")]
        [Display(Name="是否启用")]
        public bool IsEnabled
        {
            get;
            set;
        }
    }
}
