/*
 * Exposes the fields of a native notification parameter block: the raw code and parameter values,
 * and the source and parameter pointers converted to managed wrappers.
 */
namespace SBILBridge
{
   public partial class SBILEventArgs : Disposable
   {
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               this.ReleaseArguments();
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
      unsafe public Interface SourcePtr
      {
         get {
            // Each read calls Helpers.CreateObject again rather than caching a result, and yields
            // null when no property-set wrapper matches.
            return Helpers.CreateObject((IUnknown*)m_argsPtr->pSource);
         }
      }

      unsafe public uint Code {
         get {
            return m_argsPtr->uCode;
         }
      }

      unsafe public Interface ParamPtr {
         get {
            return Helpers.CreateObject((IUnknown*)(m_argsPtr->pParam));
         }
      }

      unsafe public uint Param {
         get {
            return m_argsPtr->uParam;
         }
      }
      #endregion

      private unsafe ISMNotify.SParams* m_argsPtr;
   }
}
