/*
 * Declares the int-keyed DistrictEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IDistrictDal : IBaseDal<DistrictEntity, int>
    {
    }
}
