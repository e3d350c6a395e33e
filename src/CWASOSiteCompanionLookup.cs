using System.Linq;
using PX.Data;
using PX.Objects.SO;

namespace Alvinix.Acumatica.CompSubst
{
  /// <summary>
  /// The Add Companion Items dialog: the companions of the order's current line, by SortOrder, at
  /// the filter's warehouse. Its rows stay in the cache, so the user's ticks last until it is cleared.
  /// </summary>
  public class CWASOSiteCompanionLookup<Status, StatusFilter> : PXSelectBase<Status>
    where Status : CWASOSiteCompanionSelected, new()
    where StatusFilter : SOSiteStatusFilter, new()
  {
    public CWASOSiteCompanionLookup(PXGraph graph) : base(graph) { }

    protected virtual string RecordType
    {
      get { return GALRIZOCompanion.comptype.CompType; }
    }

    public override PXResultset<Status> Select(params object[] args)
    {
      SOLine line = (SOLine)_Graph.Caches[typeof(SOLine)].Current;
      if (line == null) { return new PXResultset<Status>(new Status[0]); }

      // Inserting the filter when there is none lets SOSiteStatusFilter_RowInserted default it.
      PXCache filterCache = _Graph.Caches[typeof(StatusFilter)];
      StatusFilter filter = (StatusFilter)(filterCache.Current ?? filterCache.Insert(new StatusFilter()));

      var items = PXSelect<GALRIZOCompSubst,
        Where<GALRIZOCompSubst.parentInventoryID, Equal<Required<GALRIZOCompSubst.parentInventoryID>>,
        And<GALRIZOCompSubst.recordType, Equal<Required<GALRIZOCompSubst.recordType>>>>>.Select(_Graph, line.InventoryID, RecordType);
      return new PXResultset<Status>(items.OrderBy(item => item.SortOrder).Select(item =>
        Cache.Cached.Cast<Status>().FirstOrDefault(row => row.InventoryID == item.InventoryId)
        ?? Insert(new Status
        {
          InventoryID = item.InventoryId,
          SalesUnit = item.SellingUOM,
          QtySelected = item.Quantity,
          SiteID = filter.SiteID
        })).ToList());
    }
  }

  /// <summary>
  /// The Substitute Item dialog: the same over the current line's substitutes.
  /// </summary>
  public class CWASOSiteSubstLookup<Status, StatusFilter> : CWASOSiteCompanionLookup<Status, StatusFilter>
    where Status : CWASOSiteCompanionSelected, new()
    where StatusFilter : SOSiteStatusFilter, new()
  {
    public CWASOSiteSubstLookup(PXGraph graph) : base(graph) { }

    protected override string RecordType
    {
      get { return GALRIZOSubstitution.substtype.SubstType; }
    }
  }
}
