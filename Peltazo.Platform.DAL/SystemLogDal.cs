/*
 * Data access for SystemLogEntity with string keys, using only inherited BaseDal operations.
 */
using NHibernate;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class SystemLogDal : BaseDal<SystemLogEntity, string>, ISystemLogDal
    {

    }
}
