/*
 * Holds one operation log row: what was acted on, the kind of operation, a description, and who
 * did it from where. Both constructors stamp DateCreated in UTC, and the one taking OperatorInfo
 * also copies its four operator fields.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.OperationLog
{
    /// <summary>
    /// 操作日志：一次操作的对象、类型、描述与操作者信息。
    /// </summary>
    [Serializable]
    [TableName("OperationLog")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class OperationLogEntry : IEntity, IOperationLogSpecificPart
    {
        public OperationLogEntry()
        {
            // UTC here matches the repository, which converts query dates with ToUniversalTime
            // before comparing them against this column.
            DateCreated = DateTime.UtcNow;
        }

        /// <summary>
        /// 由操作者信息新建操作日志。
        /// </summary>
        public OperationLogEntry(OperatorInfo operatorInfo)
            : this()
        {
            // With a null operatorInfo the operator fields keep their defaults (0 and null), while
            // DateCreated is still set by the chained constructor.
            if (operatorInfo != null)
            {
                OperatorUserId = operatorInfo.OperatorUserId;
                Operator = operatorInfo.Operator;
                OperatorIP = operatorInfo.OperatorIP;
                AccessUrl = operatorInfo.AccessUrl;
            }
        }

        public long Id { get; set; }

        public int ApplicationId { get; set; }

        /// <summary>
        /// 日志来源
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 操作类型（EventOperationType）
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// 操作对象名称
        /// </summary>
        public string OperationObjectName { get; set; }

        /// <summary>
        /// 操作对象ID
        /// </summary>
        public long OperationObjectId { get; set; }

        public string Description { get; set; }

        public long OperatorUserId { get; set; }

        public string Operator { get; set; }

        public string OperatorIP { get; set; }

        public string AccessUrl { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Exposes Id to IEntity only through an explicit implementation.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
