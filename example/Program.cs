// The start: does the host's part for the Stock Items and Sales Orders screens and prints what they show.
// The licence stand-in refuses, so this is what an unlicensed user sees.
using System;
using Alvinix.Acumatica.CompSubst;
using PX.Data;
using PX.Objects.IN;
using PX.Objects.SO;

// CreateInstance also builds every extension of the graph found in the loaded assemblies, which is
// how the next line finds one.
var stock = PXGraph.CreateInstance<InventoryItemMaint>();
var stockExt = stock.GetExtension<InventoryItemMaintExt>();
InventoryItem item = stock.Item.Insert(new InventoryItem { SalesUnit = "PC" });
InventoryItem companion = stock.Item.Insert(new InventoryItem { SalesUnit = "BOX" });
InventoryItem substitute = stock.Item.Insert(new InventoryItem { SalesUnit = "EA" });
// Each Insert makes its row the cache's Current, so the substitute is Current after the three
// inserts, and Current is pointed back at the first item before rows are added under it.
stock.Item.Current = item;
// The user types each selling unit: unlicensed, no handler fills it.
var companionRow = stockExt.CompanionItems.Insert(new GALRIZOCompanion { SellingUOM = "BOX", Quantity = 2m });
stockExt.CompanionItems.Cache.SetValueExt<GALRIZOCompSubst.inventoryId>(companionRow, companion.InventoryID);
var substituteRow = stockExt.SubstitutionItems.Insert(new GALRIZOSubstitution { SellingUOM = "EA" });
stockExt.SubstitutionItems.Cache.SetValueExt<GALRIZOCompSubst.inventoryId>(substituteRow, substitute.InventoryID);
// All stored caches are written together: a row missing a [PXDefault] value or repeating a key
// throws PXException, and then nothing is saved.
stock.Persist();
stock.Item.Cache.RaiseRowSelected(item);
Console.WriteLine($"Stock Items, item {item.InventoryID}: companion grid shown {stockExt.CompanionItems.AllowSelect}, substitute grid shown {stockExt.SubstitutionItems.AllowSelect}");

var sales = PXGraph.CreateInstance<SOOrderEntry>();
var salesExt = sales.GetExtension<SOOrderEntryExt>();
SOOrder order = sales.Document.Insert(new SOOrder { DefaultSiteID = 1 });
// The line's OrderNbr defaults from the order that is Current in the Document cache, so the order
// has to be inserted first.
SOLine line = sales.Transactions.Insert(new SOLine { InventoryID = item.InventoryID, Qty = 1m });
sales.Document.Cache.RaiseRowSelected(order);
sales.Transactions.Cache.RaiseRowSelected(line);
// AskExt returns this preset answer once and then resets it to None, standing in for the user
// pressing OK.
salesExt.companionstatus.Answer = WebDialogResult.OK;
salesExt.addInvByCompanion.Press();

Console.WriteLine($"Sales Orders: buttons shown: Add Companion Items {salesExt.addInvByCompanion.Visible}, Add {salesExt.addInvSelByCompanion.Visible}, "
  + $"Substitute Item {salesExt.addInvBySubst.Visible}, Substitute {salesExt.addInvSelBySubst.Visible}");
SOLineExt flags = line.GetExtension<SOLineExt>();
Console.WriteLine($"Line of item {line.InventoryID}: Has Companion {flags.HasCompanion ?? false}, Has Subs {flags.HasSubSt ?? false}");
foreach (SOLine l in sales.Transactions.Select())
  Console.WriteLine($"Order line {l.LineNbr}: item {l.InventoryID}, qty {l.Qty}, unit {l.UOM}");
