/*
 * Byte-backed hash algorithm selector: MD5 through SHA512, numbered 0 to 4.
 */
namespace Brivivel.Security {
    public enum HashEncryptType : byte {
        MD5 = 0,
        SHA1 = 1,
        SHA256 = 2,
        SHA384 = 3,
        SHA512 = 4
    }
}
