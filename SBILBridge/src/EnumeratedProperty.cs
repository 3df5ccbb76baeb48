/*
 * Gives a property whose value is an enumeration access to the number of allowed values and to
 * each value by position, both read from the value info the base Property holds.
 */
using SBILBridge.Defs;

namespace SBILBridge
{
   public class EnumeratedProperty : Property
   {
      unsafe internal EnumeratedProperty(ISMPropSet *sbilPropSetPtr, SBILProperty propId, std.SInfoAutoPtr *sbilInfoRef, std.CSMValueAutoPtr *sbilValueRef)
      :  base(sbilPropSetPtr, propId, sbilInfoRef, sbilValueRef)
      {
      }
      
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               // Nothing to do here.
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            base.Dispose(false);
         }
      }
      
      #region Member Properties

      public unsafe int EnumCount {
         get {
            return (int)m_sbilValueInfoPtr->nCount;
         }
      }

      /// <summary>
      /// IndexerName makes other .NET languages see this indexer as EnumIndex instead of the
      /// default Item.
      /// </summary>
      [System.Runtime.CompilerServices.IndexerName("EnumIndex")]
      public unsafe int this[int index] {
         get {
            return Module.PropEnumGetEnumValueVB(m_sbilValueInfoPtr, index);
         }
      }
      #endregion
   }
}
