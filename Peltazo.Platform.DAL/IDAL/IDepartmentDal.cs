/*
 * Declares the int-keyed DepartmentEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IDepartmentDal : IBaseDal<DepartmentEntity, int>
    {
    }
}
