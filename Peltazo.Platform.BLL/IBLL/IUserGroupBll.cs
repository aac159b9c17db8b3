/*
 * Adds nothing to IBaseBll; it gives BllFactory an int-keyed UserGroupEntity interface to proxy.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IUserGroupBll : IBaseBll<UserGroupEntity, int>
    {
    }
}
