/*
 * Lists the project states with their display names. ProjectService sets Finished and Started, and
 * finishing a project also sets its progress to 100 and stamps its finish date.
 */
namespace Brivivel.Project.Models
{
    public enum ProjectStatus
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "全部")]
        All = 0,
        [System.ComponentModel.DataAnnotations.Display(Name = "已完成")]
        Finished = 1,
        [System.ComponentModel.DataAnnotations.Display(Name = "未启动")]
        NotStart = 2,
        [System.ComponentModel.DataAnnotations.Display(Name = "已启动")]
        Started = 3,
        [System.ComponentModel.DataAnnotations.Display(Name = "已超期")]
        Overdue = 4
    }
}
