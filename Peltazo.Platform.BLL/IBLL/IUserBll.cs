/*
 * Adds int-keyed UserEntity calls to IBaseBll, among them login, name checks and a SaveAll
 * overload that takes systemCode and returns a bool.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Net;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IUserBll : IBaseBll<UserEntity, int>
    {
        UserEntity GetUserByName(string userName);

        /// <summary>
        /// message is ref, so the Bll can return text alongside the user, and BllFactory's proxy
        /// copies it back to the caller.
        /// </summary>
        UserEntity LoginUser(string userName, string passWord, string salt, ref string message);

        IList GetUserBySystemCode(string systemCode);

        bool IsAdd(string name);

        bool IsAdd(string name, int id);

        bool SaveAll(ChangeRecords<UserEntity> entities, string systemCode);

        List<int> GetActionItemIDsByUserID(int UserID);
    }
}
