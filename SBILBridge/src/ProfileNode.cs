/*
 * Wraps a native profile node pointer as a managed Interface and gives internal code the typed
 * pointer back through SBILProfileNode, and its disposal adds nothing beyond the base.
 */
namespace SBILBridge
{
   public class ProfileNode : Interface
   {
      internal unsafe ProfileNode(ISMProfileNode *sbilProfileNodePtr)
      :  base((IUnknown *)sbilProfileNodePtr)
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

      unsafe internal ISMProfileNode *SBILProfileNode {
         get {
            return (ISMProfileNode *)(this.GetIUnknown());
         }
      }
   }
}
