/*
 * Extends sales order entry with companion and substitute lookups, gated on a cached license
 * check. Each drawn line gets unbound flags telling whether its item has companion or substitute
 * records. Each lookup action opens a dialog; on OK, every ticked row with a positive quantity
 * becomes a new order line. The substitute path then deletes the line that was current when the
 * dialog opened, but only if at least one line was added. Cancelling clears the filter and
 * selection caches so the next dialog starts empty.
 */
using System;
using System.Collections;
using PX.Data;
using PX.Objects.CS;
using PX.Objects.SO;
using PX.Objects.IN;
using PX.Objects.AR;
using PX.Objects.PO;
using System.Collections.Generic;
using System.Linq;
using Alvinix.Acumatica.CompSubst;
using PX.Objects.EP;
using AlvinixLicensing;

namespace Alvinix.Acumatica.CompSubst
{
	public class SOOrderEntryExt : PXGraphExtension<SOOrderEntry>
	{
    private Boolean? isLicensed = null;
    private Boolean IsTheLicenseValid()
    {
      if (!isLicensed.HasValue)
      {
        isLicensed = CWLicensingGraph.CheckLicense(Base, "IVSUBST");
      }
      return isLicensed ?? true;
    }
    #region Event Handlers
    #region Hide pieces if not licensed

    /// <summary>
    /// Written on each order row select, and read only within that same handler.
    /// </summary>
    bool showHideByLicense;
    public virtual void SOOrder_RowSelected(PXCache sender, PXRowSelectedEventArgs e)
    {
      var row = e.Row as SOOrder;
      if (row == null) { return; }

      showHideByLicense = IsTheLicenseValid();
      // When unlicensed, the four actions are hidden rather than disabled, and each action also
      // checks the license itself.
      addInvByCompanion.SetVisible(showHideByLicense);
      addInvSelByCompanion.SetVisible(showHideByLicense);
      addInvBySubst.SetVisible(showHideByLicense);
      addInvSelBySubst.SetVisible(showHideByLicense);
    }

    public virtual void SOLine_RowSelected(PXCache sender, PXRowSelectedEventArgs e)
    {
      var row = e.Row as SOLine;
      // A line with no item has no parent to look up, so its flags stay null.
      if (row == null || !row.InventoryID.HasValue) return;

      if (!IsTheLicenseValid()) { return; }

      var ext = row.GetExtension<SOLineExt>();

      // Reads records whose parent is this line's item and whose type is the companion code; only
      // the count is used.
      PXResultset<GALRIZOCompSubst> compitems = PXSelect<GALRIZOCompSubst,
        Where<GALRIZOCompSubst.parentInventoryID, Equal<Required<GALRIZOCompSubst.parentInventoryID>>,
        And<GALRIZOCompSubst.recordType, Equal<Required<GALRIZOCompSubst.recordType>>>>>.Select(Base, row.InventoryID, GALRIZOCompanion.comptype.CompType);
      // Runs two queries for every line that is drawn; the flags are set from the counts, so they
      // follow a change of the line's item.
      ext.HasCompanion = compitems.Count > 0;

      PXResultset<GALRIZOCompSubst> substitutionitems = PXSelect<GALRIZOCompSubst,
        Where<GALRIZOCompSubst.parentInventoryID, Equal<Required<GALRIZOCompSubst.parentInventoryID>>,
        And<GALRIZOCompSubst.recordType, Equal<Required<GALRIZOCompSubst.recordType>>>>>.Select(Base, row.InventoryID, GALRIZOSubstitution.substtype.SubstType);
      ext.HasSubSt = substitutionitems.Count > 0;
    }
    #endregion
    #endregion
    #region Actions

    #region Add Companion Items
    #region Actions
    public PXAction<SOOrder> addInvByCompanion;

