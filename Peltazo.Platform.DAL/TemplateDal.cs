/*
 * Data access for TemplateEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class TemplateDal : BaseDal<TemplateEntity, int>, ITemplateDal
    {
    }
}
