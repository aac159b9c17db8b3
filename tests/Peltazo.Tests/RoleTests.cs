/*
 * Tests role lookups by system code and district, and role SaveAll. The SaveAll test shows that
 * deleting a role also removes its rows in S00_RoleActionItems, while the other roles' links stay.
 */
using System;
using System.Linq;
using Ext.Net;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    public class RoleTests
    {
        public RoleTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Every role is created active, so the lookups below filter only by system code and
        /// district.
        /// </summary>
        private static RoleEntity AddRole(string name, string systemCode, int districtId)
        {
            return BllFactory.RoleBll.Insert(new RoleEntity { Name = name, SystemCode = systemCode, DistrictID = districtId, ActiveIndicator = true, ModifiedDate = DateTime.Now });
        }

        [Fact]
        public void Roles_by_system_code_and_district()
        {
            AddRole("a", "S01", 1);
            AddRole("b", "S01", 2);
            AddRole("c", "S02", 1);
            Assert.Equal(new[] { "a", "b" }, BllFactory.RoleBll.GetRoleBySystemCode("S01").Cast<RoleEntity>().Select(r => r.Name).OrderBy(n => n));
            // The district argument narrows S01 down to district 2.
            Assert.Equal(new[] { "b" }, BllFactory.RoleBll.GetRoleBySystemCode("S01", 2).Cast<RoleEntity>().Select(r => r.Name));
        }

        [Fact]
        public void SaveAll_deletes_a_roles_action_links_before_the_role()
        {
            RoleEntity kept = AddRole("kept", "S01", 1);
            RoleEntity dropped = AddRole("dropped", "S01", 1);
            // The third argument is the action item ID that GetActionItmeByRoleId returns. dropped
            // gets items 5 and 6.
            BllFactory.ActionItemBll.AddPermissionType(1, kept.Id, 5);
            BllFactory.ActionItemBll.AddPermissionType(1, dropped.Id, 5);
            BllFactory.ActionItemBll.AddPermissionType(3, dropped.Id, 6);
            Assert.Equal(new[] { 5, 6 }, BllFactory.RoleBll.GetActionItmeByRoleId(dropped.Id).Cast<int>().OrderBy(i => i));

            var changes = new ChangeRecords<RoleEntity>();
            kept.Name = "renamed";
            changes.Updated.Add(kept);
            changes.Created.Add(new RoleEntity { Name = "new", SystemCode = "S01", ModifiedDate = DateTime.Now });
            changes.Deleted.Add(dropped);
            BllFactory.RoleBll.SaveAll(changes);

            Assert.Equal(new[] { "new", "renamed" }, BllFactory.RoleBll.GetRoleBySystemCode("S01").Cast<RoleEntity>().Select(r => r.Name).OrderBy(n => n));
            // One link is left: kept's item 5. dropped's two links were removed with the role.
            Assert.Equal(1L, Convert.ToInt64(Db.Scalar("select count(*) from S00_RoleActionItems")));
        }
    }
}
