namespace Brivivel.Group.Models
{
    /// <summary> 申请状态 </summary>
    public enum ApplyStatus
    {
        ///<summary>待处理</summary>
        Pending,
        ///<summary>已同意</summary>
        Consent,
        ///<summary>已拒绝</summary>
        Refuse
    }
}
