/*
 * Declares the int-keyed TemplateEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface ITemplateDal : IBaseDal<TemplateEntity, int>
    {
    }
}
