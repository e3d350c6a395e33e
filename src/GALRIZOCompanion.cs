/*
 * Specializes the base record so that rows inserted through it get the record type "C" by default;
 * only the RecordType default changes.
 */
using System;
using PX.Data;
using PX.Objects.IN;
namespace Alvinix.Acumatica.CompSubst
{
    public class GALRIZOCompanion : GALRIZOCompSubst
    {
        #region RecordType
        /// <summary>
        /// Redeclared with new so BQL references through this class use its own field.
        /// </summary>
        public new abstract class recordType : PX.Data.IBqlField
        {
        }

        [PXDBString(1, IsFixed = true, IsKey = true)]
        [PXDefault(typeof(comptype))]
        public override String RecordType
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
        #endregion

        #region comptype
        /// <summary>
        /// Supplies "C" as a BQL constant for the PXDefault above.
        /// </summary>
        public class comptype : PX.Data.Constant<string>
        {
            public comptype() : base(CompType) { }
            public const string CompType = "C";
        }
        #endregion
    }
}
