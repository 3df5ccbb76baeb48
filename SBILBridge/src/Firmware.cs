/*
 * Wraps a native property set as a Firmware object that adds no members of its own, and its
 * disposal only passes through to the base.
 */
namespace SBILBridge
{
   public class Firmware : PropSet
   {
      internal unsafe Firmware(ISMPropSet *sbilPropSetPtr)
      :  base(sbilPropSetPtr)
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
   }
}
