/*
 * Turns a native interface pointer into a managed wrapper by trying the property-set based factory
 * first and falling back to the other one.
 */
namespace SBILBridge
{
   internal partial class Helpers
   {
      public static // Factory method
      unsafe
      Interface CreateObject(IUnknown *interfacePtr) 
      {
         Interface objectPtr = null;

         objectPtr = CreatePropSetBasedObject(interfacePtr);
         // The fallback returns null for every input.
         if (null == objectPtr)
            objectPtr = CreateNonPropSetBasedObject(interfacePtr);

         return objectPtr;
      }

      unsafe private static Interface CreateNonPropSetBasedObject(IUnknown *interfacePtr) 
      {
         interfacePtr = null;
         return null;
      }
   }
}
