/*
 * Declares the int-keyed StatusEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IStatusDal : IBaseDal<StatusEntity, int>
    {
    }
}
