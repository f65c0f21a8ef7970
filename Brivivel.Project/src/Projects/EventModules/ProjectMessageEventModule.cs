/*
 * Notifies a project's team members when an update changes the project's status or its visible
 * details. It compares the new entity with the OutdatedProject snapshot carried in the event
 * arguments. A status change takes precedence: when the status differs, only a start, restart or
 * finish notice can be sent, and name, description or progress changes in the same update send
 * nothing more. The notice body is an HTML link to the project home.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Users;
using Brivivel.Events;
using Brivivel.Project;
using Brivivel.Project.Extensions;
using Brivivel.Project.Models;
using Brivivel.Project.Services;
using System;
using System.Net;

namespace Brivivel.Projects.EventModules
{
    public class ProjectMessageEventModule: IEventModule
    {
        public UserService userService { get; set; }

        public ProjectService projectService { get; set; }

        public NoticeService noticeService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<ProjectEntity, ProjectUpdateEventArgs>.Instance().After += Project_Update;
        }

        private void Project_Update(ProjectEntity project, ProjectUpdateEventArgs eventArgs)
        {
            // Arguments built by the ProjectUpdateEventArgs constructor always carry the Update
            // operation type, so they pass this check.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Update()))
            {
                var content = string.Empty;
                var projectUrl = SiteUrls.Instance().ProjectHome(project.Id);
                // The HTML-encoded name fills both the title attribute and the link text through
                // the repeated {1}.
                var projectLink = String.Format("<a class='notice-handle' href='{0}' title='{1}'>{1}</a>", projectUrl, WebUtility.HtmlEncode(project.Name));
                // The team member ids are the recipients; eventArgs.OperatorId is passed to
                // BatchSend as the sender.
                var userIds = userService.GetTeamMemberIds(project.Id);
                if (!project.Status.Equals(eventArgs.OutdatedProject.Status))
                {
                    // Only Started and Finished set content. Any other new status sends no
                    // notice.
                    switch (project.Status)
                    {
                        case ProjectStatus.Started:
                            // NotStart to Started counts as a first start. Any other earlier
                            // status, such as Finished back to Started, counts as a restart.
                            if (eventArgs.OutdatedProject.Status.Equals(ProjectStatus.NotStart))
                            {
                                content = String.Format("项目 {0} 已启动。", projectLink);
                            }
                            else
                            {
                                content = String.Format("项目 {0} 已重新启动。", projectLink);
                            }
                            break;
                        case ProjectStatus.Finished:
                            content = String.Format("项目 {0} 已完成。", projectLink);
                            break;
                    }
                    //发送通知
                    if (!string.IsNullOrEmpty(content))
                        noticeService.BatchSend(eventArgs.OperatorId, userIds, content, projectUrl, 0);
                }
                else if (project.Name != eventArgs.OutdatedProject.Name || project.Description != eventArgs.OutdatedProject.Description || project.Progress != eventArgs.OutdatedProject.Progress)
                {
                    // Reached only when the status is unchanged. Changes to fields other than
                    // Name, Description and Progress, such as dates or the person in charge, send
                    // no notice.
                    content = String.Format("项目 {0} 的属性信息已经更新。", projectLink);
                    noticeService.BatchSend(eventArgs.OperatorId, userIds, content, projectUrl, 0);
                }
            }
        }
    }
}
