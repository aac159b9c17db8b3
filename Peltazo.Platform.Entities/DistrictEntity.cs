using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Organisation (district) tree record; ParentID is 0 for a root.
    /// </summary>
    [Serializable]
    public class DistrictEntity : BaseEntity
    {
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }

        /// <summary>
        /// 组织ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 上级组织ID
        /// </summary>
        public virtual int ParentID { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public virtual string Code { get; set; }
    }
}
