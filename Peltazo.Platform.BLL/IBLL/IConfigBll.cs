/*
 * Declares the int-keyed ConfigEntity calls that BllFactory.ConfigBll offers beyond IBaseBll. Most
 * return an int, and the two GetListByPage overloads return a Hashtable and a DataTable.
 */
using System.Collections;
using System.Data;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IConfigBll : IBaseBll<ConfigEntity, int>
    {
        int Restore();

        int Delete_ByIsInitialValue();

        int UpdateIsShow(int ID, bool isShow);

        bool DeleteList(string configIDlist);

        ConfigEntity GetModelByKey(string key);

        int UpdateOrderIDbyOrderID(int OrderID);

        int GetMaxOrderID();

        int RestoreByConfigID(int ConfigID);

        int UpdateDefalutValueByID(int ConfigID, string DefaultValue);

        int UpdateDefalutValueByID(int ConfigID);

        IList GetConfitType();

        int Add_Update(ConfigEntity entity);

        Hashtable GetListByPage(string strWhere, string orderby);

        /// <summary>
        /// Count comes back as an out value through BllFactory's proxy, alongside the returned
        /// table.
        /// </summary>
        DataTable GetListByPage(int CustomerID, string strWhere, string orderby, out int Count, int PageIndex, int PageSize);
    }
}
