/*
 * Manages action items, which form a tree through Parentid and are grouped by SystemCode, along
 * with the role-to-item permission rows that link them to roles. It works through BaseDal queries
 * and the role-action service from BllFactory. GetActionByRoleSystemCode builds the permission
 * tree for a role: it loads the items a user may see, adds four Type 3 leaves under each childless
 * Type 0 item, then marks which nodes the role holds. SetRoleAction writes such a tree back: it
 * deletes the role's rows for the system code, inserts a row per Type 0, 1 or 2 item, then adds
 * each Type 3 leaf's key onto its parent row's PermissionType. GetPermissionType, IsCheckAction
 * and IsCheckMenuId then test permissions per role, using a user's direct roles and the roles of
 * the user's groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using System.Collections;
using Peltazo.Data.DBUtility;

namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// Gets its data access through BaseBll's BaseDal and builds object-query strings that name
    /// entity classes, with parameters passed as QuerySetHelper entries.
    /// </summary>
    public class ActionItemBll : BaseBll<ActionItemEntity, int>, IActionItemBll
    {
       /// <summary>
       /// Returns the items of one system code whose Parentid equals pid, leaving out Type 2 items;
       /// numeric values go in as strings with SetType int, as everywhere in this class.
       /// </summary>
       public IList GetAllByParentID(int pid, string scode)
        {
            List<QuerySetHelper> querySetHelperList = new List<QuerySetHelper>();
            querySetHelperList.Add(new QuerySetHelper() { SetName = "scode", SetType = typeof(string), SetValue = scode });
            querySetHelperList.Add(new QuerySetHelper() { SetName = "pid", SetType = typeof(int), SetValue = pid.ToString() });
            return BaseDal.FindAll("from ActionItemEntity where Type<>2 and SystemCode=:scode and Parentid=:pid ", querySetHelperList);
        }

        /// <summary>
        /// 当父类层级不足四层时返回为true，达到四层及以上时返回为false
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsParentAdd(int id)
        {
            // i starts at 1 and gains one for each record found while walking up from id, so it
            // ends one above the chain's length. Example: id 7 with parent 3, and 3 with parent 0,
            // finds two records, so i is 3 and the method returns true; a chain of three records
            // gives 4 and false. An id with no record leaves i at 1 and returns true.
            int i = 1;//表示要判断的父类级别
            int pid = id;
            do
            {
                ActionItemEntity ai = BaseDal.FindById(pid);
                if (ai != null)
                {
                    i = i + 1;
                    pid = ai.Parentid;
                }
                else
                {
                    // A missing record ends the walk the same way that reaching Parentid 0 does.
                    pid = 0;
                }
            }
            while (pid != 0);
            if (i >= 4)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 判断owner类是否有子类，返回为true表示有子类，反之返回为false
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsParent(int id)
        {
            List<QuerySetHelper> querySetHelperList = new List<QuerySetHelper>();
            querySetHelperList.Add(new QuerySetHelper() { SetName = "pid", SetType = typeof(int), SetValue = id.ToString() });
            // FindObject's count result is turned into an int through its string form; any child
            // row, whatever its Type or system code, makes the item a parent.
            int count = int.Parse(BaseDal.FindObject("select count(ID) from ActionItemEntity where Parentid=:pid", querySetHelperList).ToString());
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 通过roleid 和actionitemid获取权限
        /// </summary>
        /// <returns></returns>
        public int GetPermissionType(int roleId, int actionItemId)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="rid",SetValue=roleId.ToString(),SetType=typeof(int)},
                new QuerySetHelper() { SetName="aid",SetValue=actionItemId.ToString(),SetType=typeof(int)}
            };
            // The row is found by its composite key Aid, which pairs a role with an item; when no
            // row exists the method returns 0, and callers pass that on to
            // SystemIsActionItem.IsCheck like any stored value.
            object objPermissionType = BaseDal.FindObject("select PermissionType from RoleActionItemEntity where Aid.ActionItemId=:aid and Aid.RoleId=:rid", qs);
            if (objPermissionType != null)
            {
                return int.Parse(objPermissionType.ToString());
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 通过systemCode 获取actionid
        /// </summary>
        /// <returns></returns>
        public IList GetActionIdByScode(string scode)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="scode",SetValue=scode,SetType=typeof(string)}
            };
            // Returns a plain projection of IDs; DeleteActionByRoleId enumerates the result as
            // ints.
            return BaseDal.GetByQuery("select Id from ActionItemEntity where SystemCode=:scode", qs);

        }
        /// <summary>
        /// Uses the same projection as above but over the role's own permission rows, across all
        /// system codes.
        /// </summary>
        private IList GetActionIdByRole(int roleId)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="rid",SetValue=roleId.ToString(),SetType=typeof(int)}
            };
            return BaseDal.GetByQuery("select Aid.ActionItemId from RoleActionItemEntity where Aid.RoleId=:rid", qs);

        }
        /// <summary>
        /// 更改角色权限类型
        /// </summary>
        public void AddPermissionType(int PermissionType, int roleId, int actionItemId)
        {
            // Inserts a new row instead of updating one, so it relies on no row with the same role
            // and item key being present; SetRoleAction clears the role's rows for the system code
            // first.
            RoleActionItemEntity rae = new RoleActionItemEntity();
            rae.PermissionType = PermissionType;
            RoleActionItemId roleActionItemId = new RoleActionItemId();
            roleActionItemId.RoleId = roleId;
            roleActionItemId.ActionItemId = actionItemId;
            rae.Aid = roleActionItemId;
            BllFactory.RoleActionItemBll.Insert(rae);
        }
        /// <summary>
        /// 通过操作id 和systemcode 删除相应的数据
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public void DeleteActionByRoleId(int roleId, string scode)
        {
            // aid collects the item IDs as a comma list. For example, IDs 5 and 9 give "5,9,", and
            // TrimEnd leaves "5,9" for the IN clause below.
            string aid = "";
            // Visits every item ID of the system code, whether or not the role holds it; each
            // delete is issued with a key-only entity built in memory.
            foreach (int actionId in GetActionIdByScode(scode))//获取操作列表，主键，删除操作
            {
                RoleActionItemEntity ra = new RoleActionItemEntity();
                RoleActionItemId ai = new RoleActionItemId();
                ai.RoleId = roleId;
                ai.ActionItemId = actionId;
                aid += ai.ActionItemId + ",";
                ra.Aid = ai;
                BllFactory.RoleActionItemBll.Delete(ra);
            }
            try
            {
                // Removes the same rows again by direct SQL on S00_RoleActionItems, with roleId
                // and the ID list written into the command text.
                string delSql = string.Format("delete from S00_RoleActionItems where roleid={0} and ActionItemID in ({1})", roleId, aid.TrimEnd(','));
                DBHelper.ExecuteNonQuery(delSql);//删除角色与操作中间表中的操作数据
            }
            catch (Exception)
            { }
        }

        public void DeleteActionByRoleId(int roleId)
        {
            // Unlike the overload above, this removes the role's rows for every system code,
            // taking the IDs from the role's own rows.
            foreach (int actionId in GetActionIdByRole(roleId))//获取操作列表，主键，删除操作
            {
                RoleActionItemEntity ra = new RoleActionItemEntity();
                RoleActionItemId ai = new RoleActionItemId();
                ai.RoleId = roleId;
                ai.ActionItemId = actionId;
                ra.Aid = ai;
                BllFactory.RoleActionItemBll.Delete(ra);
            }
        }
        /// <summary>
        /// 通过角色ID获取操作项
        /// </summary>
        /// <returns></returns>
        public List<ActionItemEntity> GetActionItemEntityByRoleId(int roleId)
        {
            // Calls FindById once per ID returned by RoleBll.GetActionItmeByRoleId, and the list
            // keeps that order.
            List<ActionItemEntity> aiList = new List<ActionItemEntity>();
           foreach(int actionItemId in BllFactory.RoleBll.GetActionItmeByRoleId(roleId))//获取操作列表，主键
            {
                aiList.Add(BaseDal.FindById(actionItemId));
            }
           return aiList;
        }

        /// <summary>
        /// 获取全部树 任务栏
        /// </summary>
        /// <param name="role"></param>
        /// <param name="scode"></param>
        /// <returns></returns>
        public IList GetActionByRoleSystemCode(int role, string scode, int userID)
        {
            #region 获取所有的操作项
            // A userID above 1 limits the tree to the item IDs returned for that user; 0 or 1
            // falls back to every item ID, with duplicates skipped.
            List<int> lIDs = null;
            if (userID > 1)
            {
                lIDs = BllFactory.UserBll.GetActionItemIDsByUserID(userID);
            }
            else
            {
                lIDs = new List<int>();
                foreach (ActionItemEntity action in BllFactory.ActionItemBll.FindAll())
                {
                    if (!lIDs.Contains(action.Id)) lIDs.Add(action.Id);
                }
            }
            #endregion

            // Narrows the chosen IDs to the system code. Items whose Type is outside 0 to 2 pass
            // through the loop below without being added.
            IList actions = GetAllByScode(scode, lIDs);//全部数据
            List<ActionItemEntity> menuList = new List<ActionItemEntity>();//筛选的集合
            List<ActionItemEntity> roleActionList = GetActionItemEntityByRoleId(role);//角色操作集合
            foreach (ActionItemEntity action in actions)
            {
                #region 框架
                if (action.Type == 0)
                {
                    // A Type 0 item that has children is added alone; a childless one also gets
                    // four Type 3 leaves parented to it, for view, add, update and delete.
                    if (IsParent(action.Id))
                    {
                        menuList.Add(action);
                    }
                    else
                    {
                        menuList.Add(action);
                        ActionItemEntity ai = new ActionItemEntity();
                        // ActionItemKey holds the enum value. SetRoleAction later adds it to the
                        // parent's PermissionType, and the check pass below tests against it.
                        ai.ActionItemKey = (int)ActionItemEnum.Select;
                        ai.Parentid = action.Id;
                        ai.Name = "查看";
                        // The synthetic view/add/edit/delete nodes get an ID of 10000 + Id * 10 +
                        // key, e.g. Id 12 gives 10121 for view and 10128 for delete, so no two
                        // leaves share one.
                        ai.Id = 10000 + (action.Id * 10 + ai.ActionItemKey);
                        ai.Type = 3;
                        menuList.Add(ai);

                        ai = new ActionItemEntity();
                        ai.ActionItemKey = (int)ActionItemEnum.Add;
                        ai.Parentid = action.Id;
                        ai.Name = "添加";
                        ai.Id = 10000 + (action.Id * 10 + ai.ActionItemKey);
                        ai.Type = 3;
                        menuList.Add(ai);

                        ai = new ActionItemEntity();
                        ai.ActionItemKey = (int)ActionItemEnum.Update;
                        ai.Parentid = action.Id;
                        ai.Name = "修改";
                        ai.Id = 10000 + (action.Id * 10 + ai.ActionItemKey);
                        ai.Type = 3;
                        menuList.Add(ai);

                        ai = new ActionItemEntity();
                        ai.ActionItemKey = (int)ActionItemEnum.Delete;
                        ai.Parentid = action.Id;
                        ai.Name = "删除";
                        ai.Id = 10000 + (action.Id * 10 + ai.ActionItemKey);
                        ai.Type = 3;
                        menuList.Add(ai);
                    }
                }
                #endregion
                #region action
                if (action.Type == 1)
                {
                    menuList.Add(action);
                }
                #endregion
                #region 父类型和子类型
                if (action.Type == 2)
                {
                    menuList.Add(action);
                }
                #endregion
            }

            #region 判断是否选中
            // Types 0, 1 and 2 are marked when the role's items contain the same Id; Type 3 leaves
            // exist only in this list, so they need the separate test.
            foreach (ActionItemEntity action in menuList)
            {
                foreach (ActionItemEntity roleAction in roleActionList)
                {
                    if (action.Type == 0)
                    {
                        if (roleAction.Id == action.Id)
                        {
                            action.IsCheck = true;
                        }
                    }
                    if (action.Type == 1)
                    {
                        if (roleAction.Id == action.Id)
                        {
                            action.IsCheck = true;
                        }
                    }
                    if (action.Type == 2)
                    {
                        if (roleAction.Id == action.Id)
                        {
                            action.IsCheck = true;
                        }
                    }
                    if (action.Type == 3)
                    {
                        // Type 3 nodes are checked from the parent's PermissionType rather than by
                        // ID match, and this runs once per entry in roleActionList, so a role with
                        // no items leaves them unchecked.
                        action.IsCheck = SystemIsActionItem.IsCheck(action.ActionItemKey, GetPermissionType(role, action.Parentid));
                    }
                }
            }
            #endregion

            return menuList;
        }

        /// <summary>
        /// Returns all items of the system code, with no Type filter.
        /// </summary>
        public IList GetAllByScode(string scode)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="scode",SetType=typeof(string),SetValue=scode}
            };
            return BaseDal.FindAll("from ActionItemEntity where  SystemCode=:scode ", qs);
        }

        public IList GetAllByScode(string scode, List<int> lIDs)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="scode",SetType=typeof(string),SetValue=scode},
                new QuerySetHelper() { SetName="ids",SetType=typeof(List<int>),SetValue=lIDs}
            };
            // lIDs is bound as a collection parameter for the IN clause, so only those IDs within
            // the system code come back.
            return BaseDal.FindAll("from ActionItemEntity where  SystemCode=:scode and ID in (:ids) ", qs);
        }
        /// <summary>
        /// 设置角色权限
        /// </summary>
        /// <param name="roleId"></param>
        public void SetRoleAction(int roleId, string scode, List<ActionItemEntity> list)
        {
            // Clearing must come first: AddPermissionType only inserts, and UpdatePermissionType
            // adds to the stored value, so leftover rows would be inserted again or added to a
            // second time.
            DeleteActionByRoleId(roleId, scode);

            foreach (ActionItemEntity action in list)
            {
                // Types 1 and 2 are stored with PermissionType 1; Type 0 starts at 0 so that its
                // leaves' keys can be summed onto it.
                if (action.Type == 2 || action.Type == 1)
                {
                    AddPermissionType(1, roleId, action.Id);
                }
                else if (action.Type == 0)
                {
                    AddPermissionType(0, roleId, action.Id);
                }
                else if (action.Type == 3)
                {
                    // Adds a leaf's key onto its parent's row, so the parent must come earlier in
                    // list; an update for a missing row is skipped. Example: a parent inserted at
                    // 0, followed by leaves with keys a and b, ends with PermissionType a + b.
                    UpdatePermissionType(action.ActionItemKey, roleId, action.Parentid);
                }
            }
        }
        /// <summary>
        /// 更改权限类型
        /// </summary>
        /// <param name="PermissionType"></param>
        /// <param name="roleId"></param>
        /// <param name="actionItemId"></param>
        public void UpdatePermissionType(int PermissionType, int roleId, int actionItemId)
        {
            // Reads the existing row; when the role has no row for this item, nothing is written.
            RoleActionItemEntity rae = GetActionIdById(roleId, actionItemId);//获取角色权限模型

            if (rae != null)
            {
                // The key is added rather than assigned, so the value sums every leaf processed
                // since the last delete.
                rae.PermissionType += PermissionType;
                RoleActionItemId roleActionItemId = new RoleActionItemId();
                roleActionItemId.RoleId = roleId;
                roleActionItemId.ActionItemId = actionItemId;
                rae.Aid = roleActionItemId;
                BllFactory.RoleActionItemBll.UpdateAction(rae);
            }
        }

        /// <summary>
        /// 通过角色ID和操作ID获取操作
        /// </summary>
        /// <returns></returns>
        public RoleActionItemEntity GetActionIdById(int roleId, int actionItemId)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="rid",SetValue=roleId.ToString(),SetType=typeof(int)},
                new QuerySetHelper() { SetName="aid",SetValue=actionItemId.ToString(),SetType=typeof(int)}
            };
            // The result is cast to the entity; UpdatePermissionType treats null as no row.
            return (RoleActionItemEntity)BaseDal.FindObject("from RoleActionItemEntity where Aid.RoleId=:rid and Aid.ActionItemId=:aid", qs);

        }
        /// <summary>
        /// 通过角色id，systemcode 获取actionItemId
        /// </summary>
        /// <returns></returns>
        private IList GetActionItemByRoleId(int roleId, string systemCode)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="scode",SetType=typeof(string),SetValue=systemCode},
                new QuerySetHelper() { SetName="rid",SetType=typeof(int),SetValue=roleId.ToString()}
            };
            // Returns the active items (ActiveIndicator=1) of the system code that the role holds,
            // without Type 2, ordered by Type.
            return BaseDal.FindAll("from ActionItemEntity where id in (select Aid.ActionItemId from RoleActionItemEntity  where Aid.RoleId=:rid) and Type<>2 and SystemCode=:scode and ActiveIndicator=1 order by Type ", qs);
        }
        private IList GetActionItemByRoleId(int roleId, int menuId)
        {
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="rid",SetType=typeof(int),SetValue=roleId.ToString()},
                new QuerySetHelper() { SetName="mid",SetType=typeof(int),SetValue=menuId.ToString()}
            };
            // Applies the same role filter narrowed to one Id: a non-empty result means the role
            // holds that item and it is not Type 2.
            return BaseDal.FindAll("from ActionItemEntity where id in (select Aid.ActionItemId from RoleActionItemEntity  where Aid.RoleId=:rid) and Type<>2 and Id=:mid", qs);
        }

        /// <summary>
        /// 通过userid systemcode 获取操作
        /// </summary>
        /// <returns></returns>
        public IList GetActionByUserId(int uid, string systemCode)
        {
            List<ActionItemEntity> aiList = new List<ActionItemEntity>();
            List<RoleEntity> roleList = new List<RoleEntity>();
            // Roles come from the user directly and from each user group, and group roles already
            // listed are skipped; the group branch runs only when user.Roles is not null.
            UserEntity user = BllFactory.UserBll.FindById(uid);
            if (user.Roles != null)
            {
                foreach (RoleEntity role in user.Roles)
                {
                    roleList.Add(role);
                }
            }
            if (user.UserGroups != null)
            {
                foreach (UserGroupEntity ug in user.UserGroups)
                {
                    if (user.Roles != null && ug.Roles.Count > 0)
                    {
                        foreach (RoleEntity role in ug.Roles)
                        {
                            if (!roleList.Contains(role))
                            {
                                roleList.Add(role);
                            }
                        }
                    }
                }
            }
            foreach (RoleEntity role in roleList)
            {
                // An item reached through several roles is added once, based on List.Contains on
                // the entity.
                foreach (ActionItemEntity ae in GetActionItemByRoleId(role.Id, systemCode))
                {
                    if (!aiList.Contains(ae))
                    {
                        aiList.Add(ae);
                    }
                }
            }
            return aiList;
        }

        /// <summary>
        /// 判断菜单id是否可以查看
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public bool IsCheckMenuId(int uid, int menuId)
        {
            // The search stops at the first role that holds the menu item; a user with no roles
            // gets false.
            bool flag = false;
            List<RoleEntity> roleList = GetRoleByUid(uid);
            foreach (RoleEntity role in roleList)
            {
                if (GetActionItemByRoleId(role.Id, menuId).Count > 0)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// 获取角色
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        private List<RoleEntity> GetRoleByUid(int uid)
        {
            // Gathers roles the same way as GetActionByUserId: direct roles first, then group
            // roles not yet in the list.
            List<RoleEntity> roleList = new List<RoleEntity>();
            UserEntity user = BllFactory.UserBll.FindById(uid);
            if (user.Roles != null)
            {
                foreach (RoleEntity role in user.Roles)
                {
                    roleList.Add(role);
                }
            }
            if (user.UserGroups != null)
            {
                foreach (UserGroupEntity ug in user.UserGroups)
                {
                    if (user.Roles != null && ug.Roles.Count > 0)
                    {
                        foreach (RoleEntity role in ug.Roles)
                        {
                            if (!roleList.Contains(role))
                            {
                                roleList.Add(role);
                            }
                        }
                    }
                }
            }
            return roleList;
        }
        /// <summary>
        /// 获取指定菜单项下，用户是否具有相应功能的权限
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="menuId"></param>
        /// <param name="aiEnum"></param>
        /// <returns></returns>
        public bool IsCheckAction(int uid, int menuId, ActionItemEnum aiEnum)
        {
            bool flag = false;
            List<RoleEntity> roleList = GetRoleByUid(uid);
            foreach (RoleEntity role in roleList)
            {
                // flag is overwritten for each role, so the result is true only if some role's
                // stored PermissionType passes the check; the 0 returned for a missing row goes
                // through the same test.
                flag = SystemIsActionItem.IsCheck((int)aiEnum, GetPermissionType(role.Id, menuId));
                if (flag)
                {
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// 获得新的节点代码
        /// </summary>
        /// <param name="systemcode"></param>
        /// <param name="ParentID"></param>
        /// <param name="Sort"></param>
        /// <returns></returns>
        public string GetNewCode(string systemcode, int parentID, ref int Sort)
        {
            // Code starts as systemcode with every "S" removed; for a child of an existing item it
            // is replaced by the parent's Code. Sort is reset to 1 on every call and is also
            // returned through ref.
            string Code = systemcode.Replace("S", "");
            string NewCode = "";
            Sort = 1;
            List<QuerySetHelper> qs = new List<QuerySetHelper>()
            {
                new QuerySetHelper() { SetName="scode",SetValue=systemcode,SetType=typeof(string)},
                new QuerySetHelper() { SetName="pid",SetValue=parentID.ToString(),SetType=typeof(int)}
            };
            // Reads max(Code) among the siblings; its first Code.Length characters are cut off and
            // the rest is parsed as the last sequence number. Example: parent Code "0102" with a
            // highest child of "010205" gives 5, so Sort is 6 and the result is "010206".
            object objID = BaseDal.FindObject("select max(Code) from ActionItemEntity where SystemCode=:scode and ParentID=:pid", qs);
            qs.Clear();
            qs.Add(new QuerySetHelper() { SetName = "id", SetValue = parentID.ToString(), SetType = typeof(int) });
            // The parent's Code is read on every call but used only when parentID is above 0; at
            // the top level, the stripped system code is the prefix.
            object objParentCode = BaseDal.FindObject("select Code from ActionItemEntity where ID=:id", qs);//获得上级单位编码

            if (parentID > 0)//非顶级单位
            {
                Code = objParentCode.ToString();
            }
            // With no sibling, Sort stays at 1, so the first child gets Code + "01".
            if (objID != null) Sort = Convert.ToInt32(objID.ToString().Remove(0, Code.Length)) + 1;

            // "d2" pads to at least two digits, so Sort 4 gives "04".
            NewCode = Code + Sort.ToString("d2"); //不足两位前面补零
            return NewCode;
        }
    }
}
