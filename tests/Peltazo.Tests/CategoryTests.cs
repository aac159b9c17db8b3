/*
 * A fresh six-node category tree is built per test, and the read methods of GeneralCategorieBll
 * are checked against it: the ordering of the tree and child lists, search under a category,
 * lookups by code or name, code uniqueness, and depth limits. The ids in the class summary follow
 * insert order after Db.Reset.
 */
using System;
using System.Data;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Categories: R(1) holds A(2, sort 2) and B(3, sort 1); B holds B1(4, "blue") and B2(5); A holds A1(6).
    /// </summary>
    public class CategoryTests
    {
        /// <summary>
        /// Insert order fixes the ids in the summary, and the sort values are chosen against that
        /// order: A gets 2 and B gets 1, so any list ordered by Sort puts B first.
        /// </summary>
        public CategoryTests()
        {
            Db.Reset();
            Add("R", "root", 0, 0);
            Add("A", "apple", 1, 2);
            Add("B", "berry", 1, 1);
            Add("B1", "blue", 3, 1);
            Add("B2", "black", 3, 2);
            Add("A1", "acid", 2, 1);
        }

        private static GeneralCategorieEntity Add(string code, string name, int parentId, int sort)
        {
            return BllFactory.GeneralCategorieBll.Insert(new GeneralCategorieEntity { Code = code, Name = name, Parentid = parentId, Sort = sort, ActiveIndicator = true, ModifiedDate = DateTime.Now });
        }

        /// <summary>
        /// Both overloads reduce a result to its codes, one for entity lists and one for DataTable
        /// rows with a Code column.
        /// </summary>
        private static string[] Codes(System.Collections.IList list)
        {
            return list.Cast<GeneralCategorieEntity>().Select(c => c.Code).ToArray();
        }

        private static string[] Codes(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => (string)r["Code"]).ToArray();
        }

        [Fact]
        public void TreeGeneralCategories_puts_each_child_right_after_its_parent()
        {
            IGeneralCategorieBll bll = BllFactory.GeneralCategorieBll;
            // The root R itself is not listed, and each parent is followed by its children; with
            // false only the named node B comes back, without its subtree.
            Assert.Equal(new[] { "A", "A1", "B", "B2", "B1" }, Codes(bll.TreeGeneralCategories("", true)));
            Assert.Equal(new[] { "B", "B2", "B1" }, Codes(bll.TreeGeneralCategories("B", true)));
            Assert.Equal(new[] { "B" }, Codes(bll.TreeGeneralCategories("B", false)));
        }

        [Fact]
        public void Children_by_sort_and_the_subtree_below_a_code()
        {
            IGeneralCategorieBll bll = BllFactory.GeneralCategorieBll;
            // Children of R by ascending Sort: B (1) before A (2).
            Assert.Equal(new[] { "B", "A" }, Codes(bll.GetGeneralCategorieByPid(1)));
            // The walk goes depth-first in Sort order under R and leaves R out; an unknown code
            // yields an empty list.
            Assert.Equal(new[] { "B", "B1", "B2", "A", "A1" }, Codes(bll.GetGeneralCategorieByCode("R")));
            Assert.Empty(bll.GetGeneralCategorieByCode("none"));
        }

        [Fact]
        public void Search_under_category_3_and_ids_by_code()
        {
            IGeneralCategorieBll bll = BllFactory.GeneralCategorieBll;
            // The text is matched against both codes and names under B: "B" matches both
            // children's codes, and "blu" matches only B1's name.
            Assert.Equal(new[] { "B1", "B2" }, Codes(bll.GetAllGeneralCategorieByCode("B")).OrderBy(c => c));
            Assert.Equal(new[] { "B1" }, Codes(bll.GetAllGeneralCategorieByCode("blu")));
            Assert.Equal(4, bll.GetCategorieByCode("blue"));
            Assert.Equal(5, bll.GetCategorieByCode("B2"));
            Assert.Equal(0, bll.GetCategorieByCode("x' or '1'='1"));
            Assert.Equal(6, bll.GetCeneralIdByCode("A1"));
            Assert.Equal(0, bll.GetCeneralIdByCode("none"));
            Assert.Equal(0, bll.GetCeneralIdByCode(""));
        }

        [Fact]
        public void Codes_are_unique_and_the_tree_is_at_most_five_levels_deep()
        {
            IGeneralCategorieBll bll = BllFactory.GeneralCategorieBll;
            // A code held by another row is refused, but passing the holder's own id (4 for B1)
            // allows it, so an edit can keep its code.
            Assert.False(bll.IsAdd("B1"));
            Assert.True(bll.IsAdd("C"));
            Assert.True(bll.IsAdd("B1", 4));
            Assert.False(bll.IsAdd("B1", 5));
            // R, B, B1, B11 are levels one to four; a child may still be added under level four
            // but not under level five.
            var level4 = Add("B11", "x", 4, 1);
            Assert.True(bll.IsParentAdd(level4.Id));
            var level5 = Add("B111", "y", level4.Id, 1);
            Assert.False(bll.IsParentAdd(level5.Id));
        }
    }
}
