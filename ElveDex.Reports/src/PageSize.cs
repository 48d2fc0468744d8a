/*
 * A page size measured in twips; ISOA4 is a shared instance built from long literals through
 * implicit conversion.
 */
using ElveDex.Reports;
using ElveDex.Reports.Units;

namespace ElveDex.Reports
{
    public class PageSize : Size<Twip>
    {
        public PageSize(Twip width, Twip height) : base(width, height)
        {
            
        }

        public static PageSize ISOA4 = new PageSize(9_462L, 16_848L);
    }
}
