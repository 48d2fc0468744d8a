namespace ElveDex.Common.Enums
{
    /// <summary>
    /// Dot is the zero default; Line and Dashes are the alternatives.
    /// </summary>
    public enum LineStyle
    {
        Dot,
        Line,
        Dashes
    }
}
