/*
 * Data access for ReportEntity with int keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class ReportDal : BaseDal<ReportEntity, int>, IReportDal
    {
    }
}
