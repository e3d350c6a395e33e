/*
 * Carries one candidate row of a lookup dialog: the item, its warehouse, subitem, sales unit and
 * alternate ID, the tick and the quantity. Each field has an unbound attribute and none has a
 * database one, so no table holds these rows and they live only in the graph's cache for their
 * type. The lookup views create a row the first time they list a companion or substitute, and
 * later selects return that same cached object, which is why a tick or quantity entered in between
 * survives.
 */
using System;
using PX.Data;

namespace Alvinix.Acumatica.CompSubst
{
  /// <summary>
  /// Unbound row of the Add Companion Items dialog: one companion of the current line, ticked and
  /// given a quantity by the user.
  /// </summary>
  [Serializable]
  public class CWASOSiteCompanionSelected : PX.Data.IBqlTable
  {
    #region Selected
    public abstract class selected : PX.Data.IBqlField { }
    [PXBool]
    [PXUIField(DisplayName = "Selected")]
    public virtual Boolean? Selected
    {
      get { return _Selected; }
      set { _Selected = value; }
    }
    protected Boolean? _Selected;
    #endregion

    #region InventoryID
    /// <summary>
    /// The lookups match a cached row to a companion or substitute by this value, so a second
    /// select reuses the row for an item instead of adding another.
    /// </summary>
    public abstract class inventoryID : PX.Data.IBqlField { }
    [PXInt]
    [PXUIField(DisplayName = "Inventory ID")]
    public virtual Int32? InventoryID
    {
      get { return _InventoryID; }
      set { _InventoryID = value; }
    }
    protected Int32? _InventoryID;
    #endregion

    #region SiteID
    /// <summary>
    /// Set from the dialog filter's warehouse only when the row is created; a row already in the
    /// cache keeps the warehouse it got then.
    /// </summary>
    public abstract class siteID : PX.Data.IBqlField { }
    [PXInt]
    [PXUIField(DisplayName = "Warehouse")]
    public virtual Int32? SiteID
    {
      get { return _SiteID; }
      set { _SiteID = value; }
    }
    protected Int32? _SiteID;
    #endregion

    #region SubItemID
    public abstract class subItemID : PX.Data.IBqlField { }
    [PXInt]
    [PXUIField(DisplayName = "Subitem")]
    public virtual Int32? SubItemID
    {
      get { return _SubItemID; }
      set { _SubItemID = value; }
    }
    protected Int32? _SubItemID;
    #endregion

    #region SalesUnit
    public abstract class salesUnit : PX.Data.IBqlField { }
    [PXString(6)]
    [PXUIField(DisplayName = "Sales Unit")]
    public virtual String SalesUnit
    {
      get { return _SalesUnit; }
      set { _SalesUnit = value; }
    }
    protected String _SalesUnit;
    #endregion

    #region AlternateID
    public abstract class alternateID : PX.Data.IBqlField { }
    [PXString(50)]
    [PXUIField(DisplayName = "Alternate ID")]
    public virtual String AlternateID
    {
      get { return _AlternateID; }
      set { _AlternateID = value; }
    }
    protected String _AlternateID;
    #endregion

    #region QtySelected
    public abstract class qtySelected : PX.Data.IBqlField { }
    [PXDecimal(4)]
    [PXUIField(DisplayName = "Qty. Selected")]
    public virtual Decimal? QtySelected
    {
      get { return _QtySelected; }
      set { _QtySelected = value; }
    }
    protected Decimal? _QtySelected;
    #endregion
  }

  /// <summary>
  /// Row of the Substitute Item dialog; a type of its own so the two dialogs keep separate caches.
  /// </summary>
  [Serializable]
  public class CWASOSiteSubstSelected : CWASOSiteCompanionSelected
  {
  }
}
