/*
 * Data access for DistrictEntity keyed by int; an update made through the interface merges the
 * entity into the current session.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;
using NHibernate;


namespace Peltazo.Platform.DAL
{
    public class DistrictDal : BaseDal<DistrictEntity, int>, IDistrictDal
    {
        #region IBaseDal<DistrictEntity,int> 成员

        void IBaseDal<DistrictEntity, int>.Update(DistrictEntity entity)
        {
            this.Session.Merge<DistrictEntity>(entity);
        }

        #endregion
    }
}
