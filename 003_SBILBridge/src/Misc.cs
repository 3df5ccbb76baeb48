namespace SBILBridge {
    public class Misc {
        /// <summary>
        /// Each method passes the code as unsigned and copies the returned native text into a
        /// managed string.
        /// </summary>
        public static unsafe string DbgStatusCodeA(int code) {
            return new string(Module.SBILDbgStatusCodeA((uint) code));
        }

        public static unsafe string DbgOperationCodeA(int code) {
            return new string(Module.SBILDbgOperationCodeA((uint) code));
        }

        public static unsafe string DbgEventCodeA(int code) {
            return new string(Module.SBILDbgEventCodeA((uint) code));
        }
    }
}
