/*
 * Adds one check, IsAdd by code, to the string-keyed LanguageEntity Bll.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface ILanguageBll : IBaseBll<LanguageEntity, string>
    {
        bool IsAdd(string code);
    }
}
