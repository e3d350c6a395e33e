using System;
using PX.Data;
using PX.Objects.IN;
using PX.Objects.SO;


namespace Alvinix.Acumatica.CompSubst
{
  public class SOLineExt : PXCacheExtension<SOLine>
  {
    #region HasCompanion
    /// <summary>
    /// Unbound flag, never stored; it is null until SOLine_RowSelected sets it.
    /// </summary>
    protected Boolean? _HasCompanion;
    [PXBool]
    [PXUIField(DisplayName = "Has Companion", Enabled = false)]
    public virtual Boolean? HasCompanion
    {
      get { return _HasCompanion; }
      set { _HasCompanion = value; }
    }
    public abstract class hasCompanion : PX.Data.IBqlField { }
    #endregion

    #region HasSubSt
    /// <summary>
    /// Unbound like HasCompanion; set by SOLine_RowSelected from the line's substitutes.
    /// </summary>
    protected Boolean? _HasSubSt;
    [PXBool]
    [PXUIField(DisplayName = "Has Subs", Enabled = false)]
    public virtual Boolean? HasSubSt
    {
      get { return _HasSubSt; }
      set { _HasSubSt = value; }
    }
    public abstract class hasSubSt : PX.Data.IBqlField { }
    #endregion
  }
}
