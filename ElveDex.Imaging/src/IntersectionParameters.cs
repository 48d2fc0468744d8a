/*
 * Declares an empty parameter class with no members.
 */
namespace ElveDex.Imaging
{
    public class IntersectionParameters
    {
    }
}
