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
        public UserTests()
        {
            Db.Reset();
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }

        private static UserEntity AddUser(string login, bool active = true, bool locked = false)
        {
            return BllFactory.UserBll.Insert(new UserEntity { LoginAccount = login, Password = "secret", Name = login, ActiveIndicator = active, IsLocked = locked, ModifiedDate = DateTime.Now });
        }

        [Fact]
        public void LoginUser_accepts_the_salted_hash_of_the_stored_password()
        {
            AddUser("alice");
            string message = null;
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
            message = null;
            Assert.Null(BllFactory.UserBll.LoginUser("bob", Md5("salt" + "wrong"), "salt", ref message));
            Assert.Equal("LoginFailed", message);
        }
    }
}
