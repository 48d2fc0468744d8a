namespace ElveDex.Common.Enums
{
    /// <summary>
    /// Dot is the zero default; Line is the only alternative.
    /// </summary>
    public enum LineStyle
    {
        Dot,
        Line
    }
}
