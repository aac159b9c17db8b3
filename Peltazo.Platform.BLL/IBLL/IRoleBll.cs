/*
 * Adds RoleEntity lookups to IBaseBll: by systemCode, optionally with DistrictID, and by role ID.
 */
using System.Collections;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IRoleBll : IBaseBll<RoleEntity, int>
    {
        IList GetRoleBySystemCode(string systemCode);

        IList GetRoleBySystemCode(string systemCode, int DistrictID);

        IList GetActionItmeByRoleId(int roleId);
    }
}
