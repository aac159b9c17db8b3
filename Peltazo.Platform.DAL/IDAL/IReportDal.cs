/*
 * Declares the int-keyed ReportEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IReportDal : IBaseDal<ReportEntity, int>
    {
    }
}
