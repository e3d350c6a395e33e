/*
 * Adds companion and substitute grids to the stock item screen, each filtered by the current item
 * and by record type. Every handler first passes a license check whose result is cached per
 * extension instance. When a row's item changes, the row's selling unit is filled in: substitute
 * rows copy the chosen item's sales unit, while companion rows re-run the field's default.
 */
using System;
using PX.Data;
using PX.Objects.CS;
using PX.Objects.IN;
using PX.Objects.AR;
using PX.Objects.PO;
using Alvinix.Acumatica.CompSubst;
using PX.Objects.SO;
using System.Linq;
using AlvinixLicensing;

namespace Alvinix.Acumatica.CompSubst
{
  public class InventoryItemMaintExt : PXGraphExtension<InventoryItemMaint>
  {
    private Boolean? isLicensed = null;
    /// <summary>
    /// Stores the first result in isLicensed so later calls skip the licensing query.
    /// </summary>
    private Boolean IsTheLicenseValid()
    {
      if (!isLicensed.HasValue)
      {
        isLicensed = CWLicensingGraph.CheckLicense(Base, "IVSUBST");
      }
      return isLicensed ?? true;
    }


    #region Selects

    [PXImportAttribute(typeof(InventoryItem))]
    public PXSelect<GALRIZOCompanion, Where<GALRIZOCompSubst.parentInventoryID, Equal<Current<InventoryItem.inventoryID>>, And<GALRIZOCompanion.recordType, Equal<GALRIZOCompanion.comptype>>>> CompanionItems;

    [PXImportAttribute(typeof(InventoryItem))]
    public PXSelect<GALRIZOSubstitution, Where<GALRIZOCompSubst.parentInventoryID, Equal<Current<InventoryItem.inventoryID>>, And<GALRIZOSubstitution.recordType, Equal<GALRIZOSubstitution.substtype>>>> SubstitutionItems;

    #endregion

    #region Event Handlers
    public virtual void InventoryItem_RowSelected(PXCache sender, PXRowSelectedEventArgs e)
    {
      var row = e.Row as InventoryItem;
      if (row == null) { return; }

      // Both grids lose select rights together whenever the license check fails.
      SubstitutionItems.AllowSelect = CompanionItems.AllowSelect = IsTheLicenseValid();
    }


    #endregion

    #region Handled Events
    public virtual void GALRIZOSubstitution_InventoryId_FieldUpdated(PXCache sender, PXFieldUpdatedEventArgs e)
    {
      if (!IsTheLicenseValid()) { return; }

      GALRIZOSubstitution row = (GALRIZOSubstitution)e.Row;

      if (row != null)
      {
        // Only an empty selling unit is filled, so a unit the user already chose is kept.
        if (row.InventoryId != null
        && row.SellingUOM == null)
        {
          InventoryItem item = PXSelect<InventoryItem, Where<InventoryItem.inventoryID, Equal<Required<InventoryItem.inventoryID>>>>.Select(Base, row.InventoryId);
          row.SellingUOM = item.SalesUnit;
          // SetValueExt raises the field's events for the new unit, which the plain assignment
          // above does not.
          sender.SetValueExt<GALRIZOCompSubst.sellingUOM>(e.Row, item.SalesUnit);
        }
      }
    }
    public virtual void GALRIZOCompanion_InventoryId_FieldUpdated(PXCache sender, PXFieldUpdatedEventArgs e)
    {
      if (!IsTheLicenseValid()) { return; }

      // Companion rows re-run the selling unit's default logic instead of copying the item's sales
      // unit.
      sender.SetDefaultExt<GALRIZOCompSubst.sellingUOM>(e.Row);
    }
    #endregion
  }
}
