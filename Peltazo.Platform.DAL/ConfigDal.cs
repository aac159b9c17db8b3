/*
 * Data access for ConfigEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class ConfigDal : BaseDal<ConfigEntity, int>, IConfigDal
    {
    }
}
