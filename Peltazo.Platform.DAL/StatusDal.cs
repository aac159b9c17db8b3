/*
 * Data access for StatusEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class StatusDal : BaseDal<StatusEntity, int>, IStatusDal
    {
    }
}
