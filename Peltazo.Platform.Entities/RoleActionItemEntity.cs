/*
 * Links a role to an action item with a permission type, keyed by a composite id whose equality
 * and hash use both numbers.
 */
using System;

namespace Peltazo.Platform.Entities
{
    [Serializable]
    public class RoleActionItemEntity : BaseEntity
    {
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }


        public virtual RoleActionItemId Aid { get; set; }

        public virtual int PermissionType { get; set; }
    }

    [Serializable]
    public class RoleActionItemId
    {

        public virtual int RoleId
        {
            get;
            set;
        }
        public virtual int ActionItemId
        {
            get;
            set;
        }

        /// <summary>
        /// Equal only when both RoleId and ActionItemId match; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RoleActionItemId)
            {
                RoleActionItemId t = obj as RoleActionItemId;
                if (this.RoleId == t.RoleId && this.ActionItemId == t.ActionItemId)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Mixes both parts so equal ids hash alike, e.g. RoleId 2 and ActionItemId 5 give 794
            // ^ 5 = 799; a large RoleId wraps around when unchecked.
            return (this.RoleId * 397) ^ this.ActionItemId;
        }
    }

}