    [PXUIField(DisplayName = "Add Companion Items", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXLookupButton]
    public virtual IEnumerable AddInvByCompanion(PXAdapter adapter)
    {
      if (!IsTheLicenseValid()) 
      { return adapter.Get(); }


      // Clearing the cache makes the filter view insert a fresh row, so
      // SOSiteStatusFilter_RowInserted sets its defaults again.
      companionfilter.Cache.Clear();

      // AskExt shows the lookup dialog; on OK the ticked rows are added by the same routine as the
      // hidden Add button.
      if (companionstatus.AskExt() == WebDialogResult.OK)
      {
        return AddInvSelByCompanion(adapter);
      }
      else
      {
        // On any other answer both caches are cleared so earlier selections do not carry into the
        // next dialog.
        companionfilter.Cache.Clear();
        companionstatus.Cache.Clear();
      }

      return adapter.Get();
    }

    #endregion

    #region Actions
    public PXFilter<SOSiteStatusFilter> companionfilter;

    [PXFilterable]
    [PXCopyPasteHiddenView]
    public CWASOSiteCompanionLookup<CWASOSiteCompanionSelected, SOSiteStatusFilter> companionstatus;

    public PXAction<SOOrder> addInvSelByCompanion;
    [PXUIField(DisplayName = "Add", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select, Visible = false)]
    [PXLookupButton]
    public virtual IEnumerable AddInvSelByCompanion(PXAdapter adapter)
    {
      if (!IsTheLicenseValid()) { return adapter.Get(); }

      // Walks every cached lookup row, not only the visible ones; a ticked row with quantity 0 is
      // skipped.
      foreach (CWASOSiteCompanionSelected line in companionstatus.Cache.Cached)
      {
        if (line.Selected == true && line.QtySelected > 0m)
        {
          SOLine newTran = new SOLine();
          // Inserting first gives the line its defaults, so each later Update can run the field
          // events that depend on the values just set.
          newTran = Base.Transactions.Insert(newTran);
          newTran.SiteID = line.SiteID;
          newTran.InventoryID = line.InventoryID;
          newTran.SubItemID = line.SubItemID;
          newTran.UOM = line.SalesUnit;
          newTran.AlternateID = line.AlternateID;
          // Update returns the cache's row; CreateCopy gives a separate copy to change before the
          // next Update.
          newTran = PXCache<SOLine>.CreateCopy(Base.Transactions.Update(newTran));
          // The location is cleared unless the line requires one and the warehouse location
          // feature is off.
          if (newTran.RequireLocation != true || PXAccess.FeatureInstalled<FeaturesSet.warehouseLocation>()) newTran.LocationID = null;
          newTran = PXCache<SOLine>.CreateCopy(Base.Transactions.Update(newTran));
          // Quantity is set last, after the item, warehouse and unit are settled.
          newTran.Qty = line.QtySelected;
          Base.Transactions.Update(newTran);
        }
      }
      // Clearing the selection keeps the same rows from being added again on the next run.
      companionstatus.Cache.Clear();
      return adapter.Get();
    }
    #endregion
    #endregion

    #region Handled Events
    protected virtual void SOSiteStatusFilter_RowInserted(PXCache cache, PXRowInsertedEventArgs e)
    {
      if (!IsTheLicenseValid()) { return; }

      SOSiteStatusFilter filter = (SOSiteStatusFilter)e.Row;
      if (filter != null && Base.Document.Current != null)
      {
        // Each new filter starts at the order's default warehouse and also shows items that are
        // not available.
        filter.SiteID = Base.Document.Current.DefaultSiteID;
        filter.OnlyAvailable = false;
      }
    }
    #endregion


    #region Substitution
  

    #region Actions
    public PXFilter<SOSiteStatusFilter> substfilter;
    [PXFilterable]
    [PXCopyPasteHiddenView]
    public CWASOSiteSubstLookup<CWASOSiteSubstSelected, SOSiteStatusFilter> subststatus;

    public PXAction<SOOrder> addInvBySubst;

    [PXUIField(DisplayName = "Substitute Item", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select)]
    [PXLookupButton]
    public virtual IEnumerable AddInvBySubst(PXAdapter adapter)
    {
      if (!IsTheLicenseValid()) { return adapter.Get(); }

      substfilter.Cache.Clear();

      if (subststatus.AskExt() == WebDialogResult.OK)
      {
        // Captures the line selected before the dialog, which is the line to be replaced.
        var current = Base.Transactions.Current;
        return AddInvSelBySubst(adapter, current);
      }
      else
      {
        substfilter.Cache.Clear();
        subststatus.Cache.Clear();
      }

      return adapter.Get();
    }

    public PXAction<SOOrder> addInvSelBySubst;
    [PXUIField(DisplayName = "Substitute", MapEnableRights = PXCacheRights.Select, MapViewRights = PXCacheRights.Select, Visible = false)]
    [PXLookupButton]
    public virtual IEnumerable AddInvSelBySubst(PXAdapter adapter, SOLine currentline)
    {
      if (!IsTheLicenseValid()) { return adapter.Get(); }

      // Stays false when no row qualifies, and in that case the current line is kept.
      bool subst = false;
      foreach (CWASOSiteSubstSelected line in subststatus.Cache.Cached)
      {
        if (line.Selected == true && line.QtySelected > 0m)
        {
          SOLine newTran = new SOLine();
          newTran = Base.Transactions.Insert(newTran);
          newTran.SiteID = line.SiteID;
          newTran.InventoryID = line.InventoryID;
          newTran.SubItemID = line.SubItemID;
          newTran.UOM = line.SalesUnit;
          newTran.AlternateID = line.AlternateID;
          newTran = PXCache<SOLine>.CreateCopy(Base.Transactions.Update(newTran));
          if (newTran.RequireLocation != true || PXAccess.FeatureInstalled<FeaturesSet.warehouseLocation>()) newTran.LocationID = null;
          newTran = PXCache<SOLine>.CreateCopy(Base.Transactions.Update(newTran));
          newTran.Qty = line.QtySelected;
          Base.Transactions.Update(newTran);
          subst = true;
        }
      }
      subststatus.Cache.Clear();
      if (subst)
      {
        // This runs after the new lines are in place, so the original is removed only when a
        // substitute actually replaced it.
        Base.Transactions.Delete(currentline);
      }
      return adapter.Get();
    }
    #endregion
    #endregion
    #endregion
  }
}
