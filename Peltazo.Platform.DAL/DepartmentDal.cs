/*
 * Data access for DepartmentEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class DepartmentDal : BaseDal<DepartmentEntity, int>, IDepartmentDal
    {
    }
}
