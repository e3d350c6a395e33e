/*
 * Narrows the shared companion and substitution record to substitute rows. The key field
 * RecordType defaults to the fixed one-character code held in substtype.
 */
using PX.Data;
using PX.Objects.IN;
using Alvinix.Acumatica.CompSubst;
namespace Alvinix.Acumatica.CompSubst
{
  public class GALRIZOSubstitution : GALRIZOCompSubst
  {
    #region RecordType

    [PXDBString(1, IsFixed = true, IsKey = true)]
    [PXDefault(typeof(substtype))]
    public override string RecordType
    {
      get { return _RecordType; }
      set { _RecordType = value; }
    }

    public new abstract class recordType : PX.Data.IBqlField
    {
    }
    public class substtype : PX.Data.Constant<string>
    {
      public substtype() : base(SubstType) { }
      /// <summary>
      /// The extensions' queries match on this code to tell substitute rows from companion rows.
      /// </summary>
      public const string SubstType = "S";
    }
    #endregion
  }
}
