/*
 * Each test gets a fresh store from Db.Reset and a small S01 menu tree: menu M (type 1) holding
 * leaves A and B (type 0) and function F (type 2), plus a role that user u belongs to. Grants are
 * written through SetRoleAction as a list that mixes real items with unsaved Type 3 flag nodes,
 * whose ActionItemKey carries one permission bit under a leaf. The tests then read those grants
 * back through the permission checks, the menu lists and the permission tree. The tree's test name
 * pairs keys 1, 2, 4 and 8 with view, add, edit and delete, and a leaf's PermissionType is the sum
 * of its granted keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Menus and permissions of subsystem S01: menu M holds leaves A and B and function F.
    /// </summary>
    public class ActionItemTests
    {
        /// <summary>
        /// Set once in the constructor; xUnit builds a new instance per test, so every test starts
        /// from this same tree and role.
        /// </summary>
        private readonly ActionItemEntity menu, leafA, leafB, function;
        private readonly RoleEntity role;
        private readonly UserEntity user;

        public ActionItemTests()
        {
            Db.Reset();
            menu = AddItem("0101", 0, 1);
            leafA = AddItem("010101", menu.Id, 0);
            leafB = AddItem("010102", menu.Id, 0);
            function = AddItem("010103", menu.Id, 2);
            role = BllFactory.RoleBll.Insert(new RoleEntity { SystemCode = "S01", Name = "clerk", ActiveIndicator = true, ModifiedDate = DateTime.Now });
            // Inserted before u, so with ids restarting after Db.Reset this account gets id 1, the
            // literal user id passed to GetActionByRoleSystemCode below.
            BllFactory.UserBll.Insert(new UserEntity { LoginAccount = "admin", ActiveIndicator = true, ModifiedDate = DateTime.Now });
            // The Roles list links u to the role, so user-level checks see whatever SetRoleAction
            // grants the role.
            user = BllFactory.UserBll.Insert(new UserEntity { LoginAccount = "u", Name = "u", ActiveIndicator = true, ModifiedDate = DateTime.Now, Roles = new List<RoleEntity> { role } });
        }

        /// <summary>
        /// Codes grow by two digits per level (0101, then 010101 beneath it), the pattern
        /// GetNewCode is checked against below; the name simply repeats the code.
        /// </summary>
        private static ActionItemEntity AddItem(string code, int parentId, int type)
        {
            return BllFactory.ActionItemBll.Insert(new ActionItemEntity { Code = code, SystemCode = "S01", Parentid = parentId, Name = code, Type = type, ActiveIndicator = true, ModifiedDate = DateTime.Now });
        }

        /// <summary>
        /// Builds an unsaved permission node that names its leaf through Parentid and its bit
        /// through ActionItemKey; SetRoleAction accepts these alongside saved items.
        /// </summary>
        private static ActionItemEntity Flag(ActionItemEntity leaf, int key)
        {
            return new ActionItemEntity { Type = 3, Parentid = leaf.Id, ActionItemKey = key };
        }

        private void GrantViewAndEditOnA()
        {
            // Grants M and A with keys 1 and 4 only, so A's PermissionType is 1 + 4 = 5, while B
            // and F get nothing.
            BllFactory.ActionItemBll.SetRoleAction(role.Id, "S01", new List<ActionItemEntity> { menu, leafA, Flag(leafA, 1), Flag(leafA, 4) });
        }

        [Fact]
        public void SetRoleAction_grants_menus_and_permission_flags_that_the_checks_then_see()
        {
            GrantViewAndEditOnA();
            IActionItemBll bll = BllFactory.ActionItemBll;
            Assert.Equal(5, bll.GetPermissionType(role.Id, leafA.Id));
            // Select and Update pass and Add fails, following keys 1 (view) and 4 (edit) granted
            // and key 2 (add) absent.
            Assert.True(bll.IsCheckAction(user.Id, leafA.Id, ActionItemEnum.Select));
            Assert.True(bll.IsCheckAction(user.Id, leafA.Id, ActionItemEnum.Update));
            Assert.False(bll.IsCheckAction(user.Id, leafA.Id, ActionItemEnum.Add));
            Assert.False(bll.IsCheckAction(user.Id, leafB.Id, ActionItemEnum.Select));
            // Menu access follows the grant list: M was granted, and B was not.
            Assert.True(bll.IsCheckMenuId(user.Id, menu.Id));
            Assert.False(bll.IsCheckMenuId(user.Id, leafB.Id));
            // Flag nodes are not returned as items: only M and A come back, both for the user and
            // for the role.
            Assert.Equal(new[] { menu.Id, leafA.Id }, bll.GetActionByUserId(user.Id, "S01").Cast<ActionItemEntity>().Select(a => a.Id).OrderBy(i => i));
            Assert.Equal(new[] { menu.Id, leafA.Id }, bll.GetActionItemEntityByRoleId(role.Id).Select(a => a.Id).OrderBy(i => i));
            Assert.Equal(5, bll.GetActionIdById(role.Id, leafA.Id).PermissionType);
        }

        [Fact]
        public void SetRoleAction_again_replaces_the_roles_permissions()
        {
            GrantViewAndEditOnA();
            // The second grant list holds only B with key 8 (delete), and A's earlier grant is
            // dropped rather than merged.
            BllFactory.ActionItemBll.SetRoleAction(role.Id, "S01", new List<ActionItemEntity> { leafB, Flag(leafB, 8) });
            Assert.Equal(0, BllFactory.ActionItemBll.GetPermissionType(role.Id, leafA.Id));
            Assert.Equal(8, BllFactory.ActionItemBll.GetPermissionType(role.Id, leafB.Id));
            // M is not in the new list and is not inferred from the granted child B, so the user
            // loses the menu.
            Assert.False(BllFactory.ActionItemBll.IsCheckMenuId(user.Id, menu.Id));
        }

        [Fact]
        public void Permission_tree_adds_view_add_edit_delete_under_each_leaf_checked_from_its_permission_type()
        {
            GrantViewAndEditOnA();
            List<ActionItemEntity> tree = BllFactory.ActionItemBll.GetActionByRoleSystemCode(role.Id, "S01", 1).Cast<ActionItemEntity>().ToList();
            // 4 real items plus 4 flag nodes for each of the two leaves; F, a function rather than
            // a leaf, gets no flag nodes.
            Assert.Equal(4 + 8, tree.Count);
            Assert.True(tree.Single(a => a.Id == menu.Id).IsCheck);
            Assert.False(tree.Single(a => a.Id == function.Id).IsCheck);
            var flagsOfA = tree.Where(a => a.Type == 3 && a.Parentid == leafA.Id).ToDictionary(a => a.ActionItemKey, a => a.IsCheck);
            Assert.Equal(new Dictionary<int, bool> { { 1, true }, { 2, false }, { 4, true }, { 8, false } }, flagsOfA);
            // Flag nodes get synthetic ids 10000 + leafId * 10 + key; for example leaf id 2 with
            // key 4 gives 10024.
            Assert.Equal(10000 + leafA.Id * 10 + 4, tree.Single(a => a.Type == 3 && a.Parentid == leafA.Id && a.ActionItemKey == 4).Id);
            Assert.DoesNotContain(tree, a => a.Type == 3 && a.Parentid == leafB.Id && a.IsCheck);
        }

        [Fact]
        public void Permission_nodes_of_top_level_leaves_get_ids_of_their_own()
        {
            // Two more parentless leaves give the tree flag nodes under top-level items as well,
            // and the assertion requires that no synthetic id repeats.
            AddItem("02", 0, 0);
            AddItem("03", 0, 0);
            var ids = BllFactory.ActionItemBll.GetActionByRoleSystemCode(role.Id, "S01", 1).Cast<ActionItemEntity>().Select(a => a.Id).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        [Fact]
        public void Permission_tree_of_another_user_holds_only_the_items_of_that_users_roles()
        {
            GrantViewAndEditOnA();
            // Passing u's id instead of 1 limits the tree to items u's roles hold, so B and F drop
            // out.
            var ids = BllFactory.ActionItemBll.GetActionByRoleSystemCode(role.Id, "S01", user.Id).Cast<ActionItemEntity>().Where(a => a.Type != 3).Select(a => a.Id);
            Assert.Equal(new[] { menu.Id, leafA.Id }, ids.OrderBy(i => i));
        }

        [Fact]
        public void Children_leave_out_functions_and_the_tree_is_at_most_three_levels_deep()
        {
            IActionItemBll bll = BllFactory.ActionItemBll;
            // F is left out because it is a function, so only the two leaves are children of M.
            Assert.Equal(new[] { leafA.Id, leafB.Id }, bll.GetAllByParentID(menu.Id, "S01").Cast<ActionItemEntity>().Select(a => a.Id).OrderBy(i => i));
            Assert.True(bll.IsParent(menu.Id));
            Assert.False(bll.IsParent(leafA.Id));
            // Adding a child is allowed under levels one and two and refused under a third-level
            // item, which keeps the tree at most three deep.
            Assert.True(bll.IsParentAdd(menu.Id));
            Assert.True(bll.IsParentAdd(leafA.Id));
            ActionItemEntity third = AddItem("01010101", leafA.Id, 0);
            Assert.False(bll.IsParentAdd(third.Id));
        }

        [Fact]
        public void GetNewCode_numbers_after_the_largest_sibling_or_starts_at_01()
        {
            int sort = 0;
            // Top level under S01 follows 0101, so the result is 0102 with sort 2; under M it
            // follows 010103 with sort 4; A has no children, so 01 is appended with sort 1; S02
            // has no items and starts at 0201.
            Assert.Equal("0102", BllFactory.ActionItemBll.GetNewCode("S01", 0, ref sort));
            Assert.Equal(2, sort);
            Assert.Equal("010104", BllFactory.ActionItemBll.GetNewCode("S01", menu.Id, ref sort));
            Assert.Equal(4, sort);
            Assert.Equal("01010101", BllFactory.ActionItemBll.GetNewCode("S01", leafA.Id, ref sort));
            Assert.Equal(1, sort);
            Assert.Equal("0201", BllFactory.ActionItemBll.GetNewCode("S02", 0, ref sort));
        }

        [Fact]
        public void Items_of_a_subsystem_by_code_and_by_id_list()
        {
            BllFactory.ActionItemBll.Insert(new ActionItemEntity { Code = "0201", SystemCode = "S02", Name = "other", Type = 1, ModifiedDate = DateTime.Now });
            IActionItemBll bll = BllFactory.ActionItemBll;
            // The S02 item inserted above is excluded, so only S01's four items count.
            Assert.Equal(4, bll.GetActionIdByScode("S01").Count);
            Assert.Equal(4, bll.GetAllByScode("S01").Count);
            // Ids with no matching S01 item, such as 9999, are dropped from the result.
            Assert.Equal(new[] { leafB.Id }, bll.GetAllByScode("S01", new List<int> { leafB.Id, 9999 }).Cast<ActionItemEntity>().Select(a => a.Id));
        }

        [Fact]
        public void DeleteActionByRoleId_of_a_subsystem_removes_only_its_links()
        {
            Db.UseSqlServer();
            GrantViewAndEditOnA();
            // Links the role to item id 999, which is no S01 item, so the subsystem-scoped delete
            // must leave it.
            BllFactory.ActionItemBll.AddPermissionType(1, role.Id, 999);
            BllFactory.ActionItemBll.DeleteActionByRoleId(role.Id, "S01");
            Assert.Equal(new[] { 999 }, BllFactory.RoleBll.GetActionItmeByRoleId(role.Id).Cast<int>());
        }

        [Fact]
        public void DeleteActionByRoleId_removes_all_the_roles_links()
        {
            GrantViewAndEditOnA();
            // Without a system code every link of the role goes, including those outside S01.
            BllFactory.ActionItemBll.DeleteActionByRoleId(role.Id);
            Assert.Empty(BllFactory.RoleBll.GetActionItmeByRoleId(role.Id));
        }
    }
}
