/*
 * Defines a database-bound record that links a parent inventory item to another inventory item
 * under a one-character record type, with a sort order, a selling unit of measure and a quantity.
 * The key is made of the parent item, the record type and the linked item, so a linked item can
 * appear under a parent once per record type. Most defaults come from the framework: the parent
 * from the current InventoryItem, the unit from the linked item's sales unit, and the audit and
 * timestamp fields when rows are saved.
 */
using System;
using PX.Data;
using PX.Objects.CS;
using PX.Objects.GL;
using PX.Objects.IN;
using PX.Objects.SO;

namespace Alvinix.Acumatica.CompSubst
{
  [Serializable]
  public class GALRIZOCompSubst : PX.Data.IBqlTable
  {
    #region ParentInventoryId
    public abstract class parentInventoryID : PX.Data.IBqlField { }
    /// <summary>
    /// Filled from the InventoryItem that is current in the graph when the row is inserted, so the
    /// graph needs a current item or the caller must set the value.
    /// </summary>
    [PXDBInt(IsKey = true)]
    [PXDefault(typeof(InventoryItem.inventoryID))]
    public virtual Int32? ParentInventoryID
    {
      get
      {
        return this._ParentInventoryID;
      }
      set
      {
        this._ParentInventoryID = value;
      }
    }
    protected Int32? _ParentInventoryID;
    #endregion 

    #region RecordType
    public abstract class recordType : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// The PXDefault has no value, so a row cannot be saved until a type is given; subclasses such
    /// as GALRIZOCompanion override this property to supply a fixed type.
    /// </summary>
    [PXDBString(1, IsFixed = true, IsKey = true)]
    [PXDefault]
    public virtual String RecordType
    {
      get
      {
        return this._RecordType;
      }
      set
      {
        this._RecordType = value;
      }
    }
    protected String _RecordType;
    #endregion

    #region InventoryId
    public abstract class inventoryId : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// Part of the key, and chosen through the sales-order line item selector.
    /// </summary>
    [SOLineInventoryItem(IsKey = true, Filterable = true)]
    [PXDefault]
    [PXUIField(DisplayName = "Inventory Id")]
    public virtual Int32? InventoryId
    {
      get
      {
        return this._InventoryId;
      }
      set
      {
        this._InventoryId = value;
      }
    }
    protected Int32? _InventoryId;
    #endregion

    #region SortOrder
    public abstract class sortOrder : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// Has no default, so it stays null unless set.
    /// </summary>
    [PXDBInt()]
    public virtual Int32? SortOrder
    {
      get
      {
        return this._SortOrder;
      }
      set
      {
        this._SortOrder = value;
      }
    }
    protected Int32? _SortOrder;
    #endregion 

    #region SellingUOM

    public abstract class sellingUOM : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// The default is looked up through Current&lt;inventoryId&gt;, so InventoryId must be set
    /// before this field defaults: a row inserted with InventoryId filled gets that item's sales
    /// unit, while a null InventoryId finds no item and leaves the unit empty. INUnit ties the
    /// allowed units to the same item.
    /// </summary>
    [PXDefault(typeof(Search<InventoryItem.salesUnit, Where<InventoryItem.inventoryID, Equal<Current<inventoryId>>>>))]
    [INUnit(typeof(inventoryId), DisplayName = "Selling UOM")]
    public virtual String SellingUOM
    {
      get
      {
        return this._SellingUOM;
      }
      set
      {
        this._SellingUOM = value;
      }
    }
    protected String _SellingUOM;
    #endregion

    #region Quantity
    public abstract class quantity : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// Kept to four decimal places and starts at zero.
    /// </summary>
    [PXDBDecimal(4)]
    [PXDefault(TypeCode.Decimal, "0.0")]
    [PXUIField(DisplayName = "Quantity")]
    public virtual Decimal? Quantity
    {
      get
      {
        return this._Quantity;
      }
      set
      {
        this._Quantity = value;
      }
    }
    protected Decimal? _Quantity;
    #endregion

    #region NoteID
    public abstract class noteID : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// Links notes and attachments to the row through this id.
    /// </summary>
    [PXNote()]
    public virtual Guid? NoteID
    {
      get
      {
        return this._NoteID;
      }
      set
      {
        this._NoteID = value;
      }
    }
    protected Guid? _NoteID;
    #endregion

    #region CreatedDateTime
    public abstract class createdDateTime : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// These audit fields are set by the framework on insert and update, not by callers.
    /// </summary>
    [PXDBCreatedDateTime()]
    public virtual DateTime? CreatedDateTime
    {
      get
      {
        return this._CreatedDateTime;
      }
      set
      {
        this._CreatedDateTime = value;
      }
    }
    protected DateTime? _CreatedDateTime;
    #endregion 

    #region CreatedByID
    public abstract class createdByID : PX.Data.IBqlField
    {
    }

    [PXDBCreatedByID()]
    public virtual Guid? CreatedByID
    {
      get
      {
        return this._CreatedByID;
      }
      set
      {
        this._CreatedByID = value;
      }
    }
    protected Guid? _CreatedByID;
    #endregion 

    #region CreatedByScreenID
    public abstract class createdByScreenID : PX.Data.IBqlField
    {
    }

    [PXDBCreatedByScreenID()]
    public virtual String CreatedByScreenID
    {
      get
      {
        return this._CreatedByScreenID;
      }
      set
      {
        this._CreatedByScreenID = value;
      }
    }
    protected String _CreatedByScreenID;
    #endregion 

    #region LastModifiedDateTime
    public abstract class lastModifiedDateTime : PX.Data.IBqlField
    {
    }

    [PXDBLastModifiedDateTime()]
    public virtual DateTime? LastModifiedDateTime
    {
      get
      {
        return this._LastModifiedDateTime;
      }
      set
      {
        this._LastModifiedDateTime = value;
      }
    }
    protected DateTime? _LastModifiedDateTime;
    #endregion

    #region LastModifiedByID
    public abstract class lastModifiedByID : PX.Data.IBqlField
    {
    }

    [PXDBLastModifiedByID()]
    public virtual Guid? LastModifiedByID
    {
      get
      {
        return this._LastModifiedByID;
      }
      set
      {
        this._LastModifiedByID = value;
      }
    }
    protected Guid? _LastModifiedByID;
    #endregion 

    #region LastModifiedByScreenID
    public abstract class lastModifiedByScreenID : PX.Data.IBqlField
    {
    }

    [PXDBLastModifiedByScreenID()]
    public virtual String LastModifiedByScreenID
    {
      get
      {
        return this._LastModifiedByScreenID;
      }
      set
      {
        this._LastModifiedByScreenID = value;
      }
    }
    protected String _LastModifiedByScreenID;
    #endregion 
    #region tstamp
    public abstract class Tstamp : PX.Data.IBqlField
    {
    }

    /// <summary>
    /// Row version that the framework checks on update to detect concurrent changes.
    /// </summary>
    [PXDBTimestamp()]
    public virtual byte[] tstamp
    {
      get
      {
        return this._tstamp;
      }
      set
      {
        this._tstamp = value;
      }
    }
    protected byte[] _tstamp;
    #endregion
  }
}
