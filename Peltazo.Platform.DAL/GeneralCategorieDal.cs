/*
 * Data access for GeneralCategorieEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class GeneralCategorieDal : BaseDal<GeneralCategorieEntity, int>, IGeneralCategorieDal
    {
    }
}
