/*
 * Describes a system by code and name, with a sort order, remark and enabled flag. Unlike most
 * entities here it does not derive from BaseEntity, so it has no PrimaryKey.
 */
using System;


namespace Peltazo.Platform.Entities
{
    [Serializable]
    public class SystemSettingEntity
    {
        public virtual string SystemCode { get; set; }

        public virtual string SystemName { get; set; }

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
