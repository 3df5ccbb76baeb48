/*
 * Packs a version into one int, with major in bits 24 to 31, minor in bits 16 to 23 and build in
 * the low 16 bits, and unpacks each part.
 */
namespace SBILBridge {
    public class VersionUtils {
        public static int Pack(byte major, byte minor, short build) {
            // Example: Pack(2, 5, 300) gives 0x0205012C. Masking build with 0xffff stops a
            // negative short from sign-extending over major and minor.
            return ((major & 0xff) << 0x18) | ((minor & 0xff) << 0x10) | (build & 0xffff);
        }

        public static byte UnpackMajor(int version) {
            // The 0xff mask drops the bits that a right shift of a negative int fills in, so
            // majors of 128 and above still unpack correctly.
            return (byte) ((version >> 0x18) & 0xff);
        }

        public static byte UnpackMinor(int version) {
            return (byte) ((version >> 0x10) & 0xff);
        }

        public static short UnpackBuild(int version) {
            // The cast to short returns builds above 0x7fff as negative numbers, matching the
            // short that Pack accepted.
            return (short) (version & 0xffff);
        }
    }
}
