/*
 * Tests the user business layer through BllFactory against a real database that Db resets before
 * each test: login checks, login-name uniqueness, users listed per subsystem, bulk delete via
 * SaveAll, and action item ids gathered from roles. Each test seeds rows either through the Bll
 * calls themselves or through raw SQL in Db.Execute, then checks the Bll results and reads the
 * tables back with Db.Scalar. The client hash sent to LoginUser is built here as MD5 of the salt
 * followed by the plain password.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    public class UserTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Db.Reset runs before each one and no test
        /// sees another's rows.
        /// </summary>
        public UserTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Returns the 32-character uppercase hex MD5 of the UTF-8 bytes of the text, since "X2"
        /// gives two uppercase digits per byte.
        /// </summary>
        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Every seeded user gets the plain password "secret", which the login tests hash together
        /// with the salt.
        /// </summary>
        private static UserEntity AddUser(string login, bool active = true, bool locked = false)
        {
            return BllFactory.UserBll.Insert(new UserEntity { LoginAccount = login, Password = "secret", Name = login, ActiveIndicator = active, IsLocked = locked, ModifiedDate = DateTime.Now });
        }

        [Fact]
        public void LoginUser_accepts_the_salted_hash_of_the_stored_password()
        {
            AddUser("alice");
            string message = null;
            // The hash is lowercased here, while the other test passes the uppercase form.
            UserEntity user = BllFactory.UserBll.LoginUser("alice", Md5("salt" + "secret").ToLower(), "salt", ref message);
            Assert.Equal("alice", user.LoginAccount);
            Assert.Null(message);
        }

        [Fact]
        public void LoginUser_refuses_unknown_disabled_locked_and_wrong_password()
        {
            AddUser("bob");
            AddUser("carol", active: false);
            AddUser("dave", locked: true);
            string hash = Md5("salt" + "secret");
            string message = null;
            Assert.Null(BllFactory.UserBll.LoginUser("nobody", hash, "salt", ref message));
            Assert.Equal("LoginFailed", message);
            Assert.Null(BllFactory.UserBll.LoginUser("carol", hash, "salt", ref message));
            Assert.Equal("UserHasDisable", message);
            Assert.Null(BllFactory.UserBll.LoginUser("dave", hash, "salt", ref message));
            Assert.Equal("UserHasLocked", message);
            // Cleared so the last assertion checks a value set by this call, not the
            // "UserHasLocked" left by the previous one.
            message = null;
            Assert.Null(BllFactory.UserBll.LoginUser("bob", Md5("salt" + "wrong"), "salt", ref message));
            Assert.Equal("LoginFailed", message);
        }

        [Fact]
        public void Login_names_are_unique_and_found_by_name()
        {
            UserEntity alice = AddUser("alice");
            Assert.False(BllFactory.UserBll.IsAdd("alice"));
            Assert.True(BllFactory.UserBll.IsAdd("bob"));
            // Passing the user's own id excludes that user, so re-saving it under its current name
            // is allowed; any other id counts as a clash.
            Assert.True(BllFactory.UserBll.IsAdd("alice", alice.Id));
            Assert.False(BllFactory.UserBll.IsAdd("alice", alice.Id + 1));
            Assert.Equal(alice.Id, BllFactory.UserBll.GetUserByName("alice").Id);
            Assert.Null(BllFactory.UserBll.GetUserByName("bob"));
        }

        [Fact]
        public void Each_Bll_call_starts_on_a_session_cleared_of_earlier_calls()
        {
            var lims = new SystemSettingEntity { SystemCode = "S01", SystemName = "LIMS", ActiveIndicator = true };
            BllFactory.SystemSettingBll.Insert(lims);
            UserEntity li = AddUser("Li", active: false);
            li.SystemCodes = new System.Collections.Generic.List<SystemSettingEntity> { lims };
            BllFactory.UserBll.Update(li);
            // Run twice: if the entity from the first call were carried into the second, the
            // disabled suffix would be appended again and Name would no longer match.
            for (int i = 0; i < 2; i++)
                Assert.Equal("Li(已禁用)", BllFactory.UserBll.GetUserBySystemCode("S01").Cast<UserEntity>().Single().Name);
            AddUser("Wu");
            // The suffix only decorates the returned objects; the later insert for Wu must not
            // flush that changed Name into the table.
            Assert.Equal("Li", Db.Scalar("select Name from S00_Users where ID=@p0", li.Id));

            ConfigEntity config = BllFactory.ConfigBll.Insert(new ConfigEntity { ConfigKey = "k" });
            // A new config reads as not shown, and FindAll must return the updated flag after
            // UpdateIsShow rather than a stale copy.
            Assert.False(((ConfigEntity)BllFactory.ConfigBll.FindAll()[0]).IsShow);
            BllFactory.ConfigBll.UpdateIsShow(config.ID, true);
            Assert.True(((ConfigEntity)BllFactory.ConfigBll.FindAll()[0]).IsShow);
        }

        [Fact]
        public void Users_of_a_subsystem_mark_the_disabled_and_SaveAll_drops_the_subsystem()
        {
            var lims = new SystemSettingEntity { SystemCode = "S01", SystemName = "LIMS", ActiveIndicator = true };
            var oa = new SystemSettingEntity { SystemCode = "S02", SystemName = "OA", ActiveIndicator = true };
            BllFactory.SystemSettingBll.Insert(lims);
            BllFactory.SystemSettingBll.Insert(oa);
            UserEntity both = AddUser("both");
            both.SystemCodes = new System.Collections.Generic.List<SystemSettingEntity> { lims, oa };
            BllFactory.UserBll.Update(both);
            UserEntity only = AddUser("only", active: false);
            only.SystemCodes = new System.Collections.Generic.List<SystemSettingEntity> { lims };
            BllFactory.UserBll.Update(only);

            var names = BllFactory.UserBll.GetUserBySystemCode("S01").Cast<UserEntity>().Select(u => u.Name).OrderBy(n => n).ToList();
            Assert.Equal(new[] { "both", "only(已禁用)" }, names);

            var changes = new Ext.Net.ChangeRecords<UserEntity>();
            changes.Deleted.Add(new UserEntity { Id = both.Id });
            changes.Deleted.Add(new UserEntity { Id = only.Id });
            // Deleting under S01 removes only the S01 links: "both" keeps its S02 link and
            // survives, while "only" loses its sole link and its user row.
            Assert.True(BllFactory.UserBll.SaveAll(changes, "S01"));

            Assert.Equal(1L, Convert.ToInt64(Db.Scalar("select count(*) from S00_Users")));
            Assert.Equal("S02", Db.Scalar("select SystemCode from S00_UserSystems where UserID=@p0", both.Id));
            Assert.Equal(0L, Convert.ToInt64(Db.Scalar("select count(*) from S00_UserSystems where UserID=@p0", only.Id)));
        }

        [Fact]
        public void Action_item_ids_of_a_user_come_from_direct_and_group_roles()
        {
            UserEntity user = AddUser("erin");
            Db.Execute("insert into S00_UserRoles values (@p0, @p1)", user.Id, 10);
            Db.Execute("insert into S00_UserGroupUsers values (@p0, @p1)", 7, user.Id);
            Db.Execute("insert into S00_UserGroupRoles values (@p0, @p1)", 7, 20);
            // Role 30 is linked to neither the user nor group 7, so item 300 must not appear; 100
            // comes from the direct role 10 and 200 from group role 20.
            Db.Execute("insert into S00_RoleActionItems values (@p0, @p1, @p2), (@p3, @p4, @p5), (@p6, @p7, @p8)", 10, 100, 0, 20, 200, 0, 30, 300, 0);
            Assert.Equal(new[] { 100, 200 }, BllFactory.UserBll.GetActionItemIDsByUserID(user.Id).OrderBy(i => i).ToArray());

            Func<long> connections = () => Convert.ToInt64(Db.Scalar("select count(*) from information_schema.processlist"));
            long before = connections();
            for (int i = 0; i < 10; i++)
                BllFactory.UserBll.GetActionItemIDsByUserID(user.Id);
            // Ten calls may add at most two connections to the server's process list, so each call
            // must release or reuse its connection.
            Assert.InRange(connections() - before, 0, 2);
        }
    }
}
