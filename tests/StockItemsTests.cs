/*
 * Checks the stock item screen's extension, which keeps companion rows and substitution rows under
 * the item being edited. Each test builds a graph, inserts items and then rows, and picks an item
 * for a row through the cache so the field events run. Every test except the unlicensed one sets
 * the extension's licence flag first. New rows take the last inserted item as their parent, so the
 * parent is always inserted last.
 */
using System.Linq;
using System.Reflection;
using Alvinix.Acumatica.CompSubst;
using PX.Data;
using PX.Objects.IN;
using Xunit;

// The stand-in database is one per process: tests make their own items and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alvinix.Acumatica.CompSubst.Tests
{
  public class StockItemsTests
  {
    /// <summary>Tests begin behind the licence check: they set the extension's cached result.</summary>
    internal static T Licensed<T>(T extension)
    {
      // The field is looked up on the extension's own type, so a private field declared only on a
      // base class would not be found here.
      typeof(T).GetField("isLicensed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(extension, true);
      return extension;
    }

    /// <summary>
    /// Insert also makes the new item the cache's current row, which is what gives later rows their
    /// parent.
    /// </summary>
    internal static InventoryItem NewItem(InventoryItemMaint graph, string salesUnit) =>
      graph.Item.Insert(new InventoryItem { SalesUnit = salesUnit });

    internal static T Choose<T>(PXSelectBase<T> view, T row, InventoryItem item) where T : GALRIZOCompSubst, new()
    {
      // SetValueExt raises the field events, unlike a plain assignment, so the unit defaulting
      // under test runs. The same row is returned so calls can be chained.
      view.Cache.SetValueExt<GALRIZOCompSubst.inventoryId>(row, item.InventoryID);
      return row;
    }

    [Fact]
    public void CompanionsTakeTheItemAndTheChosenUnitAndComeBackUnderThatItemOnly()
    {
      var graph = PXGraph.CreateInstance<InventoryItemMaint>();
      var ext = Licensed(graph.GetExtension<InventoryItemMaintExt>());
      InventoryItem bolt = NewItem(graph, "BOX"), nut = NewItem(graph, "EA"), parent = NewItem(graph, "PC");

      GALRIZOCompanion first = ext.CompanionItems.Insert(new GALRIZOCompanion());
      Assert.Equal((parent.InventoryID, "C", 0m), (first.ParentInventoryID, first.RecordType, first.Quantity));
      Assert.Equal("EA", Choose(ext.CompanionItems, first, nut).SellingUOM);
      // A second pick on a companion replaces the unit it already has, changing it from EA to BOX.
      Assert.Equal("BOX", Choose(ext.CompanionItems, first, bolt).SellingUOM);
      Choose(ext.CompanionItems, ext.CompanionItems.Insert(new GALRIZOCompanion()), nut);
      graph.Persist();

      // A fresh graph reads back only what Persist stored, not the first graph's cached rows.
      var screen = PXGraph.CreateInstance<InventoryItemMaint>();
      var reopened = screen.GetExtension<InventoryItemMaintExt>();
      screen.Item.Current = parent;
      Assert.Equal(new[] { (bolt.InventoryID, "BOX"), (nut.InventoryID, "EA") },
        reopened.CompanionItems.Select().Select(row => (row.InventoryId, row.SellingUOM)));
      Assert.Empty(reopened.SubstitutionItems.Select());
      // The bolt is a child and not a parent, so it has no companion rows of its own.
      screen.Item.Current = bolt;
      Assert.Empty(reopened.CompanionItems.Select());
    }

    [Fact]
    public void SubstitutesFillOnlyAnEmptyUnit()
    {
      var graph = PXGraph.CreateInstance<InventoryItemMaint>();
      var ext = Licensed(graph.GetExtension<InventoryItemMaintExt>());
      InventoryItem nut = NewItem(graph, "EA"), parent = NewItem(graph, "PC");

      GALRIZOSubstitution empty = ext.SubstitutionItems.Insert(new GALRIZOSubstitution());
      Assert.Equal("S", empty.RecordType);
      Assert.Equal("EA", Choose(ext.SubstitutionItems, empty, nut).SellingUOM);
      var typed = ext.SubstitutionItems.Insert(new GALRIZOSubstitution { SellingUOM = "PACK" });
      // A unit typed before the item is picked is kept.
      Assert.Equal("PACK", Choose(ext.SubstitutionItems, typed, nut).SellingUOM);
    }

    [Fact]
    public void WithoutALicenceTheGridsAreHiddenAndChoosingAnItemSetsNoUnit()
    {
      var graph = PXGraph.CreateInstance<InventoryItemMaint>();
      var ext = graph.GetExtension<InventoryItemMaintExt>();
      InventoryItem nut = NewItem(graph, "EA"), parent = NewItem(graph, "PC");

      // The grids are hidden in RowSelected, which runs here without the licence flag set.
      graph.Item.Cache.RaiseRowSelected(parent);
      Assert.False(ext.CompanionItems.AllowSelect);
      Assert.False(ext.SubstitutionItems.AllowSelect);
      Assert.Null(Choose(ext.CompanionItems, ext.CompanionItems.Insert(new GALRIZOCompanion()), nut).SellingUOM);
      Assert.Null(Choose(ext.SubstitutionItems, ext.SubstitutionItems.Insert(new GALRIZOSubstitution()), nut).SellingUOM);
    }

    [Fact]
    public void ARowWithoutAnItemRefusesTheWholeSave()
    {
      var graph = PXGraph.CreateInstance<InventoryItemMaint>();
      var ext = Licensed(graph.GetExtension<InventoryItemMaintExt>());
      InventoryItem nut = NewItem(graph, "EA"), parent = NewItem(graph, "PC");
      Choose(ext.CompanionItems, ext.CompanionItems.Insert(new GALRIZOCompanion()), nut);
      ext.SubstitutionItems.Insert(new GALRIZOSubstitution());

      // The substitution row with no item makes the whole save fail.
      Assert.Equal("'Inventory Id' cannot be empty.", Assert.Throws<PXException>(graph.Persist).Message);
      var screen = PXGraph.CreateInstance<InventoryItemMaint>();
      screen.Item.Current = parent;
      // Neither the valid companion row nor the new items were stored.
      Assert.Empty(screen.GetExtension<InventoryItemMaintExt>().CompanionItems.Select());
      Assert.DoesNotContain(screen.Item.Select(), item => item.InventoryID == parent.InventoryID);
    }
  }
}
