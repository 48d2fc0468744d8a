/*
 * Print scaling choice: either no scaling or fit to the page.
 */
namespace ElveDex.Common.Services
{
    public enum Scaling
    {
        NoScaling,
        FitOnPage
    }
}
