/*
 * Declares the int-keyed ActionItemEntity calls that BllFactory.ActionItemBll offers on top of
 * IBaseBll. Most of them take a scode or systemCode string, a role ID or a user ID.
 */
using System.Collections;
using System.Collections.Generic;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IActionItemBll : IBaseBll<ActionItemEntity, int>
    {
        IList GetAllByParentID(int pid, string scode);

        bool IsParentAdd(int id);

        bool IsParent(int id);

        int GetPermissionType(int roleId, int actionItemId);

        IList GetActionIdByScode(string scode);

        void AddPermissionType(int PermissionType, int roleId, int actionItemId);

        void DeleteActionByRoleId(int roleId, string socde);

        void DeleteActionByRoleId(int roleId);

        List<ActionItemEntity> GetActionItemEntityByRoleId(int roleId);

        IList GetActionByRoleSystemCode(int role, string scode, int userID);

        IList GetAllByScode(string scode);

        IList GetAllByScode(string scode, List<int> lIDs);

        void SetRoleAction(int roleId, string scode, List<ActionItemEntity> list);

        void UpdatePermissionType(int PermissionType, int roleId, int actionItemId);

        RoleActionItemEntity GetActionIdById(int roleId, int actionItemId);

        IList GetActionByUserId(int uid, string systemCode);

        bool IsCheckMenuId(int uid, int menuId);

        bool IsCheckAction(int uid, int menuId, ActionItemEnum aiEnum);

        /// <summary>
        /// Sort is passed by ref. Through BllFactory's proxy, the value the Bll leaves in it is
        /// copied back to the caller along with the returned code.
        /// </summary>
        string GetNewCode(string systemcode, int parentID, ref int Sort);
    }
}
