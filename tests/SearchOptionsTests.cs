/*
 * Checks SearchOptions' name filter and its copying. The filter is a semicolon-separated list of
 * wildcard patterns that must cover the whole name; case is ignored unless FilterIgnoreCase is
 * false. The copy constructor and Assign are both expected to carry every option over, keeping the
 * same interval objects, and a copied filter must keep matching with the copied case rule.
 */
using System;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Shell.Tests
{
    public class SearchOptionsTests
    {
        [Fact]
        public void FilterFollowsTheWildcardRules()
        {
            var options = new SearchOptions();
            options.Filter = "*.txt";
            Assert.True(options.FilterMatches("a.txt"));
            Assert.True(options.FilterMatches("A.TXT"));
            // The pattern must reach the end of the name, so a trailing ".bak" fails.
            Assert.False(options.FilterMatches("a.txt.bak"));

            options.FilterIgnoreCase = false;
            Assert.True(options.FilterMatches("a.txt"));
            Assert.False(options.FilterMatches("A.TXT"));

            options.Filter = "*.txt;*.md";
            // The filter is split at semicolons into FilterList, and a name matching any pattern
            // passes.
            Assert.Equal(new[] { "*.txt", "*.md" }, options.FilterList);
            Assert.True(options.FilterMatches("a.txt"));
            Assert.True(options.FilterMatches("b.md"));
            Assert.False(options.FilterMatches("c.cs"));

            // '?' stands for exactly one character, so "ac" (none) and "abcd" (two) fail, while
            // parentheses match literally.
            options.Filter = "a?c.(1)";
            Assert.True(options.FilterMatches("abc.(1)"));
            Assert.False(options.FilterMatches("ac.(1)"));
            Assert.False(options.FilterMatches("abcd.(1)"));

            // A null filter and "*" both let every name through.
            options.Filter = null;
            Assert.True(options.FilterMatches("anything"));
            options.Filter = "*";
            Assert.True(options.FilterMatches("anything"));
        }

        [Fact]
        public void CopyConstructorAndAssignCopyEveryOption()
        {
            var interval = new DateTimeInterval(DateTime.Today, DateTime.Now);
            var options = new SearchOptions
            {
                MaxFileSize = 10, MinFileSize = 2, RecursiveSearch = false, FilesOnly = true, IncludeHidden = true,
                CreationInterval = interval, AccessInterval = interval, LastWriteInterval = interval, FilterIgnoreCase = false,
                Filter = "*.md"
            };
            var copy = new SearchOptions(options);
            var assigned = new SearchOptions();
            assigned.Assign(options);
            foreach (var other in new[] { copy, assigned })
            {
                Assert.Equal(10, other.MaxFileSize);
                Assert.Equal(2, other.MinFileSize);
                Assert.False(other.RecursiveSearch);
                Assert.True(other.FilesOnly);
                Assert.True(other.IncludeHidden);
                // Intervals are shared by reference, not cloned.
                Assert.Same(interval, other.CreationInterval);
                Assert.Same(interval, other.AccessInterval);
                Assert.Same(interval, other.LastWriteInterval);
                Assert.False(other.FilterIgnoreCase);
                Assert.Equal("*.md", other.Filter);
                Assert.True(other.FilterMatches("a.md"));
                // The copy keeps case-sensitive matching, so "A.MD" fails.
                Assert.False(other.FilterMatches("A.MD"));
            }
        }
    }
}
