/*
 * Declares the string-keyed LanguageEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface ILanguageDal : IBaseDal<LanguageEntity, string>
    {
    }
}
