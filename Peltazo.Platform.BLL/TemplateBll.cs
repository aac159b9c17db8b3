/*
 * Uses the generic base logic unchanged for report template entities.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;

namespace Peltazo.Platform.BLL
{
    public class TemplateBll : BaseBll<TemplateEntity, int>, ITemplateBll
    {
    }
}
