/*
 * Declares the int-keyed GeneralCategorieEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IGeneralCategorieDal : IBaseDal<GeneralCategorieEntity, int>
    {
    }
}
