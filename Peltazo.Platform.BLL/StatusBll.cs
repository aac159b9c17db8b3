/*
 * Lists status entries of one type for display, limited to active ones.
 */
using System;
using System.Collections.Generic;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Peltazo.Platform.IDAL;
using System.Collections;

namespace Peltazo.Platform.BLL
{
    public class StatusBll : BaseBll<StatusEntity, int>, IStatusBll
    {
        /// <summary>
        /// 根据类型获取状态信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList GetStatusByType(string type)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "Type", SetType = typeof(string), SetValue = type });
            // Only rows with ActiveIndicator equal to 1 are returned, ordered by Sort; inactive
            // statuses of the type are left out.
            return BaseDal.FindAll("from  StatusEntity where Type=:Type and ActiveIndicator=1 order by Sort", setValue);

        }
    }
}
