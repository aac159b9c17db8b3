/*
 * Declares the int-keyed ActionItemEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IActionItemDal : IBaseDal<ActionItemEntity, int>
    {
    }
}
