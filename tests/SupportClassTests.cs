/*
 * Checks the set and collection helpers in SupportClass. The hash set drops duplicates, keeps
 * insertion order and clones independently. The static Add and AddAll report whether anything
 * changed, and ContainsAll holds only when every item is present.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace DtoRest.Tests
{
  public class SupportClassTests
  {
    [Fact]
    public void HashSetSupportKeepsOneCopyOfEachItem()
    {
      SupportClass.HashSetSupport set = new SupportClass.HashSetSupport(new[] { "a", "b", "a" });
      Assert.False(set.Add("b"));
      Assert.True(set.Add("c"));
      Assert.Equal(new object[] { "a", "b", "c" }, set.ToArray());

      // Removing from the clone leaves the original's three items, so Clone copies the contents
      // rather than sharing them.
      SupportClass.HashSetSupport clone = (SupportClass.HashSetSupport)set.Clone();
      clone.Remove("a");
      Assert.Equal(new object[] { "a", "b", "c" }, set.ToArray());
    }

    [Fact]
    public void ICollectionSupportAddsToASetThroughItsBoolAdd()
    {
      SupportClass.HashSetSupport set = new SupportClass.HashSetSupport(new[] { "a" });
      Assert.True(SupportClass.ICollectionSupport.Add(set, "b"));
      Assert.False(SupportClass.ICollectionSupport.Add(set, "b"));
      // AddAll returns true because "c" is new, even though "b" is already present.
      Assert.True(SupportClass.ICollectionSupport.AddAll(set, new[] { "b", "c" }));
      Assert.Equal(new object[] { "a", "b", "c" }, set.ToArray());
    }

    [Fact]
    public void ContainsAllIsTrueForAnEmptyCollectionAndFalseWhenAnItemIsMissing()
    {
      ArrayList target = new ArrayList { "a", "b" };
      Assert.True(SupportClass.ICollectionSupport.ContainsAll(target, new List<string>()));
      Assert.True(SupportClass.ICollectionSupport.ContainsAll(target, new List<string> { "b", "a" }));
      Assert.False(SupportClass.ICollectionSupport.ContainsAll(target, new List<string> { "a", "z" }));
    }
  }
}
