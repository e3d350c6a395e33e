// Stand-in for the host's PX.Objects: the records and screens this customization uses, with only the fields it uses.
using System;
using PX.Data;

namespace PX.Objects.IN
{
    public class InventoryItem : IBqlTable
    {
        public abstract class inventoryID : IBqlField { }
        [PXDBIdentity(IsKey = true)] public int? InventoryID { get; set; }
        public abstract class salesUnit : IBqlField { }
        [PXDBString(6)] public string SalesUnit { get; set; }
    }
    public class INUnitAttribute : PXDBStringAttribute { public INUnitAttribute(Type inventoryID) : base(6) { } }
    public class InventoryItemMaint : PXGraph { public PXSelect<InventoryItem> Item; }
}

namespace PX.Objects.SO
{
    using PX.Objects.IN;

    public class SOOrder : IBqlTable
    {
        public abstract class orderNbr : IBqlField { }
        /// <summary>
        /// Here an order has a single int key numbered on insert, while the host's SOOrder is keyed
        /// by OrderType together with a string OrderNbr.
        /// </summary>
        [PXDBIdentity(IsKey = true)] public int? OrderNbr { get; set; }
        [PXDBInt] public int? DefaultSiteID { get; set; }
    }
    public class SOLine : IBqlTable
    {
        public abstract class orderNbr : IBqlField { }
        [PXDBInt(IsKey = true), PXDefault(typeof(SOOrder.orderNbr))] public int? OrderNbr { get; set; }
        /// <summary>
        /// Lines take ids from the shared counter rather than 1, 2, 3 within each order as the host
        /// numbers them.
        /// </summary>
        [PXDBIdentity(IsKey = true)] public int? LineNbr { get; set; }
        [PXDBInt] public int? InventoryID { get; set; }
        [PXDBInt] public int? SiteID { get; set; }
        [PXDBInt] public int? SubItemID { get; set; }
        [PXDBString(6)] public string UOM { get; set; }
        [PXDBString(50)] public string AlternateID { get; set; }
        [PXBool] public bool? RequireLocation { get; set; }
        [PXDBInt] public int? LocationID { get; set; }
        [PXDBDecimal(6)] public decimal? Qty { get; set; }
    }
    public class SOSiteStatusFilter : IBqlTable
    {
        [PXInt] public int? SiteID { get; set; }
        [PXBool] public bool? OnlyAvailable { get; set; }
    }
    public class SOLineInventoryItemAttribute : PXDBIntAttribute { public bool Filterable { get; set; } }
    public class SOOrderEntry : PXGraph
    {
        public PXSelect<SOOrder> Document;
        public PXSelect<SOLine, Where<SOLine.orderNbr, Equal<Current<SOOrder.orderNbr>>>> Transactions;
    }
}

namespace PX.Objects.CS
{
    public class FeaturesSet : IBqlTable { public abstract class warehouseLocation : IBqlField { } }
}

// Imported by the customization's files, nothing in them is used.
namespace PX.Objects.GL { internal class Unused { } }
namespace PX.Objects.AR { internal class Unused { } }
namespace PX.Objects.PO { internal class Unused { } }
namespace PX.Objects.EP { internal class Unused { } }
