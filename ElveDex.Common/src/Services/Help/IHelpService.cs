using System.Windows;

namespace ElveDex.Common.Services.Help
{
    /// <summary>
    /// Help navigate action (from HTML Help Workshop)
    /// </summary>
    #region Enum: HelpNavigator

    public enum HelpNavigator : int
    {
        /// <summary>Display topic in the viewer specified by dwData.</summary>
        Topic = unchecked((int) 0x80000001),

        /// <summary>
        /// Display the Contents tab of the viewer specified by dwData.
        /// In this case dwData may contain an extended structure HH_AKLINK.
        /// </summary>
        TableOfContents = unchecked((int) 0x80000002),

        /// <summary>
        /// Display the index tab of the viewer specified by dwData.
        /// In this case dwData may contain an extended structure HH_AKLINK.
        /// </summary>
        Index = unchecked((int) 0x80000003),

        /// <summary>
        /// Go to the Search tab, or create one if none exists.
        /// In this case, dwData can point to an HH_FTS_QUERY structure.
        /// If dwData is set to 0, the Search tab becomes active,
        /// but the search is not carried out.
        /// </summary>
        Find = unchecked((int) 0x80000004),

        /// <summary>
        /// Display the index tab of the viewer specified by dwData.
        /// Dwdata contains a pointer to an HH_FTS_QUERY structure and the search is initiated.
        /// </summary>
        AssociateIndex = unchecked((int) 0x80000005),

        /// <summary>
        /// Display the index tab of the viewer specified by dwData.
        /// In this case dwData may contain an extended structure HH_AKLINK.
        /// </summary>
        KeywordIndex = unchecked((int) 0x80000006),

        /// <summary>display topic found in the text-only Help file Idhtml file associated with this DLL.</summary>
        TopicId = unchecked((int) 0x80000007),
    }

    #endregion

    /// <summary>
    /// Opens help content in several ways: with no arguments, from a help path, relative to a
    /// parent window with a URL, by keyword, or by an explicit HelpNavigator command with an
    /// optional parameter. It also shows the index, a popup at a screen point, and closes the help
    /// for a given path. Every HelpNavigator member has the high bit set, so each is negative as an
    /// int. That is why the declarations need unchecked casts, and any arithmetic or range check on
    /// these values must allow for the sign. The members are consecutive, Topic through TopicId, so
    /// adding one means continuing that sequence.
    /// </summary>
    public interface IHelpService
    {
        /// <summary>
        /// The same as ShowHelpIndex(this,helpUrl) in system internal help (general topic)
        /// </summary>
        void ShowHelp();

        /// <summary>
        /// The same as ShowHelpIndex(this,helpUrl) in system internal help
        /// </summary>
        /// <param name="helpPath">Help path</param>
        void ShowHelp(string helpPath);

        /// <summary>
        /// The same as HtmlHelp(parent, url, HH_DISPLAY_TOC) 
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="url">Help Url</param>
        void ShowHelp(Window parent, string url);

        /// <summary>
        /// Call native HtmlHelp routine with following command
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="url">Help url</param>
        /// <param name="navigator">Navigator action</param>
        void ShowHelp(Window parent, string url, HelpNavigator navigator);

        /// <summary>
        /// The same as HtmlHelp(parent, url, HH_DISPLAY_TOC, keyword) 
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="url">Help url</param>
        /// <param name="keyword">Help keyword</param>
        void ShowHelp(Window parent, string url, string keyword);

        /// <summary>
        /// Call native HtmlHelp routine with following command
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="url">Help Url</param>
        /// <param name="command">Help command</param>
        /// <param name="parameter">Navigator parameter</param>
        void ShowHelp(Window parent, string url, HelpNavigator command, object parameter);

        /// <summary>
        /// show Help index dialog
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="url">Help url</param>
        void ShowHelpIndex(Window parent, string url);

        /// <summary>
        /// call HelpKeyword, and open popup window from the Help file when the control mouse over 
        /// </summary>
        /// <param name="parent">Parent window</param>
        /// <param name="caption">Heed topic</param>
        /// <param name="location">Location</param>
        void ShowPopup(Window parent, string caption, Point location);

        /// <summary>
        /// Custom Close Help
        /// </summary>
        /// <param name="helpPath"></param>
        void CloseHelp(string helpPath);
    }
}
