/*
 * Adds three int-keyed DepartmentEntity calls to IBaseBll: one bool check and two list lookups.
 */
using System.Collections;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IDepartmentBll : IBaseBll<DepartmentEntity, int>
    {
        bool IsParentAdd(int id);

        IList GetDepartmentByDistrictId(int id);

        IList GetDeptsByCondition(string strWhere);
    }
}
