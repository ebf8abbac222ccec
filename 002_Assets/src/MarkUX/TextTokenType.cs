namespace MarkUX
{
    /// <summary>
    /// The kind of a TextToken. No script names a kind, so none is declared; a token holds the
    /// default (0).
    /// </summary>
    public enum TextTokenType
    {
    }
}
