/*
 * Checks the Sales Orders side of the companion and substitute feature: the line flags, the two
 * lookup dialogs, and the actions that turn ticked dialog rows into order lines, both after the
 * Licensed helper and without it. xUnit builds a new instance for each test, so the constructor
 * saves fresh items through Stock Items and starts a new order every time. The in-memory database
 * keeps rows from earlier tests, but the new identities keep one test's items apart from
 * another's. Every outcome is read through Lines, which renders each line of the current order as
 * item/warehouse/unit/quantity.
 */
using System.Linq;
using PX.Data;
using PX.Objects.IN;
using PX.Objects.SO;
using Xunit;
using static Alvinix.Acumatica.CompSubst.Tests.StockItemsTests;

namespace Alvinix.Acumatica.CompSubst.Tests
{
  public class SalesOrdersTests
  {
    InventoryItem parent, washer, bolt, nut, plain;
    SOOrderEntry graph = PXGraph.CreateInstance<SOOrderEntry>();
    SOLine line;

    /// <summary>Saves through Stock Items an item with two companions and one substitute, and starts an order with a line of it.</summary>
    public SalesOrdersTests()
    {
      var items = PXGraph.CreateInstance<InventoryItemMaint>();
      var ext = Licensed(items.GetExtension<InventoryItemMaintExt>());
      (washer, bolt, nut, plain, parent) = (NewItem(items, "PC"), NewItem(items, "BOX"), NewItem(items, "EA"), NewItem(items, "EA"), NewItem(items, "EA"));
      // The bolt is added first with SortOrder 2 and the washer second with SortOrder 1, so the
      // companion dialog has to reorder them to list the washer first.
      Choose(ext.CompanionItems, ext.CompanionItems.Insert(new GALRIZOCompanion { SortOrder = 2, Quantity = 3m }), bolt);
      Choose(ext.CompanionItems, ext.CompanionItems.Insert(new GALRIZOCompanion { SortOrder = 1 }), washer);
      Choose(ext.SubstitutionItems, ext.SubstitutionItems.Insert(new GALRIZOSubstitution()), nut);
      items.Persist();

      graph.Document.Insert(new SOOrder { DefaultSiteID = 7 });
      line = graph.Transactions.Insert(new SOLine { InventoryID = parent.InventoryID, Qty = 1m });
    }

    SOOrderEntryExt Ext => graph.GetExtension<SOOrderEntryExt>();

    /// <summary>
    /// Null fields print as nothing, so the parent line, whose warehouse and unit are never set,
    /// reads as its id followed by ///1.
    /// </summary>
    string[] Lines => graph.Transactions.Select().Select(l => $"{l.InventoryID}/{l.SiteID}/{l.UOM}/{l.Qty:0}").ToArray();

    [Fact]
    public void LineFlagsFollowTheLinesItem()
    {
      Licensed(Ext);
      graph.Transactions.Cache.RaiseRowSelected(line);
      var flags = line.GetExtension<SOLineExt>();
      Assert.True(flags.HasCompanion);
      Assert.True(flags.HasSubSt);

      // The item is changed straight on the row without raising any event, so only the RowSelected
      // raised next can bring the flags up to date.
      line.InventoryID = plain.InventoryID;
      graph.Transactions.Cache.RaiseRowSelected(line);
      Assert.False(flags.HasCompanion);
      Assert.False(flags.HasSubSt);
    }

    [Fact]
    public void AddCompanionItemsAddsALinePerTickedRowWithAQuantity()
    {
      var rows = Licensed(Ext).companionstatus.Select();
      Assert.Equal(new[] { (washer.InventoryID, "PC", 0m), (bolt.InventoryID, "BOX", 3m) },
        rows.Select(row => (row.InventoryID, row.SalesUnit, row.QtySelected.Value)));
      Assert.All(rows, row => Assert.Equal(7, row.SiteID));
      Assert.False(Ext.companionfilter.Current.OnlyAvailable);

      rows.ForEach(row => row.Selected = true);
      Ext.companionstatus.Answer = WebDialogResult.OK;
      Ext.addInvByCompanion.Press();
      // Both rows are ticked, but only the bolt becomes a new line, at warehouse 7 in BOX with
      // quantity 3, because the washer's quantity is 0; the parent line stays.
      Assert.Equal(new[] { $"{parent.InventoryID}///1", $"{bolt.InventoryID}/7/BOX/3" }, Lines);
    }

    [Fact]
    public void SubstituteItemReplacesTheLineWithTheTickedRows()
    {
      var row = Licensed(Ext).subststatus.Select().Single();
      Assert.Equal(nut.InventoryID, row.InventoryID);
      (row.Selected, row.QtySelected) = (true, 2m);
      Ext.subststatus.Answer = WebDialogResult.OK;
      Ext.addInvBySubst.Press();
      Assert.Equal(new[] { $"{nut.InventoryID}/7/EA/2" }, Lines);
    }

    [Fact]
    public void ADialogCancelledOrLeftUntickedChangesNothing()
    {
      var before = Lines;
      Licensed(Ext).companionstatus.Select().ForEach(row => row.Selected = true);
      Ext.companionstatus.Answer = WebDialogResult.Cancel;
      Ext.addInvByCompanion.Press();
      // Cancelling empties the dialog's cache, so the ticks set above do not carry over to the
      // next select.
      Assert.Empty(Ext.companionstatus.Cache.Cached);

      Ext.subststatus.Select();
      Ext.subststatus.Answer = WebDialogResult.OK;
      Ext.addInvBySubst.Press();
      Assert.Equal(before, Lines);
    }

    [Fact]
    public void WithoutALicenceTheActionsAreHiddenAndAddNothing()
    {
      graph.Document.Cache.RaiseRowSelected(graph.Document.Current);
      Assert.All(new[] { Ext.addInvByCompanion, Ext.addInvSelByCompanion, Ext.addInvBySubst, Ext.addInvSelBySubst },
        action => Assert.False(action.Visible));

      var before = Lines;
      // Every row of both dialogs is ticked at quantity 1 and both answers are OK, yet pressing
      // all four actions must leave the order's lines as they were.
      foreach (var row in Ext.companionstatus.Select().Concat(Ext.subststatus.Select())) (row.Selected, row.QtySelected) = (true, 1m);
      Ext.companionstatus.Answer = Ext.subststatus.Answer = WebDialogResult.OK;
      new[] { Ext.addInvByCompanion, Ext.addInvSelByCompanion, Ext.addInvBySubst, Ext.addInvSelBySubst }.ToList().ForEach(action => action.Press());
      Assert.Equal(before, Lines);
    }
  }
}
