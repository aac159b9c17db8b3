using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Serializable so the entity can be stored or sent as a whole; every property is virtual so a
    /// persistence proxy can override it.
    /// </summary>
    [Serializable]
    public class ActionItemEntity : BaseEntity
    {
        
        /// <summary>
        /// Returns the literal column name "ID", not the value of Id, so callers build key lookups
        /// from this string.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }


        /// <summary>
        /// 行为ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 行为编码
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// 行为所属系统编码
        /// </summary>
        public virtual string SystemCode { get; set; }

        /// <summary>
        /// PId
        /// <pid必须为int类型 如果不输入pid=0 because:tagtreeview定义pid为必填项>
        /// </summary>
        public virtual int Parentid { get; set; }

        /// <summary>
        /// 行为名称
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 类型关于菜单行为功能的相关类型
        /// <AppStruConstant CodingName="SysfunEnum" >
        /// </summary>
        public virtual int Type { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public virtual string Url { get; set; }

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

        /// <summary>
        /// 版本
        /// </summary>
        public virtual int Version { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public virtual string ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public virtual DateTime ModifiedDate { get; set; }

        /// <summary>
        /// 面板操作类型
        /// </summary>
        public virtual int ActionType { get; set; }

        /// <summary>
        /// Not part of the stored record as far as shown; used to mark an action as selected in a
        /// permission panel.
        /// </summary>
        public virtual bool IsCheck { get; set; }

        /// <summary>
        /// Separate from Id; compare both before using either as a lookup key.
        /// </summary>
        public virtual int ActionItemKey { get; set; }
    }


}
