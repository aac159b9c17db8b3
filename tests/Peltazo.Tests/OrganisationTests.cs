/*
 * Tests the district tree and the department rules through BllFactory. Each test rebuilds the same
 * five districts described in the class summary, so the expected IDs, depths and codes stay fixed.
 * The checks cover child and descendant lookups, the depth limit on adding children, code
 * uniqueness and generation of the next code, and department filters by district and condition.
 */
using System;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Districts 1 (code 33) > 2 (3301) > 3 (330101) > 4 (33010101), and 5 (3302) under 1.
    /// </summary>
    public class OrganisationTests
    {
        /// <summary>
        /// Built again for each test by the constructor, after the tables are emptied.
        /// </summary>
        private readonly DistrictEntity root, child, grandchild, level4, sibling;

        public OrganisationTests()
        {
            Db.Reset();
            // A ParentID of 0 marks the top of the tree.
            root = AddDistrict("33", 0);
            child = AddDistrict("3301", root.Id);
            grandchild = AddDistrict("330101", child.Id);
            level4 = AddDistrict("33010101", grandchild.Id);
            sibling = AddDistrict("3302", root.Id);
        }

        private static DistrictEntity AddDistrict(string code, int parentId)
        {
            return BllFactory.DistrictBll.Insert(new DistrictEntity { Code = code, ParentID = parentId });
        }

        /// <summary>
        /// Sorts the IDs so that comparisons do not depend on query order.
        /// </summary>
        private static int[] Ids(System.Collections.IList list)
        {
            return list.Cast<DistrictEntity>().Select(d => d.Id).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void Districts_by_parent_with_children_and_two_levels_below()
        {
            Assert.Equal(new[] { child.Id, sibling.Id }, Ids(BllFactory.DistrictBll.GetDistrictByParentID(root.Id)));
            // Includes the district itself and its direct children, but not grandchildren.
            Assert.Equal(new[] { root.Id, child.Id, sibling.Id }, Ids(BllFactory.DistrictBll.GetSubDistrictByID(root.Id)));
            // Returns the whole subtree down to level 4.
            Assert.Equal(new[] { root.Id, child.Id, grandchild.Id, level4.Id, sibling.Id }, Ids(BllFactory.DistrictBll.GetAllSubDistrictByID(root.Id)));
        }

        [Fact]
        public void District_depth_limit_code_uniqueness_and_new_codes()
        {
            IDistrictBll bll = BllFactory.DistrictBll;
            // A child may be added under level 3 but not under level 4.
            Assert.True(bll.IsParentAdd(grandchild.Id));
            Assert.False(bll.IsParentAdd(level4.Id));
            // Without an ID, IsAdd is false whenever the code already exists.
            Assert.False(bll.IsAdd("3301"));
            Assert.True(bll.IsAdd("3303"));
            // With an ID, the district that already has the code may keep it, but another district
            // may not take it.
            Assert.True(bll.IsAdd("3301", child.Id));
            Assert.False(bll.IsAdd("3301", sibling.Id));
            int sort = 0;
            // Root's children use 3301 and 3302, so the next code is 3303. sort is passed by ref
            // and comes back as 4.
            Assert.Equal("3303", bll.GetNewCode(root.Id, ref sort));
            Assert.Equal(4, sort);
            sort = 0;
            // sibling has no children, so its first child code is its own code followed by "01",
            // and sort is left at 0.
            Assert.Equal("330201", bll.GetNewCode(sibling.Id, ref sort));
            Assert.Equal(0, sort);
        }

        [Fact]
        public void Departments_by_district_condition_and_depth()
        {
            var top = BllFactory.DepartmentBll.Insert(new DepartmentEntity { Name = "top", District = root, ModifiedDate = DateTime.Now });
            var mid = BllFactory.DepartmentBll.Insert(new DepartmentEntity { Name = "mid", Parentid = top.Id, District = root, ModifiedDate = DateTime.Now });
            var low = BllFactory.DepartmentBll.Insert(new DepartmentEntity { Name = "low", Parentid = mid.Id, District = child, DeptType = 1, ModifiedDate = DateTime.Now });
            IDepartmentBll bll = BllFactory.DepartmentBll;
            Assert.Equal(new[] { "mid", "top" }, bll.GetDepartmentByDistrictId(root.Id).Cast<DepartmentEntity>().Select(d => d.Name).OrderBy(n => n));
            // The condition is appended as raw SQL text, so it begins with " and".
            Assert.Equal(new[] { "low" }, bll.GetDeptsByCondition(" and DeptType=1").Cast<DepartmentEntity>().Select(d => d.Name));
            // An empty condition returns all three departments.
            Assert.Equal(3, bll.GetDeptsByCondition("").Count);
            Assert.True(bll.IsParentAdd(mid.Id));
            // low is three levels deep, so nothing may be added under it.
            Assert.False(bll.IsParentAdd(low.Id));
        }
    }
}
