namespace Brivivel.Security
{
    /// <summary>
    /// Symmetric algorithms of <see cref="EncryptionUtility"/>.
    /// </summary>
    public enum SymmetricEncryptType
    {
        DES,
        TripleDES,
        AES
    }
}
