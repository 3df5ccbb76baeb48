/*
 * Static helpers that turn native SBIL codes and property IDs into managed strings by copying the
 * text the native calls return. The three Dbg methods pass their int code on as a uint.
 */
namespace SBILBridge {
    public class Misc {
        public static unsafe string DbgStatusCodeA(int code) {
            return new string(Module.SBILDbgStatusCodeA((uint) code));
        }

        public static unsafe string DbgOperationCodeA(int code) {
            return new string(Module.SBILDbgOperationCodeA((uint) code));
        }

        public static unsafe string DbgEventCodeA(int code) {
            return new string(Module.SBILDbgEventCodeA((uint) code));
        }

        /// <summary>
        /// The library gives the text ID as a string value; the value is cleared after the copy.
        /// </summary>
        public static unsafe string GetPropertyTextId(SBILBridge.Defs.SBILProperty propId) {
            CSMValue value = new CSMValue();
            // A failing HRESULT throws here, before the value's buffer is read.
            System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Module.SBILGetPropertyTextId((int) propId, &value));
            // The ISMData pointer is read from byte offset 4 of the CSMValue, and the string has
            // to be built before Destroy below runs.
            string text = new string((char*) ISMData.GetBuffer(*(ISMData**) ((byte*) &value + 4)));
            CSMValue.Destroy(&value);
            return text;
        }
    }
}
