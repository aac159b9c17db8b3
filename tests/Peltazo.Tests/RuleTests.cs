/*
 * Tests rules that need no database: reading permission flags out of a summed value, equality of
 * the composite role action key, and how the language element collection handles duplicate names.
 */
using System.Configuration;
using Peltazo.MultiLanguages;
using Peltazo.Platform.BLL;
using Peltazo.Platform.Entities;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Rules that need no database.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void Permission_flags_are_read_out_of_their_sum()
        {
            // Asks about flag 3 within a sum of 15, and about the delete flag within 16. The test
            // expects both to be false.
            Assert.False(SystemIsActionItem.IsCheck(3, 15));
            Assert.False(SystemIsActionItem.IsDelete(16));
        }

        [Fact]
        public void Role_action_keys_are_equal_by_both_ids()
        {
            // Equality and the hash code use both IDs, and swapping them gives a different key.
            var key = new RoleActionItemId { RoleId = 1, ActionItemId = 2 };
            Assert.Equal(key, new RoleActionItemId { RoleId = 1, ActionItemId = 2 });
            Assert.Equal(key.GetHashCode(), new RoleActionItemId { RoleId = 1, ActionItemId = 2 }.GetHashCode());
            Assert.NotEqual(key, new RoleActionItemId { RoleId = 2, ActionItemId = 1 });
            // Comparing with an object of another type returns false instead of throwing.
            Assert.False(key.Equals("1,2"));
        }

        [Fact]
        public void Language_elements_are_keyed_by_name_and_a_duplicate_is_refused()
        {
            var languages = new MLanguageElementCollection();
            languages.Add(new MLanguageElement { Name = "CN", ColumnName = "SimplifiedChinese" });
            Assert.Equal("SimplifiedChinese", languages["CN"].ColumnName);
            // A second element with an existing Name throws instead of replacing the first one.
            Assert.Throws<ConfigurationErrorsException>(() => languages.Add(new MLanguageElement { Name = "CN", ColumnName = "English" }));
        }
    }
}
