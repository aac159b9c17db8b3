/*
 * Adds nothing to IBaseBll; it gives BllFactory an int-keyed TemplateEntity interface to proxy.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface ITemplateBll : IBaseBll<TemplateEntity, int>
    {
    }
}
