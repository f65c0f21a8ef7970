using System.Collections.Generic;

namespace Brivivel.Core.Components.Activities
{
    /// <summary>活动动态提供者</summary>
    public interface IActivityProvider
    {
        /// <summary>租户类型</summary>
        string TenantTypeId { get; }

        /// <summary>模版路径</summary>
        string TemplatePath { get; }

        /// <summary>获取活动动态数据</summary>
        /// <param name="activity">活动动态</param>
        /// <returns>活动动态数据</returns>
        KeyValuePair<long, object> GetActivityData(Activity activity);
    }
}
