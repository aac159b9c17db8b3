using System;


namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Not a BaseEntity, so it has no PrimaryKey for the generic key helpers.
    /// </summary>
    [Serializable]
    public class StatusEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        /// 状态类型
        ///分科。护理等级。患者状态等
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// 状态名称
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public virtual int Sort { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }

        /// <summary>
        /// 启用状态
        /// <p>0:关闭1:启用</p>
        /// </summary>
        public virtual bool ActiveIndicator { get; set; }
    }
}
