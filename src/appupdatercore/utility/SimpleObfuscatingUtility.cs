namespace appupdatercore.utility
{
    /// <summary>
    /// Reads a rule's hidden input. The encoding is not part of this source, so nothing is
    /// decoded: Decode answers null, which its caller reports as an input it could not decode.
    /// </summary>
    public static class SimpleObfuscatingUtility
    {
        public static string Decode(string encoded)
        {
            return null;
        }
    }
}
