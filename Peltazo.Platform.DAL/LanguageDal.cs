/*
 * Data access for LanguageEntity with string keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class LanguageDal : BaseDal<LanguageEntity, string>, ILanguageDal
    {
    }
}
