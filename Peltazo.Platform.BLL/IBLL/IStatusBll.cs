/*
 * Adds one lookup by a type string to the int-keyed StatusEntity Bll.
 */
using System.Collections;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IStatusBll : IBaseBll<StatusEntity, int>
    {
        IList GetStatusByType(string type);
    }
}
