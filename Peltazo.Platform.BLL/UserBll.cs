/*
 * Handles user lookup, login checking, login-name uniqueness checks, batched saving per subsystem
 * and menu-permission lookup, on top of the generic base logic class. Most queries are HQL strings
 * with named parameters, each bound from a QuerySetHelper list passed to BaseDal. The permission
 * lookup instead sends raw SQL through a stored procedure and reads back a DataTable. LoginUser
 * depends on GetUserByName, and GetUserBySystemCode passes its results through GetNewList. SaveAll
 * applies updates, then inserts, then per-subsystem removals, and reports any exception only
 * through its false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using System.Collections;
using System.Web.Security;
using Ext.Net;
using System.Data;


namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// User类业务逻辑实现类
    /// </summary>
    public class UserBll : BaseBll<UserEntity, int>, IUserBll
    {
        #region 自定义方法
        /// <summary>
        /// 根据用户登录名查找对应的用户对象
        /// </summary>
        /// <param name="userName">用户登录名</param>
        public UserEntity GetUserByName(string userName)
        {
            // Each QuerySetHelper binds one named HQL parameter, so SetName must match the
            // ":userName" placeholder in the query string.
            List<QuerySetHelper> l = new List<QuerySetHelper>();
            l.Add(new QuerySetHelper { SetName = "userName", SetType = typeof(string), SetValue = userName });

            // LoginUser treats a null result here as an unknown account.
            return BaseDal.FindByQuery("from UserEntity where LoginAccount=:userName", l);
        }

        /// <summary>
        /// 用户登录校验方法
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="salt">加密盐值</param>
        /// <param name="message">輸出消息参数</param>
        /// <returns>当前登录用户对象</returns>
        public UserEntity LoginUser(string userName, string passWord, string salt, ref string message)
        {
            // Checks run in a fixed order: existence, active flag, lock flag, then password. A
            // disabled account therefore reports UserHasDisable even when the password is also
            // wrong.
            UserEntity user = GetUserByName(userName);

            if (user == null)
            {
                // An unknown user and a wrong password produce the same message.
                message = "LoginFailed";
                return null;
            }

            if (!user.ActiveIndicator)
            {
                message = "UserHasDisable";
                return null;
            }

            if (user.IsLocked)
            {
                message = "UserHasLocked";
                return null;
            }

            // The expected value is the MD5 of the salt followed by the stored Password, as
            // uppercase hex. For salt "ab" and stored "x", the hashed string is "abx". The caller
            // must send that same digest, in any letter case, because only the input is
            // uppercased.
            string pass = FormsAuthentication.HashPasswordForStoringInConfigFile(salt + user.Password, "md5");

            if (passWord.ToUpper() == pass)
            {
                return user;
            }
            else
            {
                message = "LoginFailed";
                return null;
            }
        }

        /// <summary>
        /// 通过子系统编码查找用户
        /// </summary>
        /// <param name="systemCode">Char24</param>
        /// <returns>IList<UserEntity></returns>
        public IList GetUserBySystemCode(string systemCode)
        {
            List<QuerySetHelper> l = new List<QuerySetHelper>();
            l.Add(new QuerySetHelper { SetType = typeof(string), SetName = "scode", SetValue = systemCode });

            // The fetch join loads SystemCodes together with each user, and the where clause keeps
            // only users that have a code equal to scode.
            return GetNewList(BaseDal.FindAll("from UserEntity as u inner join fetch  u.SystemCodes as sc where sc.SystemCode=:scode", l));
        }

        /// <summary>
        /// Changes the entities in place and returns the same list object. It appends a marker to
        /// the Name of each inactive user so that lists show them as disabled.
        /// </summary>
        private IList GetNewList(IList list)
        {
            foreach (UserEntity u in list)
            {
                if (!u.ActiveIndicator)
                {
                    u.Name += "(已禁用)";
                }
            }

            return list;
        }

        /// <summary>
        /// 判断是否可以添加，该登录名是否已存在
        /// </summary>
        /// <param name="name">登录名</param>
        /// <returns></returns>
        public bool IsAdd(string name)
        {
            List<QuerySetHelper> l = new List<QuerySetHelper>();
            l.Add(new QuerySetHelper { SetName = "name", SetType = typeof(string), SetValue = name });

            // Any existing account with this login name makes the name unavailable.
            UserEntity entity = BaseDal.FindByQuery("from UserEntity where LoginAccount=:name", l);
            if (entity != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 判断是否可以更新，该登录名是否已存在
        /// </summary>
        /// <param name="name">登录名</param>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public bool IsAdd(string name, int id)
        {
            List<QuerySetHelper> l = new List<QuerySetHelper>();
            l.Add(new QuerySetHelper { SetName = "name", SetType = typeof(string), SetValue = name });
            // Excludes the record being edited, so a user who keeps their own login name still
            // counts as available.
            l.Add(new QuerySetHelper { SetName = "Id", SetType = typeof(int), SetValue = id.ToString() });

            UserEntity entity = BaseDal.FindByQuery("from UserEntity where LoginAccount=:name and Id<>:Id", l);
            if (entity != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 保存，来自多个Cnway.Query插件的共用。由前台控件带出以保存的实体的Controller具体调用。
        /// </summary>
        /// <param name="entities">受影响的实体范围</param>
        /// <param name="systemCode">子系统编码</param>
        /// <returns>布尔值，表示保存结果</returns>
        public bool SaveAll(ChangeRecords<UserEntity> entities, string systemCode)
        {
            // result stays true only if every update, insert and removal completes. Any exception
            // leaves the loops and returns false without rethrowing.
            bool result = true;
            try
            {
                //循环受影响的实体范围
                foreach (UserEntity updatedEntity in entities.Updated)
                {
                    //保存修改
                    Update(updatedEntity);
                }

                // Inserts run only after all updates have been made.
                foreach (UserEntity insertEntity in entities.Created)
                {
                    //保存新建的实体
                    Insert(insertEntity);
                }

                //移除所有的删除用户
                foreach (UserEntity removeEntity in entities.Deleted)
                {
                    // A user is deleted outright only when its single subsystem code equals
                    // systemCode. In every other case it is updated with the codes that remain.
                    // For example, codes {A,B} removed from A keep {B} and update; codes {A}
                    // removed from A delete; no codes updates with an empty list.
                    bool isDelete = false;
                    List<SystemSettingEntity> systemCodeList = new List<SystemSettingEntity>();
                    //Load的方式是真正意义上的根据主键查询，数据直接来自缓存或数据库。IQuery方式只是执行了一个查询，数据是从作用域Session中取得的，所以
                    //将不能做真正的根据主键查询，另外还需注意EntityNotFoundException的处理。
                    UserEntity original = BaseDal.FindById(removeEntity.Id);

                    //判断当前用户是否存在子系统码
                    if ((original.SystemCodes != null) && ((original.SystemCodes.Count) > 0))
                    {
                        //循环查询用户的子系统码
                        foreach (SystemSettingEntity systemCodes in original.SystemCodes)
                        {
                            //如果用户的子系统码只有一个,则删除
                            if ((original.SystemCodes.Count == 1) && (systemCodes.SystemCode == systemCode))
                            {
                                isDelete = true;
                            }
                            else
                            {
                                if (systemCodes.SystemCode != systemCode)
                                {
                                    //不是当前子系统码添加进集合
                                    systemCodeList.Add(systemCodes);
                                }
                                // isDelete is reassigned on each pass, so it can only end true
                                // when the collection has exactly one entry.
                                isDelete = false;
                            }
                        }
                    }

                    //当前用户对象存储剩余的子系统码
                    original.SystemCodes = systemCodeList;

                    //是否删除当前子系统的用户
                    if (isDelete)
                    {
                        BaseDal.Delete(original);
                    }
                    else
                    {
                        BaseDal.Update(original);
                    }
                }
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// 根据用户ID查询该用户被授权菜单的菜单ID
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public List<int> GetActionItemIDsByUserID(int UserID)
        {
            List<int> list = new List<int>();
            List<QuerySetHelper> l = new List<QuerySetHelper>();

            // Role IDs come from both the user's direct roles and the roles of the user's groups.
            // An action item granted by several roles appears once per granting row, so the
            // returned list can hold duplicates.
            string sql = string.Format(@"select ActionItemId from S00_RoleActionItems where RoleId in (select RoleID from S00_UserRoles where UserID={0} union Select RoleId from S00_UserGroupRoles a inner join S00_UserGroupUsers b on a.UserGroupID=b.UserGroupID where b.UserID={0})", UserID);

            l.Add(new QuerySetHelper { SetName = "sql", SetType = typeof(string), SetValue = sql });
            // The SQL text is passed as the "sql" parameter to the pro_ExecSql stored procedure,
            // and the rows come back as a DataTable.
            DataTable dt = BaseDal.GetDataByProudure(ref l, "pro_ExecSql");

            foreach (DataRow dr in dt.Rows)
            {
                // Each row's ActionItemId column is converted to int in row order.
                list.Add(Convert.ToInt32(dr["ActionItemId"]));
            }

            return list;
        }

        #endregion
    }
}
